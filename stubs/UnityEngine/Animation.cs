// Stand-in for Unity's animation (Animator, legacy Animation, clips, state machine behaviours):
// plain objects that keep what is set on them; nothing is played or blended, so Play and the
// parameter setters change nothing. AnimationCurve evaluates for real
// (Hermite segments between keys with their tangents, clamped outside the keys, as Unity's).
using System;

namespace UnityEngine
{
    public enum AvatarIKGoal
    {
        LeftHand = 2,
        RightHand = 3
    }

    public enum AnimatorCullingMode
    {
        /// <summary>
        /// Only AlwaysAnimate is declared; Unity also has CullUpdateTransforms and CullCompletely.
        /// </summary>
        AlwaysAnimate = 0
    }

    public enum AnimatorUpdateMode
    {
        /// <summary>
        /// Only UnscaledTime is declared, so a new Animator's updateMode is 0 with no name here,
        /// where Unity calls 0 Normal.
        /// </summary>
        UnscaledTime = 2
    }

    public class Avatar : Object
    {
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    public class AnimatorControllerParameter
    {
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime;
    }

    public class Animator : Behaviour
    {
        public Avatar avatar;
        public RuntimeAnimatorController runtimeAnimatorController;
        public bool applyRootMotion;
        public AnimatorCullingMode cullingMode;
        public AnimatorUpdateMode updateMode;

        public void Play(string stateName) { }
        public void SetBool(string name, bool value) { }
        public void SetFloat(string name, float value) { }
        public void SetInteger(string name, int value) { }
        public void SetTrigger(string name) { }

        /// <summary>
        /// The IK setters store nothing either, so no IK goal or weight set through them can be
        /// read back or take effect.
        /// </summary>
        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { }
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) { }
        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { }
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) { }
    }

    /// <summary>Legacy animation component; it holds no clips, so Play finds none.</summary>
    public class Animation : Behaviour
    {
        public bool Play(string animation)
        {
            return false;
        }

        public AnimationClip GetClip(string name)
        {
            return null;
        }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
            inTangent = 0f;
            outTangent = 0f;
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField]
        Keyframe[] m_Curve;

        public AnimationCurve()
            : this(new Keyframe[0])
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public Keyframe[] keys
        {
            get { return (Keyframe[])m_Curve.Clone(); }
            set
            {
                m_Curve = (Keyframe[])(value ?? new Keyframe[0]).Clone();
                Array.Sort(m_Curve, (a, b) => a.time.CompareTo(b.time));
            }
        }

        public int length
        {
            get { return m_Curve.Length; }
        }

        public float Evaluate(float time)
        {
            var k = m_Curve;
            if (k == null || k.Length == 0)
            {
                return 0f;
            }
            if (time <= k[0].time)
            {
                return k[0].value;
            }
            int last = k.Length - 1;
            if (time >= k[last].time)
            {
                return k[last].value;
            }
            int i = 0;
            while (time >= k[i + 1].time)
            {
                i++;
            }
            Keyframe a = k[i], b = k[i + 1];
            float dt = b.time - a.time;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent))
            {
                return a.value;
            }
            float t = (time - a.time) / dt;
            float t2 = t * t, t3 = t2 * t;
            return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * a.outTangent * dt
                + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * b.inTangent * dt;
        }
    }
}
