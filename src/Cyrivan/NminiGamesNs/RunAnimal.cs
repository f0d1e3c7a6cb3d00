/*
 * An Animal variant that reports its type as Cow and reacts to the "circle" collider through the
 * base class's head and body hooks. A head hit stops it, moves it under the circle on x and z,
 * zeroes its speeds and calls BeCatched. A body hit turns off both triggers and raises OnHitBody.
 * A MiniGameAnimExit event of type LeisureEnd resets its rotation, calls MovePase(false) and turns
 * both triggers back on. During pulling, UpdatePullCow steers it toward requireDir, and LateUpdate
 * copies animSpeed into the Animator every frame.
 */
using ItemAsset;
using PEIK;
using PETools;
using Cyrivan.PhotoSystemNs;
using UnityEngine;

namespace Cyrivan.NminiGamesNs
{
    public class RunAnimal : Animal
    {
        [SerializeField]
        private Transform headBone;
        [SerializeField]
        private Transform fristHoldBone;

        Animator animator;

        /// <summary>
        /// 拉牛
        /// </summary>
        public void UpdatePullCow()
        {
            // A zero requireDir means no pull direction, so the animal stays put; otherwise the
            // heading turns by a fraction of about deltaTime × 10 per frame (roughly 0.17 at 60
            // fps), and the position advances moveSpeed units per second along it.
            if (requireDir != Vector3.zero)
            {
                CurDir = Vector3.Slerp(CurDir, requireDir, Time.deltaTime * 10f);
                transform.position+= CurDir * Time.deltaTime*moveSpeed;
            }
        }

        public override AninmalType Type
        {
            get { return AninmalType.Cow; }
        }

        /// <summary>
        /// Builds a curve that rises from 0 to maxHeight by half of moveTime and then stays flat:
        /// moveTime 2 and maxHeight 5 give keys (0,0), (1,5) and (2,5).
        /// </summary>
        public override AnimationCurve CreateSpeed(float moveTime, float maxHeight, float curveCoefficient = -9999f)
        {
            Keyframe[] keyFrames = new Keyframe[3];
            keyFrames[0] = new Keyframe(0 * moveTime, 0 * maxHeight);
            keyFrames[0].inTangent = 0;

            keyFrames[1] = new Keyframe(0.5f * moveTime, maxHeight);
            keyFrames[1].inTangent = 0;
            keyFrames[1].outTangent = 0;

            keyFrames[2] = new Keyframe(moveTime, maxHeight);
            keyFrames[2].inTangent = 0;
            keyFrames[2].outTangent = 0;

            return new AnimationCurve(keyFrames);
        }

        public Transform HeadBone { get { return headBone; } }
        public Transform FristHoldBone { get { return fristHoldBone; } }

        /// <summary>
        /// Runs in the editor and builds anim from the moveTime, maxHeight and curveCoefficient
        /// fields, in the same shape as CreateSpeed but with the first key's outTangent set to
        /// curveCoefficient.
        /// </summary>
        void Reset()
        {
            Keyframe[] keyFrames = new Keyframe[3];
            keyFrames[0] = new Keyframe(0, 0);
            keyFrames[0].outTangent = curveCoefficient;
            keyFrames[1] = new Keyframe(moveTime * 0.5f, maxHeight);
            keyFrames[1].inTangent = 0;
            keyFrames[1].outTangent = 0;
            keyFrames[2] = new Keyframe(moveTime, maxHeight);
            keyFrames[2].inTangent = 0;
            keyFrames[2].outTangent = 0;
            anim = new AnimationCurve(keyFrames);
        }

        protected override void Start()
        {
            base.Start();
            animator = GetComponentInChildren<Animator>();
            // These inherited counters are zeroed after base.Start has run.
            timeDelta = 0;
            speedDelta = 0;
            MiniGameEventMgr.Instance.SubscribeEvent(EEventType.MiniGameAnimExit, MiniGameAnimExit);
        }

        protected override void Update()
        {
            base.Update();
        }

        void OnDestroy()
        {
            MiniGameEventMgr.Instance.UnsubscribeEvent(EEventType.MiniGameAnimExit, MiniGameAnimExit);
        }

        public override bool HasReached()
        {
            // A zero requirePos is treated as having no target, so the animal never counts as
            // arrived.
            if (requirePos == Vector3.zero)
            {
                return false;
            }
            float distance = Vector3.Distance(requirePos, transform.position);
            // The animal counts as arrived within attrib.minRadius of the target: with a radius of
            // 0.5, a distance of 0.4 returns true.
            return distance <= attrib.minRadius;
        }

        void LateUpdate()
        {
            // animator is found in Start, and LateUpdate pushes the speed set during this frame's
            // Update.
            animator.SetFloat("Speed", animSpeed);
        }


        public void SetTrigger(string name)
        {
            if (animator != null)
            {
                animator.SetTrigger(name);
            }
        }

        #region Enventer

        internal override void OnBodyEnter(Collider other)
        {
            if (!other.gameObject.name.Equals("circle"))
            {
                return;
            }
            // A body hit turns off both triggers, so neither can fire again until MiniGameAnimExit
            // turns them back on.
            if (headTrigger != null)
            {
                headTrigger.gameObject.SetActive(false);
            }
            if (bodyTrigger != null)
            {
                bodyTrigger.gameObject.SetActive(false);
            }
            Debug.Log("打到后面啦！！！");
            if (OnHitBody != null)
            {
                OnHitBody.Invoke(this);
            }
        }

        internal override void OnHeadEnter(Collider other)
        {
            if (!other.gameObject.name.Equals("circle"))
            {
                return;
            }
            // A head hit turns off only the body trigger, leaving the head trigger active.
            if (bodyTrigger != null)
            {
                bodyTrigger.gameObject.SetActive(false);
            }
            Debug.Log("打到头啦！！！");
            StopMove();

            //让绳子在头部中心位置
            transform.position = new Vector3(other.gameObject.transform.position.x, transform.position.y, other.gameObject.transform.position.z);
            // Zeroing the move speed and animation speed after StopMove keeps UpdatePullCow and
            // the Animator still until new values are set.
            SetMoveSpeed(0);
            SetAnimSpeed(0);
            // The circle's parent object is the one passed as the catcher.
            BeCatched(this, other.transform.parent.gameObject);
        }
        #endregion Enventer

        void MiniGameAnimExit(EventArg arg)
        {
            if (arg == null) { return; }
            // The event's first sender entry is cast to EAnimCheckType, and only LeisureEnd is
            // handled.
            EAnimCheckType exittype = (EAnimCheckType)arg.mSender[0];
            if (exittype != EAnimCheckType.LeisureEnd) { return; }
            TurnTo(Quaternion.identity);
            MovePase(false);
            if (headTrigger != null)
            {
                headTrigger.gameObject.SetActive(true);
            }
            if (bodyTrigger != null)
            {
                bodyTrigger.gameObject.SetActive(true);
            }
        }
    }
}
