using Cyrivan.ACT;
using Cyrivan.ClashDetectNs;
using Cyrivan.ClashNs;
using Cyrivan.ModuleNs;
using Cyrivan.ProjectileNs;
using Cyrivan.SkillNs;
using UnityEngine;

namespace Cyrivan.TreeNs
{
    /// <summary>
    /// On the proxy the manager puts at a tree the player comes near (Resources' ShakeTree): what
    /// a stroke of the axe strikes. The damage comes off the tree's hit points, and at 0 the tree
    /// is felled; a felled tree is struck no more.
    /// </summary>
    public class TreeTarget : MonoBehaviour, ITreeProxy, ISkillReceivable
    {
        // A breakable scene item's side, as DynamicItemTarget's.
        public int factionId = 4;

        private int index = -1;

        void ITreeProxy.SetTreeIndex(int index)
        {
            this.index = index;
        }

        Sufferer ISkillReceivable.GetClashSufferer()
        {
            return new Sufferer();
        }

        void ISkillReceivable.ApplyHpChange(ISkillCastable caster, HpChange hpChange, HitResult hitInfo)
        {
            Module<TreesManager>.Self.ChangeHp(index, hpChange.value);
        }

        void ISkillReceivable.ApplyBuff(ISkillCastable caster, BuffNs.BuffItem buffItem)
        {
        }

        IShootable ISkillReceivable.GetShootable()
        {
            return null;
        }

        ClashTarget ISkillReceivable.GetClashTarget()
        {
            return null;
        }

        int ISkillReceivable.GetFactionId()
        {
            return factionId;
        }

        void ISkillReceivable.ForcedMove(Vector3 initVelocity, string animation, float minTime)
        {
        }

        int ISkillReceivable.GetMatId()
        {
            return 0;
        }

        void ISkillReceivable.TryDoAction(ACType type, ACTPara para)
        {
        }

        ISkillEffect ISkillable.GetEffectPlayer()
        {
            return null;
        }

        void ISkillable.PlayeAnimation(string animationName)
        {
        }

        void ISkillable.StopAnimation(string animationName)
        {
        }

        Vector3 ISkillable.GetPos()
        {
            return transform.position;
        }

        bool ISkillable.IsValide()
        {
            return this != null && Module<TreesManager>.Self.CanChop(index);
        }
    }
}
