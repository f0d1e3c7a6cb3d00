/*
 * Turns rotTarget's local Euler angles toward targetAngle. On the next run it turns them back to
 * the angles captured in Start. The component disables itself on each arrival, so each enable
 * moves the target one way. enabled, arrived and the current angles are saved and restored through
 * ISerializable.
 */
using UnityEngine;

using System.IO;
using Cyrivan.ArchiveNs;
using Cyrivan.MapSceneExt;

namespace Cyrivan.GearSystem
{
    public class RotateToTargetAngle : MonoBehaviour, ISerializable
    {
        public Transform rotTarget;

        public Vector3 targetAngle;

        private Vector3 oringinAngle;

        public float speed = 10;

        private bool arrived;

        void Start()
        {
            // The start angles are captured once and are not part of the saved data.
            oringinAngle = rotTarget.localEulerAngles;
        }

        void Update()
        {
            if (!arrived)
            {
                // Using t = deltaTime * speed makes the motion ease out. For example, speed 10 at
                // 60 fps gives t of about 0.167, which covers about a sixth of the remaining gap
                // each frame and slows near the goal.
                rotTarget.localEulerAngles = LerpAngles(rotTarget.localEulerAngles, targetAngle, Time.deltaTime * speed);
                // A squared sum under 1 means the three axes together are within 1 degree of the
                // goal.
                if (AngleSqrDistance(rotTarget.localEulerAngles, targetAngle) < 1f)
                {
                    // The component is running here, so this always sets enabled to false.
                    enabled = !enabled;
                    arrived = true;
                }
            }
            else
            {
                rotTarget.localEulerAngles = LerpAngles(rotTarget.localEulerAngles, oringinAngle, Time.deltaTime * speed);
                if (AngleSqrDistance(rotTarget.localEulerAngles, oringinAngle) < 1f)
                {
                    enabled = !enabled;
                    arrived = false;
                }
            }
        }

        private static Vector3 LerpAngles(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(Mathf.LerpAngle(a.x, b.x, t), Mathf.LerpAngle(a.y, b.y, t), Mathf.LerpAngle(a.z, b.z, t));
        }

        private static float AngleSqrDistance(Vector3 a, Vector3 b)
        {
            float x = Mathf.DeltaAngle(a.x, b.x);
            float y = Mathf.DeltaAngle(a.y, b.y);
            float z = Mathf.DeltaAngle(a.z, b.z);
            // DeltaAngle wraps around, so 350 and 10 count as 20 degrees apart.
            return x * x + y * y + z * z;
        }

        /// <summary>
        /// The write order must match Deserialize: two bools, then the three angles as floats.
        /// </summary>
        void ISerializable.Serialize(BinaryWriter w)
        {
            w.Write(enabled);
            w.Write(arrived);
            w.Write(rotTarget.localEulerAngles.x);
            w.Write(rotTarget.localEulerAngles.y);
            w.Write(rotTarget.localEulerAngles.z);
        }

        void ISerializable.Deserialize(BinaryReader r)
        {
            enabled = r.ReadBoolean();
            arrived = r.ReadBoolean();
            rotTarget.localEulerAngles = new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
        }
    }
}
