// Stand-in for Final IK's InteractionSystem (RootMotion.FinalIK): with no hand animation, an
// interaction reaches its object at once: StartInteraction raises the start and then the pause
// event for that effector, and ResumeAll resumes every paused effector.
using System.Collections.Generic;
using UnityEngine;

namespace RootMotion.FinalIK
{
    public class InteractionSystem : MonoBehaviour
    {
        public delegate void InteractionDelegate(FullBodyBipedEffector effectorType, InteractionObject interactionObject);

        public InteractionDelegate OnInteractionStart;
        public InteractionDelegate OnInteractionPause;
        public InteractionDelegate OnInteractionResume;

        private readonly Dictionary<FullBodyBipedEffector, InteractionObject> paused = new Dictionary<FullBodyBipedEffector, InteractionObject>();

        /// <summary>
        /// False while the effector is busy and interrupt is false.
        /// </summary>
        public bool StartInteraction(FullBodyBipedEffector effectorType, InteractionObject interactionObject, bool interrupt)
        {
            if (!interrupt && paused.ContainsKey(effectorType))
                return false;
            paused[effectorType] = interactionObject;
            if (OnInteractionStart != null)
                OnInteractionStart(effectorType, interactionObject);
            if (OnInteractionPause != null)
                OnInteractionPause(effectorType, interactionObject);
            return true;
        }

        public bool IsPaused(FullBodyBipedEffector effectorType)
        {
            return paused.ContainsKey(effectorType);
        }

        public void ResumeAll()
        {
            var resumed = new List<KeyValuePair<FullBodyBipedEffector, InteractionObject>>(paused);
            paused.Clear();
            foreach (var pair in resumed)
            {
                if (OnInteractionResume != null)
                    OnInteractionResume(pair.Key, pair.Value);
            }
        }
    }
}
