using System.Collections.Generic;
using Cyrivan.ActorNs;
using UnityEngine;

namespace Cyrivan
{
    /// <summary>
    /// Moves an actor's character controller. Gravity holds unless an effector (a jet pack, a
    /// spring, a scene being loaded) turns it off; with it off the actor flies by the offsets it
    /// is given, and once gravity is back, or whenever it stands above the ground, it falls to it.
    /// It tells the observers of animation messages and falls, and notes how long the actor has not
    /// moved.
    /// </summary>
    public class ActorMotor : MonoBehaviour
    {
        public float minSpeed = 3.2f;
        public float maxSpeed = 7.2f;

        [SerializeField]
        private float rotateSpeed = 720f;

        private CharacterController cc;
        private AnimController anim;
        private List<IMotorObserver> observers = new List<IMotorObserver>();
        private IMotorHandler handler;
        private List<IHaveGravity> gravityEffectors = new List<IHaveGravity>();
        private bool haveGravity = true;
        private bool flying;
        private float flyStartHeight;
        private float flyTopHeight;
        private float fallSpeed;
        private Vector3? targetDir;
        private Vector3 lastPos;
        private float lastMoveTime;

        public bool IsPlayer { get; set; }

        public bool HaveGravity
        {
            get { return haveGravity; }
        }

        public bool OnGround
        {
            get { return !flying; }
        }

        public Vector3 Velocity
        {
            get { return cc != null ? cc.velocity : Vector3.zero; }
        }

        private void Awake()
        {
            cc = GetComponent<CharacterController>();
            anim = GetComponent<AnimController>();
            lastPos = transform.position;
            lastMoveTime = Time.time;
        }

        public void AddEventListener(IMotorObserver observer)
        {
            if (!observers.Contains(observer))
            {
                observers.Add(observer);
            }
        }

        public void SetHandler(IMotorHandler handler)
        {
            this.handler = handler;
        }

        public void AddGravityEffector(IHaveGravity effector)
        {
            gravityEffectors.Add(effector);
            RefreshGravity();
        }

        public void RemoveGravityEffector(IHaveGravity effector)
        {
            gravityEffectors.Remove(effector);
            RefreshGravity();
        }

        /// <summary>
        /// Gravity holds while every effector lets it.
        /// </summary>
        public void RefreshGravity()
        {
            haveGravity = gravityEffectors.TrueForAll(e => e.HaveGravity);
        }

        public void FlyStart()
        {
            if (!flying)
            {
                flying = true;
                flyStartHeight = transform.position.y;
                flyTopHeight = flyStartHeight;
            }
        }

        /// <summary>
        /// Gravity back: the actor falls, faster each frame, until it lands on the ground below it
        /// or, with none, on the height it took off from; it tells how far it fell from its highest
        /// point.
        /// </summary>
        private void Fall()
        {
            flyTopHeight = Mathf.Max(flyTopHeight, transform.position.y);
            fallSpeed -= Physics.gravity.y * Time.deltaTime;
            float ground;
            if (!GroundBelow(out ground))
            {
                ground = Mathf.Min(flyStartHeight, transform.position.y);
            }
            float step = Mathf.Min(fallSpeed * Time.deltaTime, transform.position.y - ground);
            FlyBySpeed(Vector3.down * step);
            if (transform.position.y <= ground + 0.0001f)
            {
                flying = false;
                fallSpeed = 0f;
                float height = flyTopHeight - transform.position.y;
                if (height > 0f)
                {
                    observers.ForEach(o => o.OnFallDownMsg(height));
                }
            }
        }

        /// <summary>
        /// The height of the ground below the actor (layers 8 and 26, as the actor's ground check
        /// has it); false with none.
        /// </summary>
        private bool GroundBelow(out float height)
        {
            RaycastHit hit;
            bool found = Physics.Raycast(transform.position + Vector3.up * 0.1f, Vector3.down, out hit, float.PositiveInfinity, 1 << Layers.Ground | 1 << Layers.Terrain, QueryTriggerInteraction.Ignore);
            height = found ? hit.point.y : 0f;
            return found;
        }

        /// <summary>
        /// Moves the flying actor by the offset (one frame's worth).
        /// </summary>
        public void FlyBySpeed(Vector3 deltaPos)
        {
            if (cc != null)
            {
                cc.Move(deltaPos);
            }
            else
            {
                transform.position += deltaPos;
            }
        }

        /// <summary>
        /// Turns the actor to face dir on the ground plane: at once, or at the turning speed over
        /// the next frames.
        /// </summary>
        public void RotateToDirection(Vector3 dir, bool immediately)
        {
            dir.y = 0f;
            if (dir.sqrMagnitude < Mathf.Epsilon)
            {
                return;
            }
            if (immediately)
            {
                transform.rotation = Quaternion.LookRotation(dir);
                targetDir = null;
            }
            else
            {
                targetDir = dir;
            }
        }

        public void PlayAnimation(string stateName, float fadeTime)
        {
            if (anim != null)
            {
                anim.Play(stateName);
            }
        }

        /// <summary>
        /// A monster's entrance when it first shows itself.
        /// </summary>
        public void FirstShow()
        {
            PlayAnimation("FirstShow", 0f);
        }

        public void SetFatigue(float value)
        {
            if (anim != null)
            {
                anim.SetFloat("Fatigue", value);
            }
        }

        /// <summary>
        /// Back from death: on the ground and rested.
        /// </summary>
        public void Revive()
        {
            flying = false;
            fallSpeed = 0f;
            SetFatigue(0f);
        }

        /// <summary>
        /// True when the actor has not moved for stuckTime seconds.
        /// </summary>
        public bool IsStucking(float stuckTime)
        {
            return Time.time - lastMoveTime >= stuckTime;
        }

        private void Update()
        {
            if (targetDir.HasValue)
            {
                Quaternion target = Quaternion.LookRotation(targetDir.Value);
                float angle = Quaternion.Angle(transform.rotation, target);
                float step = rotateSpeed * Time.deltaTime;
                if (angle <= step)
                {
                    transform.rotation = target;
                    targetDir = null;
                }
                else
                {
                    transform.rotation = Quaternion.Slerp(transform.rotation, target, step / angle);
                }
            }
            float below;
            if (!flying && haveGravity && GroundBelow(out below) && below < transform.position.y - 0.0001f)
            {
                FlyStart();
            }
            if (flying && haveGravity)
            {
                Fall();
            }
            else if (flying)
            {
                flyTopHeight = Mathf.Max(flyTopHeight, transform.position.y);
            }
            if ((transform.position - lastPos).sqrMagnitude > 0.0001f)
            {
                lastPos = transform.position;
                lastMoveTime = Time.time;
            }
        }
    }
}
