using UnityEngine;

namespace Cyrivan.CameraSystemNs
{
    public static partial class CameraUtility
    {
        /// <summary>
        /// The first argument of type T, or null when none is there (args may be null).
        /// </summary>
        public static T FilterArgument<T>(object[] args) where T : class
        {
            if (args == null)
            {
                return null;
            }

            for (int i = 0; i < args.Length; i++)
            {
                T arg = args[i] as T;
                if (arg != null)
                {
                    return arg;
                }
            }

            return null;
        }

        /// <summary>
        /// An angle in -180..180.
        /// </summary>
        public static float SafeAngle(float angle)
        {
            angle %= 360f;
            if (angle > 180f)
            {
                angle -= 360f;
            }
            else if (angle < -180f)
            {
                angle += 360f;
            }
            return angle;
        }

        /// <summary>
        /// An angle in 0..360.
        /// </summary>
        public static float SafeAngle2(float angle)
        {
            angle %= 360f;
            if (angle < 0f)
            {
                angle += 360f;
            }
            return angle;
        }

        /// <summary>
        /// Clamps an angle to min..max, both taken in -180..180 as SafeAngle gives them.
        /// </summary>
        public static float AngleClamp(float min, float max, float angle)
        {
            return Mathf.Clamp(SafeAngle(angle), min, max);
        }

        /// <summary>
        /// Moves current toward target by the spring constant k per second, the short way round.
        /// </summary>
        public static float CameraAngleSmoothing(float current, float target, float k)
        {
            return Mathf.LerpAngle(current, target, Mathf.Clamp01(k * Time.deltaTime));
        }

        /// <summary>
        /// Moves from along an arc around center toward to; the distance to center is lerped.
        /// </summary>
        public static Vector3 SphereInterp(Vector3 center, Vector3 from, Vector3 to, float lerp)
        {
            Vector3 a = from - center;
            Vector3 b = to - center;
            return center + Vector3.Slerp(a, b, lerp);
        }

        /// <summary>
        /// A curve whose keys are the keys of a moved toward b (matched by index; keys only b
        /// has are taken as they are).
        /// </summary>
        public static AnimationCurve CurveInterp(AnimationCurve a, AnimationCurve b, float lerp)
        {
            Keyframe[] from = a.keys;
            Keyframe[] to = b.keys;
            Keyframe[] keys = new Keyframe[to.Length];
            for (int i = 0; i < to.Length; i++)
            {
                if (i < from.Length)
                {
                    keys[i] = new Keyframe(Mathf.Lerp(from[i].time, to[i].time, lerp), Mathf.Lerp(from[i].value, to[i].value, lerp));
                }
                else
                {
                    keys[i] = to[i];
                }
            }
            return new AnimationCurve(keys);
        }

        public static bool IsContainCustomAttribute(CameraAgent agent, string name)
        {
            return agent.CustomAttributeList.FindIndex(m => m.Name == name) >= 0;
        }

        public static float GetCustomAttributeFloatValue(CameraAgent agent, string name)
        {
            CameraBlenderAttribute attr = agent.CustomAttributeList.Find(m => m.Name == name);
            return attr.FloatValue.HasValue ? attr.FloatValue.Value : 0f;
        }

        public static AnimationCurve GetCustomAttributeAnimationCurveValue(CameraAgent agent, string name)
        {
            return agent.CustomAttributeList.Find(m => m.Name == name).AnimationCurveValue;
        }

        public static void SetCustomAttribute(CameraAgent agent, string name, float value)
        {
            CameraBlenderAttribute attr = new CameraBlenderAttribute { Name = name, FloatValue = value };
            SetCustomAttribute(agent, attr);
        }

        public static void SetCustomAttribute(CameraAgent agent, string name, AnimationCurve value)
        {
            CameraBlenderAttribute attr = new CameraBlenderAttribute { Name = name, AnimationCurveValue = value };
            SetCustomAttribute(agent, attr);
        }

        private static void SetCustomAttribute(CameraAgent agent, CameraBlenderAttribute attr)
        {
            int index = agent.CustomAttributeList.FindIndex(m => m.Name == attr.Name);
            if (index >= 0)
            {
                agent.CustomAttributeList[index] = attr;
            }
            else
            {
                agent.CustomAttributeList.Add(attr);
            }
        }
    }
}
