using System.Collections.Generic;
using UnityEngine;

namespace Cyrivan.ActorNs
{
    /// <summary>
    /// An actor's animator: keeps the parameters set on it (so they read back, and the actor can
    /// ask which exist) and hands them to the model's Animator; a state played becomes the current
    /// one, whose name is its tag.
    /// </summary>
    public class AnimController : MonoBehaviour
    {
        // Unity's AnimatorControllerParameterType values.
        private const int TypeFloat = 1;
        private const int TypeInt = 3;
        private const int TypeBool = 4;
        private const int TypeTrigger = 9;

        // A trigger's value: set until the animator takes it, or reset.
        private static readonly object TriggerSet = new object();
        private static readonly object TriggerReset = new object();

        private Animator animator;
        private Dictionary<string, object> parameters = new Dictionary<string, object>();
        private string curState = string.Empty;

        public AnimEffect animEffect
        {
            get { return GetComponentInChildren<AnimEffect>(); }
        }

        /// <summary>
        /// True once the sit action has seated the actor.
        /// </summary>
        public bool IsSitting
        {
            get { return GetBool("Sit"); }
        }

        private Animator Animator
        {
            get
            {
                if (animator == null)
                {
                    animator = GetComponentInChildren<Animator>();
                }
                return animator;
            }
        }

        public void Play(string stateName)
        {
            curState = stateName;
            if (Animator != null)
            {
                Animator.Play(stateName);
            }
        }

        public void SetFloat(string name, float value)
        {
            parameters[name] = value;
            if (Animator != null)
            {
                Animator.SetFloat(name, value);
            }
        }

        public float GetFloat(string name)
        {
            object value;
            return parameters.TryGetValue(name, out value) && value is float ? (float)value : 0f;
        }

        public void SetInteger(string name, int value)
        {
            parameters[name] = value;
            if (Animator != null)
            {
                Animator.SetInteger(name, value);
            }
        }

        public int GetInteger(string name)
        {
            object value;
            return parameters.TryGetValue(name, out value) && value is int ? (int)value : 0;
        }

        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
            if (Animator != null)
            {
                Animator.SetBool(name, value);
            }
        }

        public bool GetBool(string name)
        {
            object value;
            return parameters.TryGetValue(name, out value) && value is bool && (bool)value;
        }

        public void SetTrigger(string name)
        {
            parameters[name] = TriggerSet;
            if (Animator != null)
            {
                Animator.SetTrigger(name);
            }
        }

        public void ResetTrigger(string name)
        {
            if (parameters.ContainsKey(name))
            {
                parameters[name] = TriggerReset;
            }
        }

        public bool IsTag(string tagName)
        {
            return curState == tagName;
        }

        /// <summary>
        /// The stand-in animator makes no transitions, so there is no next state.
        /// </summary>
        public bool IsNextTag(string tagName)
        {
            return false;
        }

        public bool IsTransition()
        {
            return false;
        }

        public bool IsTransitionTag(string tagName)
        {
            return false;
        }

        public bool ContainsParameter(string name)
        {
            return parameters.ContainsKey(name);
        }

        /// <summary>
        /// -1 for a parameter never set.
        /// </summary>
        public int GetParameterType(string name)
        {
            object value;
            if (!parameters.TryGetValue(name, out value))
            {
                return -1;
            }
            if (value is float)
            {
                return TypeFloat;
            }
            if (value is int)
            {
                return TypeInt;
            }
            if (value is bool)
            {
                return TypeBool;
            }
            return TypeTrigger;
        }

        public AnimatorControllerParameter GetParameter(string name)
        {
            return ContainsParameter(name) ? new AnimatorControllerParameter() : null;
        }

        public AnimatorControllerParameter[] GetParameters(string name)
        {
            return ContainsParameter(name) ? new AnimatorControllerParameter[] { GetParameter(name) } : new AnimatorControllerParameter[0];
        }

        /// <summary>
        /// Whether the animation of action i may cut into that of action j: without an animation
        /// graph to forbid it, always.
        /// </summary>
        public bool GetInterrupt(int i, int j)
        {
            return true;
        }

        /// <summary>
        /// Back to the entry state with no parameter set.
        /// </summary>
        public void ResetAnimator()
        {
            parameters.Clear();
            curState = string.Empty;
        }
    }
}
