/*
 * Plain value structs for combat: damage arguments, the attacker's attack and critical, the
 * defender's defence and anti-critical, and the resulting HP change with its flags and material
 * id.
 */
namespace Cyrivan.ClashNs
{
    public struct ClashArg
    {
        public float dmg;
        public float attackFactor;
    }

    public struct Clasher
    {
        public float atk;
        public float critical;
    }

    public struct Sufferer
    {
        public float dfc;
        public float antiCritical;
    }

    public struct HpChange
    {
        public bool atkGreaterThanDfc;
        public float value;
        public bool critical;
        public int matId;
    }
}
