using UnityEngine;

namespace Cyrivan.ClashNs
{
    /// <summary>
    /// One hit's result: the attack (base damage plus attack times its factor) less the defence,
    /// at least 1 once there is any attack; a critical (chance: critical less anti-critical) deals
    /// half again. atkGreaterThanDfc tells whether the attack beat the defence.
    /// </summary>
    public static class ClashResolver
    {
        const float CriticalRate = 1.5f;

        public static HpChange Do(Clasher attacker, ClashArg arg, Sufferer sufferer)
        {
            float atk = arg.dmg + attacker.atk * arg.attackFactor;
            HpChange change = new HpChange();
            change.atkGreaterThanDfc = atk > sufferer.dfc;
            if (atk <= 0f)
            {
                return change;
            }
            float dmg = Mathf.Max(atk - sufferer.dfc, 1f);
            change.critical = Random.value < attacker.critical - sufferer.antiCritical;
            if (change.critical)
            {
                dmg *= CriticalRate;
            }
            change.value = -dmg;
            return change;
        }
    }
}
