/*
 * Owns the current Skill and a TimeCd for each skill id, built when first asked for. RunSkill
 * checks the table and the cool-down, ends any running skill through Break, resets the cool-down
 * and starts the new skill. Tick advances every cool-down and the running skill, and breaks the
 * skill when its time is out. The observer hears of each end, whether it comes by time, by Break
 * or by a new skill replacing the old one.
 */
using System.Collections.Generic;

namespace Cyrivan.SkillNs
{
    /// <summary>
    /// Runs an actor's skills one at a time and keeps each skill's cool-down. A skill still cooling
    /// down, or one the Skill table lacks, does not start.
    /// </summary>
    public class SkillRunner
    {
        public interface IObsever
        {
            void SkillEnd(Skill skill);
        }

        private IObsever observer;

        private Dictionary<int, TimeCd> cds = new Dictionary<int, TimeCd>();

        public Skill curSkill { get; private set; }

        public SkillRunner(IObsever observer)
        {
            this.observer = observer;
        }

        public TimeCd GetSkillCd(int skillId)
        {
            TimeCd cd;
            if (!cds.TryGetValue(skillId, out cd))
            {
                SkillData data = SkillData.Get(skillId);
                // An id missing from the table gets a cool-down of 0, so asking for one never
                // fails.
                cd = new TimeCd(data != null ? data.cd : 0f);
                cds.Add(skillId, cd);
            }
            return cd;
        }

        public bool RunSkill(int skillId, ISkillCastable caster, ISkillReceivable receiver)
        {
            SkillData data = SkillData.Get(skillId);
            if (data == null)
            {
                return false;
            }
            TimeCd cd = GetSkillCd(skillId);
            // A curTime above 0 means still cooling; the running skill is left untouched.
            if (cd.curTime > 0f)
            {
                return false;
            }
            Break();
            cd.Reset();
            curSkill = new Skill(data, caster, receiver);
            curSkill.Start();
            return true;
        }

        public void Tick(float deltaTime)
        {
            // All cool-downs advance, not only the running skill's.
            foreach (TimeCd cd in cds.Values)
            {
                cd.Update(deltaTime);
            }
            if (curSkill != null && !curSkill.Tick(deltaTime))
            {
                Break();
            }
        }

        /// <summary>
        /// Ends the running skill now, if there is one.
        /// </summary>
        public void Break()
        {
            Skill skill = curSkill;
            if (skill == null)
            {
                return;
            }
            // Cleared before End and the observer run, so a call back into Break from either finds
            // nothing to end.
            curSkill = null;
            skill.End();
            if (observer != null)
            {
                observer.SkillEnd(skill);
            }
        }
    }
}
