using System;
using UnityEngine;

namespace Cyrivan.NminiGamesNs
{
    /// <summary>
    /// An animal running across a catch-cow track: it runs to the position it is sent to and on, at
    /// its move speed times its speed curve (over the time since the curve was set), turns, pauses,
    /// and reports the rope's loop on its head (BeCatched) or body (OnHitBody).
    /// </summary>
    public abstract class Animal : MonoBehaviour
    {
        [SerializeField]
        protected attribAnimal attrib;
        [SerializeField]
        protected HeadTrigger headTrigger;
        [SerializeField]
        protected BodyTrigger bodyTrigger;
        [SerializeField]
        protected float moveTime = 2f;
        [SerializeField]
        protected float maxHeight = 1f;
        [SerializeField]
        protected float curveCoefficient;
        [SerializeField]
        protected AnimationCurve anim;

        protected float moveSpeed;
        protected float animSpeed;
        /// <summary>
        /// Seconds along the speed curve.
        /// </summary>
        protected float timeDelta;
        /// <summary>
        /// This frame's speed.
        /// </summary>
        protected float speedDelta;
        /// <summary>
        /// Where the animal runs to; zero when it stands.
        /// </summary>
        protected Vector3 requirePos;
        protected Vector3 requireDir;

        bool paused;

        public Action<Animal, GameObject> BeCatched;
        public Action<Animal> OnHitBody;

        /// <summary>
        /// Caught and being pulled in.
        /// </summary>
        public bool InSruggle;

        public Vector3 CurDir { get; protected set; }

        public attribAnimal Attrib
        {
            get { return attrib; }
        }

        public abstract AninmalType Type { get; }

        public abstract AnimationCurve CreateSpeed(float moveTime, float maxHeight, float curveCoefficient = -9999f);

        protected virtual void Start()
        {
            if (anim == null || anim.length == 0)
            {
                anim = CreateSpeed(moveTime, maxHeight, curveCoefficient);
            }
            if (headTrigger != null)
            {
                headTrigger.OnHeadEnterTrigger += OnHeadEnter;
            }
            if (bodyTrigger != null)
            {
                bodyTrigger.OnBodyEnterTrigger += OnBodyEnter;
            }
        }

        protected virtual void Update()
        {
            if (paused || requirePos == Vector3.zero)
            {
                return;
            }
            timeDelta += Time.deltaTime;
            speedDelta = moveSpeed * (anim != null && anim.length > 0 ? anim.Evaluate(timeDelta) : 1f);
            Vector3 offset = requirePos - transform.position;
            offset.y = 0f;
            float step = speedDelta * Time.deltaTime;
            // At or past the position it was sent to, it runs on the way it ran.
            if (Vector3.Dot(offset, requireDir) <= step)
            {
                transform.position += requireDir * step;
                return;
            }
            requireDir = offset.normalized;
            CurDir = requireDir;
            transform.position += CurDir * step;
        }

        public virtual bool HasReached()
        {
            return requirePos != Vector3.zero && Vector3.Distance(requirePos, transform.position) < 0.01f;
        }

        public void MoveToPostion(Vector3 pos)
        {
            requirePos = pos;
            requireDir = Vector3.ProjectOnPlane(pos - transform.position, Vector3.up).normalized;
        }

        public void StopMove()
        {
            requirePos = Vector3.zero;
        }

        /// <summary>
        /// Holds the run (true) or goes on with it.
        /// </summary>
        public void MovePase(bool pause)
        {
            paused = pause;
        }

        public void TurnTo(Quaternion rotation)
        {
            transform.rotation = rotation;
        }

        public void SetSpeedCurve(AnimationCurve curve)
        {
            anim = curve;
            timeDelta = 0f;
        }

        public void SetMoveSpeed(float speed)
        {
            moveSpeed = speed;
        }

        public void SetAnimSpeed(float speed)
        {
            animSpeed = speed;
        }

        /// <summary>
        /// The caught effect plays where the animal is.
        /// </summary>
        public void setEffect(ParticleSystem caughtEffect)
        {
            caughtEffect.transform.position = transform.position;
        }

        internal abstract void OnBodyEnter(Collider other);

        internal abstract void OnHeadEnter(Collider other);
    }
}
