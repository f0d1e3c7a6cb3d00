/*
 * Launch spawns a GameObject for each shot, and Update moves it each frame toward its aim point.
 * On arrival the shot calls the supplied onHit with itself, then destroys itself. Launch sets the
 * start at the caster's shooter, or at the caster when there is none, and sets the first aim; only
 * AutoTrace shots refresh the aim, and only while the target stays valid. The explicit
 * ISkillCastable members pass combat queries on to Caster but answer transform queries from the
 * projectile, so damage rules see the shooter's side while positions are the shot's own.
 */
using System;
using Cyrivan.ClashNs;
using Cyrivan.RegionNs;
using Cyrivan.SkillNs;
using UnityEngine;

namespace Cyrivan.ProjectileNs
{
    /// <summary>
    /// A shot in flight: it leaves the caster's shooter and flies at its speed to the target's hit
    /// point (AutoTrace follows it as it moves), then strikes on the caster's behalf and is gone.
    /// Those it hits see the projectile as their caster; Caster is who shot it.
    /// </summary>
    public class Projectile : MonoBehaviour, ISkillCastable
    {
        private ISkillReceivable target;
        private Vector3 aim;
        private float speed;
        private ProjectileType type;
        private Action<ISkillCastable> onHit;

        public ISkillCastable Caster { get; private set; }

        public static Projectile Launch(ISkillCastable caster, ISkillReceivable target, float speed, ProjectileType type, Action<ISkillCastable> onHit)
        {
            IShooter shooter = caster.GetShooter();
            Projectile p = new GameObject("Projectile").AddComponent<Projectile>();
            p.transform.position = shooter != null ? shooter.GetPos() : caster.GetPos();
            p.Caster = caster;
            p.target = target;
            p.speed = speed;
            p.type = type;
            p.onHit = onHit;
            // Set after target, since HitPos reads it; a shot that does not trace keeps this point
            // for its whole flight.
            p.aim = p.HitPos();
            return p;
        }

        Vector3 HitPos()
        {
            IShootable shootable = target.GetShootable();
            return shootable != null ? shootable.GetHitPos() : target.GetPos();
        }

        void Update()
        {
            // A target that is gone mid-flight leaves aim at its last refreshed point, so the shot
            // still lands there.
            if (type == ProjectileType.AutoTrace && target.IsValide())
            {
                aim = HitPos();
            }
            // Steps at most speed × deltaTime: speed 10 at 0.02 s a frame moves 0.2 units, and
            // MoveTowards stops exactly on aim once it is that close.
            transform.position = Vector3.MoveTowards(transform.position, aim, speed * Time.deltaTime);
            if (transform.position == aim)
            {
                // A target that is gone on arrival gets no onHit; the shot is destroyed either
                // way.
                if (target.IsValide())
                {
                    onHit(this);
                }
                Destroy(gameObject);
            }
        }

        bool ISkillCastable.IsFriend(ISkillReceivable receiver) { return Caster.IsFriend(receiver); }

        void ISkillCastable.AddComboHit() { Caster.AddComboHit(); }

        Clasher ISkillCastable.GetClashClasher() { return Caster.GetClashClasher(); }

        IShooter ISkillCastable.GetShooter() { return Caster.GetShooter(); }

        void ISkillCastable.SetRegion(Region region) { Caster.SetRegion(region); }

        Vector3 ISkillCastable.InverseTransformPoint(Vector3 pos) { return transform.InverseTransformPoint(pos); }

        Vector3 ISkillCastable.TransformDirection(Vector3 dir) { return transform.TransformDirection(dir); }

        Transform ISkillCastable.GetAttachTarget(string boneName) { return transform; }

        void ISkillCastable.Damaged(ISkillReceivable[] receivers) { Caster.Damaged(receivers); }

        void ISkillCastable.ActivateClashDetector(bool value) { }

        Transform ISkillCastable.GetTransform() { return transform; }

        ISkillEffect ISkillable.GetEffectPlayer() { return Caster.GetEffectPlayer(); }

        void ISkillable.PlayeAnimation(string animationName) { }

        void ISkillable.StopAnimation(string animationName) { }

        Vector3 ISkillable.GetPos() { return transform.position; }

        /// <summary>
        /// Unity's overloaded null check makes this false once the projectile's object is
        /// destroyed.
        /// </summary>
        bool ISkillable.IsValide() { return this != null; }
    }
}
