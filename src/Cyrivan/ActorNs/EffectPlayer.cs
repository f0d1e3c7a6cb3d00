using Cyrivan.EffectNs;
using Cyrivan.ModuleNs;
using Cyrivan.SkillNs;
using UnityEngine;

namespace Cyrivan.ActorNs
{
    /// <summary>
    /// Plays effects (Effect table ids) on an actor: each follows the actor, and one with a life
    /// time goes away after it. Skills and buffs play theirs through it too.
    /// </summary>
    public class EffectPlayer : MonoBehaviour, ISkillEffect
    {
        [SerializeField]
        private int levelupFxId;

        [SerializeField]
        private float levelupFxTime = 3f;

        /// <summary>
        /// Null for an id of 0 or less or one the table lacks.
        /// </summary>
        public GameObject Create(int id, float delayDestroyTime)
        {
            if (id <= 0)
            {
                return null;
            }
            return Module<EffectMgr>.Self.Create(transform, id, delayDestroyTime, true);
        }

        public void Destroy(object effect)
        {
            GameObject obj = effect as GameObject;
            if (obj != null)
            {
                Module<EffectMgr>.Self.Destroy(obj);
            }
        }

        public void PlayLevelup()
        {
            Create(levelupFxId, levelupFxTime);
        }

        object ISkillEffect.Create(int id)
        {
            return Create(id, 0f);
        }

        void ISkillEffect.Dispose(object effect)
        {
            Destroy(effect);
        }
    }
}
