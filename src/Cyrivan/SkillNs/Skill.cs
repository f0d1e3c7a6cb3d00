/*
 * Drives one cast through Start, Tick, End and the event hooks. Damage reaches receivers by two
 * routes: the single target through Strike, and the clash detector's list through
 * SetClashReceiver. Both routes go through Apply, which keeps one hit list, so no receiver is
 * struck twice in one cast. With a projectile, Apply runs later from the shot's onHit and uses the
 * projectile as the caster.
 */
using System.Collections.Generic;
using Cyrivan.ClashNs;
using Cyrivan.ProjectileNs;
using UnityEngine;

namespace Cyrivan.SkillNs
{
    /// <summary>
    /// One cast of a skill. It plays the caster's animation and opens its clash detector for its
    /// time; it strikes its target at hit_time, or earlier on the animation's "Hit" event, and
    /// whatever the clash detector reports. A skill with a projectile speed shoots its target
    /// instead, struck when the shot arrives. Each receiver is struck once a cast; friends never.
    /// </summary>
    public class Skill
    {
        private SkillData data;

        private ISkillCastable caster;

        private ISkillReceivable target;

        private float time;

        /// <summary>
        /// Guards Strike so it runs once per cast, whichever comes first, Tick or the Hit event.
        /// </summary>
        private bool struck;

        private List<ISkillReceivable> hit = new List<ISkillReceivable>();

        public Skill(SkillData data, ISkillCastable caster, ISkillReceivable target)
        {
            this.data = data;
            this.caster = caster;
            this.target = target;
        }

        public int id
        {
            get { return data.id; }
        }

        public bool Breakless
        {
            get { return data.breakless != 0; }
        }

        public void Start()
        {
            caster.PlayeAnimation(data.anim);
            caster.ActivateClashDetector(true);
        }

        /// <summary>
        /// False once the skill's time is over.
        /// </summary>
        public bool Tick(float deltaTime)
        {
            time += deltaTime;
            // Example: with hitTime 0.3 and time 1.0, the strike falls on the first tick reaching
            // 0.3 s and the cast ends on the tick reaching 1.0 s.
            if (!struck && time >= data.hitTime)
            {
                Strike();
            }
            return time < data.time;
        }

        public void End()
        {
            caster.StopAnimation(data.anim);
            caster.ActivateClashDetector(false);
        }

        public void SetAnimEvent(string evt)
        {
            if (evt == "Hit" && !struck)
            {
                Strike();
            }
        }

        public void SetClashReceiver(ReceiverItem[] receivers)
        {
            Apply(receivers);
        }

        private void Strike()
        {
            // Set before the checks, so a strike that finds no valid target, or one too far away,
            // is not retried.
            struck = true;
            // Equals(null) also catches an object that reports itself equal to null, as a
            // destroyed Unity object does.
            if (target == null || target.Equals(null) || !target.IsValide())
            {
                return;
            }
            // A range of 0 or less turns the distance check off.
            if (data.range > 0f && Vector3.Distance(target.GetPos(), caster.GetPos()) > data.range)
            {
                return;
            }
            ReceiverItem[] receivers = new ReceiverItem[] { new ReceiverItem { receiver = target } };
            if (data.projectile > 0f)
            {
                // The shot becomes the caster in Apply; its friend, clasher and combo calls pass
                // on to this caster.
                ProjectileNs.Projectile.Launch(caster, target, data.projectile, ProjectileType.AutoTrace, shot => Apply(receivers, shot));
                return;
            }
            Apply(receivers, caster);
        }

        private void Apply(ReceiverItem[] receivers)
        {
            Apply(receivers, caster);
        }

        private void Apply(ReceiverItem[] receivers, ISkillCastable caster)
        {
            List<ISkillReceivable> damaged = new List<ISkillReceivable>();
            foreach (ReceiverItem item in receivers)
            {
                ISkillReceivable r = item.receiver;
                // Null, already-hit and friendly receivers are skipped without being counted.
                if (r == null || hit.Contains(r) || caster.IsFriend(r))
                {
                    continue;
                }
                hit.Add(r);
                // Both damage and attack factor scale by the item's dmgRatio.
                ClashArg arg = new ClashArg { dmg = data.dmg * item.dmgRatio, attackFactor = data.attackFactor * item.dmgRatio };
                HpChange change = ClashResolver.Do(caster.GetClashClasher(), arg, r.GetClashSufferer());
                change.matId = r.GetMatId();
                r.ApplyHpChange(caster, change, item.hitInfo);
                if (data.buff > 0)
                {
                    // A fresh buff is built from the factory for every receiver struck.
                    r.ApplyBuff(caster, Singleton<BuffNs.Factory>.Instance.Create(data.buff));
                }
                damaged.Add(r);
            }
            // Damaged and AddComboHit run once per Apply, not once per receiver, and only when
            // someone was struck.
            if (damaged.Count > 0)
            {
                caster.Damaged(damaged.ToArray());
                caster.AddComboHit();
            }
        }
    }
}
