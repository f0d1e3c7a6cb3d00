/*
 * Launches objects that enter its trigger once the player presses Space. Each entering transform
 * gets a ForceItem. After Space, the item moves it every frame by a velocity that falls linearly
 * to zero over time seconds, plus a push along the target's facing that also falls to zero. When
 * the item's time runs out, it is removed and gravity is restored. With closeGravity set, gravity
 * is switched off on the Rigidbody and through the ActorMotor, with this registered as an
 * effector, for the length of the launch.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Cyrivan.GearSystem
{
    public class Spring : MonoBehaviour, IHaveGravity
    {
        [System.Serializable]
        class ForceItem
        {
            public Transform target;
            Vector3 velocity;
            Vector3 acceleration;
            public float time;

            float forwardForce;
            float reduceForwardForce;
            public bool Jump;

            public ForceItem(Transform t, Vector3 velocity, float time, float forwardForce)
            {
                this.target = t;
                this.velocity = velocity;
                this.time = time;
                // Dividing by time makes velocity reach zero just as time does. For example, the
                // default 10 up over 3 s loses about 3.33 per second and rises roughly 15 units in
                // total.
                this.acceleration = velocity / time;
                this.forwardForce = forwardForce;
                this.reduceForwardForce = forwardForce / time;
            }

            public Vector3 CalcDelta(float deltaTime)
            {
                velocity -= acceleration * deltaTime;
                forwardForce -= reduceForwardForce * deltaTime;
                time -= deltaTime;
                // Velocity is reduced before it is used, so even the first frame moves slightly
                // slower than the full speed.
                return (velocity + target.forward * forwardForce) * deltaTime;
            }
        }

        public Vector3 velocity = Vector3.up * 10;
        public float forwardForce = 5;
        public float time = 3;

        List<ForceItem> transList = new List<ForceItem>();

        public bool closeGravity;
        /// <summary>
        /// Reports no gravity while it is registered on an ActorMotor.
        /// </summary>
        bool IHaveGravity.HaveGravity { get { return false; } }

        void Update()
        {
            if (transList.Count < 1) return;

            for (int i = 0; i < transList.Count; i++)
            {
                ForceItem t = transList[i];

                // The first item that has not launched yet ends Update. Items after it are not
                // moved in that frame, and one Space press launches only that item.
                if (!t.Jump)
                {
                    if (Input.GetKeyDown(KeyCode.Space))
                    {
                        t.Jump = true;
                        SetGravity(t.target.transform, false);
                    }
                    return;
                }

                t.target.Translate(t.CalcDelta(Time.deltaTime), Space.World);

                if (t.time < 0)
                {
                    SetGravity(t.target, true);
                    transList.Remove(t);
                    // After a removal, the remaining items wait until the next frame.
                    break;
                }
            }
        }

        public void OnTriggerEnter(Collider other)
        {
            // Each transform gets at most one item at a time.
            ForceItem fi = transList.Find(i => i.target == other.transform);

            if (fi != null) return;

            transList.Add(new ForceItem(other.transform, velocity, time, forwardForce));
        }

        /// <summary>
        /// Launched items keep moving after they leave the trigger, and only items still waiting
        /// are dropped.
        /// </summary>
        public void OnTriggerExit(Collider other)
        {
            // An item that leaves before its launch started is dropped.
            transList.RemoveAll(i => i.target == other.transform && !i.Jump);
        }

        /// <summary>
        /// Without closeGravity this does nothing, so launched objects keep their normal gravity.
        /// </summary>
        void SetGravity(Transform t, bool g)
        {
            if (!closeGravity) return;

            Rigidbody rigidbody = t.GetComponent<Rigidbody>();
            if (rigidbody)
            {
                rigidbody.useGravity = g;
            }
            ActorMotor motor = t.GetComponent<ActorMotor>();
            if (motor)
            {
                if (g == false)
                {
                    motor.AddGravityEffector(this);
                }
                else
                {
                    motor.RemoveGravityEffector(this);
                }
            }
        }
    }
}
