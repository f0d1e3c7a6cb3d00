using Cyrivan.SkillNs;
using UnityEngine;

namespace Cyrivan.ACT
{
    /// <summary>
    /// Casting a skill (attacks, tools): runs while the actor's skill runs. Skill id -1 takes the
    /// actor's skills in turn, a combo that starts over when the last cast ended more than
    /// ComboTime ago. The first receiver the skill hits goes to the para's onSucceed.
    /// </summary>
    public class ACTCastSkill : ACTAction
    {
        const float ComboTime = 1f;

        private ACTCastSkillPara para;
        private int combo;
        private float lastEnd = float.MinValue;

        protected override bool OnStart(ACTPara p)
        {
            para = p as ACTCastSkillPara;
            if (para == null || (para.canDo != null && !para.canDo()))
            {
                return false;
            }
            int skillId = para.skillId;
            if (skillId < 0)
            {
                if (Time.time - lastEnd > ComboTime || combo >= actor.GetSkillCount())
                {
                    combo = 0;
                }
                skillId = actor.GetSkillId(combo);
            }
            ISkillReceivable receiver = para.fetch != null ? para.fetch() : para.receiver;
            if (!actor.CastSkill(skillId, receiver, false))
            {
                return false;
            }
            if (para.skillId < 0)
            {
                combo++;
            }
            actor.ClashReceiverEvent += OnReceivers;
            return true;
        }

        void OnReceivers()
        {
            if (para.onSucceed != null && actor.LastReceivers != null && actor.LastReceivers.Length > 0)
            {
                para.onSucceed(actor.LastReceivers[0]);
            }
        }

        protected override ACTResult OnUpdate()
        {
            return actor.curSkill != null ? ACTResult.Running : ACTResult.Success;
        }

        protected override void OnEnd()
        {
            actor.ClashReceiverEvent -= OnReceivers;
            lastEnd = Time.time;
            if (actor.curSkill != null)
            {
                actor.BreakCurSkill();
            }
        }
    }
}
