/*
 * Layers procedural head look, weapon aiming and a two-handed pickup over a FullBodyBipedIK rig in
 * LateUpdate. Callers set look or aim targets through the setters, either as a Transform or as a
 * world position. Each frame AimUpdate runs when an AimIK component exists, and then LookUpdate
 * runs. Each turns its target into a clamped point relative to the character and eases a weight
 * toward 1 or 0. Pickup starts interactions on both hands, and the InteractionSystem's start,
 * pause and resume events, subscribed in Start, parent the object, blend it to holdPoint and
 * release it.
 */
using UnityEngine;
using RootMotion.FinalIK;

namespace Cyrivan.IK
{
    // Drives head look, gun aiming and two-hand pickup on top of the FinalIK components
	[RequireComponent(typeof(FullBodyBipedIK))]
    public class IKController : MonoBehaviour
    {
        /// <summary>
        /// Weight threshold below which head look or aim work is skipped, and below which a
        /// faded-out target is finally cleared.
        /// </summary>
        private const float s_Minima = 0.001f;

        /// <summary>
        /// Degree limits for head yaw and pitch, each clamped symmetrically around the character's
        /// forward in LookTarget.
        /// </summary>
        [Header("Head IK")]
        public float maxLookAngle;
        public float maxLookPitchAngle;

        /// <summary>
        /// minAimDistance is the shortest distance from the head at which the aim point is placed.
        /// maxAimAngle and maxAimPitchAngle cap the absolute yaw and pitch in degrees before the
        /// sign is restored.
        /// </summary>
        [Header("Aim IK")]
        [Range(0f, 1f)]
        public float minAimDistance;
        public float maxAimAngle;
        public float maxAimPitchAngle;
        /// <summary>
        /// Rotated into the right hand's frame and added to both hand effectors on each aim frame,
        /// so the left hand moves with the right.
        /// </summary>
        public Vector3 gunHoldOffset;
        /// <summary>
        /// Extra left-hand-only offset, also expressed in the right hand's frame.
        /// </summary>
        public Vector3 leftHandOffset = Vector3.zero;

        /// <summary>
        /// SmoothDamp time for blending the picked object to holdPoint; PickUp replaces it with its
        /// dampTime argument.
        /// </summary>
        private float pickUpTime = 0.3f;

        [Header("PickUp2Hand")]
        public InteractionSystem interactionSystem;
        /// <summary>
        /// Pose the held object is blended toward; OnStart copies the object's rotation onto it.
        /// </summary>
        public Transform holdPoint;

        /// <summary>
        /// Object being picked up; while it is non-null, PickUp ignores new requests until Resume
        /// clears it.
        /// </summary>
        private InteractionObject obj;

        /// <summary>
        /// Blend factor from the saved pickup pose (0) to holdPoint (1), with its SmoothDamp
        /// velocity; OnPause resets both.
        /// </summary>
        private float holdWeight;
        private float holdWeightVel;

        /// <summary>
        /// World pose of the object when the left hand paused on it, used as the start of the
        /// blend.
        /// </summary>
        private Vector3 pickUpPosition;
        private Quaternion pickUpRotation;


        private AimIK aim;
        private FullBodyBipedIK ik;

        /// <summary>
        /// Head-local axis that pointed along the root's forward at Start; HeadLookAt turns this
        /// axis toward the target.
        /// </summary>
        private Vector3 headLookAxis;
        /// <summary>
        /// Left-hand pose relative to the right hand, captured by Read before AimIK moves the arm
        /// so that FBBIK can restore the grip.
        /// </summary>
        private Vector3 leftHandPosRelToRightHand;
        private Quaternion leftHandRotRelToRightHand;
        private Vector3 aimTarget;
        private Vector3 lookTarget;
        /// <summary>
        /// Smoothed look direction in the character's local space; zero means there is no history,
        /// so the next direction is taken without slerping.
        /// </summary>
        private Vector3 lookTargetSmooth;

        /// <summary>
        /// Aim target sources: a Transform wins over a position, and a zero position means unset.
        /// </summary>
        private Transform _aimTargetTrans;
        private Vector3 _aimTargetPos;
        private bool _aimEnable;

        /// <summary>
        /// Look target sources, where a zero position means unset. When neither is set, LookTarget
        /// falls back to the aim sources.
        /// </summary>
        private Transform _lookTargetTrans;
        private Vector3 _lookTargetPos;
        private bool _lookEnable;

        /// <summary>
        /// Eased toward 1 while a target exists and toward 0 after it is gone; the solvers run only
        /// while the weight exceeds s_Minima.
        /// </summary>
        private float headLookWeight;
        private float aimWeight;

        /// <summary>
        /// Write-only; assigning Vector3.zero clears the position target.
        /// </summary>
        public Vector3 lookPos
        {
            set { _lookTargetPos = value; }
        }

        public Transform lookTrans
        {
            get { return _lookTargetTrans; }
            set { _lookTargetTrans = value; }
        }

        public Vector3 aimPos
        {
            set { _aimTargetPos = value; }
        }

        public Transform aimTrans
        {
            set { _aimTargetTrans = value; }
        }

        /// <summary>
        /// The head fades back over the following frames, unless an aim target is set, because
        /// LookTarget then falls back to it.
        /// </summary>
        public void StopHeadIK()
        {
            _lookTargetPos = Vector3.zero;
            _lookTargetTrans = null;
        }

        /// <summary>
        /// Ignored while another object is held or when no InteractionSystem is assigned; ioPivot
        /// is not read here.
        /// </summary>
        public void PickUp(InteractionObject io, Transform ioPivot, float dampTime)
		{
			if (obj != null || interactionSystem == null) return;
			
			obj = io;
			
			pickUpTime = dampTime;
			
			// Start effector interaction to left hand
			interactionSystem.StartInteraction(FullBodyBipedEffector.LeftHand, obj, false);
			
			// Start effector interaction to right hand
            interactionSystem.StartInteraction(FullBodyBipedEffector.RightHand, obj, false);
        }

		/// <summary>
		/// obj is cleared after resuming so OnDrop can still detach the held object and hand it
		/// back to physics.
		/// </summary>
		public void Resume()
        {
			if (interactionSystem != null)
				interactionSystem.ResumeAll();

            obj = null;
		}

        /// <summary>
        /// Returns null until Start has cached the FullBodyBipedIK.
        /// </summary>
        public Transform GetHead()
        {
            return ik != null ? ik.references.head : null;
        }
        
        void Start()
        {
            aim = GetComponent<AimIK>();
            ik = GetComponent<FullBodyBipedIK>();

			// Initiating the AimIK
			if (aim != null)
            {
                aim.enabled = false;
                aim.enabled = true;
                aim.enabled = false;
            }

            // Calculate the head look axis - cannot use Vector3.forward because the head bone is never pointing forward in the hierarchy.
            headLookAxis = ik.references.head.InverseTransformVector(ik.references.root.forward);

            // Removed again in OnDestroy; the resume event is what hands the object back to
            // physics in OnDrop.
            if (interactionSystem != null)
            {
				interactionSystem.OnInteractionStart += OnStart;
                interactionSystem.OnInteractionPause += OnPause;
                interactionSystem.OnInteractionResume += OnDrop;
            }
        }

        /// <summary>
        /// Called after AimUpdate in LateUpdate, so the head rotation is set on top of the aimed
        /// pose.
        /// </summary>
        void LookUpdate()
        {
            LookTarget();

            if (headLookWeight > s_Minima)
                HeadLookAt();
        }

        /// <summary>
        /// Priority is look Transform, look position, aim Transform, then aim position. With none
        /// set, the last target is kept so the head can fade out. It is cleared only once
        /// headLookWeight drops below s_Minima.
        /// </summary>
        void LookTarget()
        {
            _lookEnable = false;
            if (_lookTargetTrans != null)
            {
                _lookEnable = true;
                lookTarget = _lookTargetTrans.position;
            }
            else if (_lookTargetPos != Vector3.zero)
            {
                _lookEnable = true;
                lookTarget = _lookTargetPos;
            }
            else if (_aimTargetTrans != null)
            {
                _lookEnable = true;
                lookTarget = _aimTargetTrans.position;
            }
            else if (_aimTargetPos != Vector3.zero)
            {
                _lookEnable = true;
                lookTarget = _aimTargetPos;
            }
            else if (headLookWeight < s_Minima)
            {
                lookTarget = Vector3.zero;
            }

            // With no source and a cleared target, the smoothing history is dropped so the next
            // look starts straight at its target.
            if (!_lookEnable && lookTarget == Vector3.zero)
            {
                lookTargetSmooth = Vector3.zero;
            }

            if (lookTarget != Vector3.zero)
            {
                Vector3 headpos = ik.references.head.position;
                Vector3 worldLookDir = lookTarget - headpos;
                // Measured in the character's local space so that yaw and pitch are relative to
                // its own forward.
                Vector3 lookDir = transform.InverseTransformDirection(worldLookDir);
                Vector3 lookDirH = Vector3.ProjectOnPlane(lookDir, Vector3.up);
                Vector3 lookDirV = Vector3.ProjectOnPlane(lookDir, Vector3.right);
                float angleH = Vector3.Angle(lookDirH, Vector3.forward);
                float angleV = Vector3.Angle(lookDirV, Vector3.forward);

                // Angle is unsigned, so a sign is added: a target to the left gets negative yaw,
                // and one above gets negative pitch, since a negative turn about +X tilts forward
                // upward.
                angleH = lookDirH.x < 0f ? -angleH : angleH;
                angleV = lookDirV.y > 0f ? -angleV : angleV;
                // When the vertical projection points mostly up, down or behind (z below 0.1),
                // pitch is zeroed. For example, a target straight overhead gives lookDirV near (0,
                // 1, 0), so it gets no pitch.
                if (lookDirV.z < 0.1f) angleV = 0;

                // Example: with maxLookAngle 60, a target 90 degrees to the right yields angleH
                // 60, so the head turns only 60 degrees.
                angleH = Mathf.Clamp(angleH, -maxLookAngle, maxLookAngle);
                angleV = Mathf.Clamp(angleV, -maxLookPitchAngle, maxLookPitchAngle);

                Vector3 target = (Quaternion.AngleAxis(angleH, Vector3.up) * Vector3.forward);
                target = (Quaternion.AngleAxis(angleV, Vector3.right) * target);

                if (lookTargetSmooth == Vector3.zero)
                {
                    lookTargetSmooth = target;
                }
                else
                {
                    lookTargetSmooth = Vector3.Slerp(lookTargetSmooth, target, 5f * Time.deltaTime);
                }

                // Rebuilds a world point along the smoothed direction, kept at least 2 units from
                // the head; beyond that the real distance is used.
                lookTarget = headpos + Mathf.Max(2, worldLookDir.magnitude) * transform.TransformDirection(lookTargetSmooth).normalized;

                if (_lookEnable)
                {
                    // Frame-rate dependent ease that closes about 2*deltaTime of the gap each
                    // frame, for example about 3.3% at 60 fps.
                    headLookWeight = Mathf.Lerp(headLookWeight, 1, 2 * Time.deltaTime);
                }
                else
                {
                    headLookWeight = Mathf.Lerp(headLookWeight, 0, 2 * Time.deltaTime);
                }
            }
        }

        void HeadLookAt()
        {
            // Rotation taking the head's current look axis onto the target direction; Lerp from
            // identity scales it by headLookWeight before it is applied on top of the animated
            // rotation.
            Quaternion fromTo = Quaternion.FromToRotation(ik.references.head.rotation * headLookAxis, lookTarget - ik.references.head.position);
            ik.references.head.rotation = Quaternion.Lerp(Quaternion.identity, fromTo, headLookWeight) * ik.references.head.rotation;
        }

        /// <summary>
        /// Read must come before AimIK so the grip is captured from the animated pose; FBBIK then
        /// adds offsets to the full-body effectors.
        /// </summary>
        void AimUpdate()
        {
            AimTarget();

            if (aimWeight > s_Minima)
            {
                Read();
                AimIK();
                FBBIK();
            }
        }

        /// <summary>
        /// Follows the same priority and fade-out rule as LookTarget, but uses aim sources only and
        /// does no smoothing.
        /// </summary>
        void AimTarget()
        {
            _aimEnable = false;
            if (_aimTargetTrans != null)
            {
                _aimEnable = true;
                aimTarget = _aimTargetTrans.position;
            }
            else if (_aimTargetPos != Vector3.zero)
            {
                _aimEnable = true;
                aimTarget = _aimTargetPos;
            }
            else if (aimWeight < s_Minima)
            {
                aimTarget = Vector3.zero;
            }

            if (aimTarget != Vector3.zero)
            {
                Vector3 headpos = ik.references.head.position;
                Vector3 worldLookDir = aimTarget - headpos;
                Vector3 lookDir = transform.InverseTransformDirection(worldLookDir);

                Vector3 aimDirH = lookDir;
                aimDirH.y = 0;
                Vector3 aimDirV = lookDir;
                aimDirV.x = 0;

                float angleH = Vector3.Angle(aimDirH, Vector3.forward);
                float angleV = Vector3.Angle(aimDirV, Vector3.forward);

                // Magnitudes are capped first, then the sign comes from the local direction: a
                // target to the left gives negative yaw, and one above gives negative pitch.
                angleH = Mathf.Min(angleH, this.maxAimAngle);
                angleV = Mathf.Min(angleV, this.maxAimPitchAngle);

                if (lookDir.x < 0) angleH = -angleH;
                if (lookDir.y > 0) angleV = -angleV;

                Vector3 dir = (Quaternion.AngleAxis(angleH, Vector3.up) * Quaternion.AngleAxis(angleV, Vector3.right) * Vector3.forward);

                // Keeps the real distance from the head, but never less than minAimDistance.
                aimTarget = headpos + Mathf.Max(minAimDistance, worldLookDir.magnitude) * transform.TransformDirection(dir).normalized;
            }

            // Unlike head look, this weight is eased every frame even when no target remains.
            if (_aimEnable)
            {
                aimWeight = Mathf.Lerp(aimWeight, 1, 2 * Time.deltaTime);
            }
            else
            {
                aimWeight = Mathf.Lerp(aimWeight, 0, 2 * Time.deltaTime);
            }
        }

        void Read()
        {
            // Stored in the right hand's frame, so a grip 0.3 units along the right hand's local
            // axis stays 0.3 along it after the arm is re-aimed.
            leftHandPosRelToRightHand = ik.references.rightHand.InverseTransformPoint(ik.references.leftHand.position);
            leftHandRotRelToRightHand = Quaternion.Inverse(ik.references.rightHand.rotation) * ik.references.leftHand.rotation;
        }

        void AimIK()
        {
            aim.solver.IKPosition = aimTarget;
            aim.solver.IKPositionWeight = aimWeight;
            
            aim.solver.Update();
        }
		
		/// <summary>
		/// Runs after AimIK has turned the arm. Offsets are added with +=, so they stack with other
		/// offsets given to the same effectors in the frame.
		/// </summary>
		void FBBIK()
		{
			Quaternion r = ik.references.rightHand.rotation;

            // Left hand position weight
            Vector3 targetPosition = ik.references.rightHand.TransformPoint(leftHandPosRelToRightHand);
            // Moves the left effector by how far the left hand drifted from its recorded place
            // relative to the right hand.
            ik.solver.leftHandEffector.positionOffset += (targetPosition - ik.references.leftHand.position);

            // Right hand hold offset
            Vector3 wpos = ik.references.rightHand.rotation * gunHoldOffset;
            // The same rotated world offset is also added to the left hand below, so both hands
            // keep their relative grip.
            ik.solver.rightHandEffector.positionOffset += wpos;

			// Left hand follows the right hand offset
            ik.solver.leftHandEffector.positionOffset += wpos + (ik.references.rightHand.rotation * leftHandOffset);

            // Preserve the hand rotations before solving so that weapons are not twisted
            ik.references.rightHand.rotation = r;
            // Rotations captured before the offsets are written back; the left hand gets the right
            // hand's rotation times the recorded relative rotation.
            ik.references.leftHand.rotation = (r * leftHandRotRelToRightHand);
        }

		/// <summary>
		/// When the left hand's interaction pauses on the held object, the object is parented to
		/// the InteractionSystem's transform and made kinematic. Its pose is then saved as the
		/// start of the LateUpdate blend.
		/// </summary>
		private void OnPause(FullBodyBipedEffector effectorType, InteractionObject interactionObject)
		{
			if (effectorType != FullBodyBipedEffector.LeftHand) return;
			if (interactionObject != obj) return;
			if (interactionSystem == null) return;
			
            obj.transform.parent = interactionSystem.transform;
			
			Rigidbody r = obj.GetComponent<Rigidbody>();
			
			if (r != null)
			{
				r.isKinematic = true;
			}
			
			// Save the current position and rotation of the weapon
			pickUpPosition = obj.transform.position;
			pickUpRotation = obj.transform.rotation;
			
			// Reset the weight value
			holdWeight = 0f;
			holdWeightVel = 0f;
		}
		
		/// <summary>
		/// Aligns holdPoint with the object's rotation at interaction start, so the blend ends at
		/// that rotation.
		/// </summary>
		private void OnStart(FullBodyBipedEffector effectorType, InteractionObject interactionObject)
		{
			if (effectorType != FullBodyBipedEffector.LeftHand) return;
			if (interactionObject != obj) return;
			
			holdPoint.rotation = obj.transform.rotation;
		}
		
		/// <summary>
		/// Undoes OnPause: the object is unparented, and any Rigidbody on it goes back to
		/// non-kinematic.
		/// </summary>
		private void OnDrop(FullBodyBipedEffector effectorType, InteractionObject interactionObject)
		{
			if (effectorType != FullBodyBipedEffector.LeftHand) return;
			if (interactionObject != obj) return;
			
			obj.transform.parent = null;
			
			if (obj.GetComponent<Rigidbody>() != null)
            {
                obj.GetComponent<Rigidbody>().isKinematic = false;
            }
        }
		
		void LateUpdate()
		{
			if (aim != null)
				AimUpdate ();
            LookUpdate();

            // While the left hand stays paused, holdWeight approaches 1 via SmoothDamp over about
            // pickUpTime, and the object's position and rotation follow it.
            if (holding)
			{
				holdWeight = Mathf.SmoothDamp(holdWeight, 1f, ref holdWeightVel, pickUpTime);
				obj.transform.position = Vector3.Lerp(pickUpPosition, holdPoint.position, holdWeight);
				obj.transform.rotation = Quaternion.Lerp(pickUpRotation, holdPoint.rotation, holdWeight);
			}
		}
		
		bool holding
		{
            // False when no InteractionSystem is assigned.
            get { return interactionSystem != null ? interactionSystem.IsPaused(FullBodyBipedEffector.LeftHand) : false; }
        }

		void OnDestroy()
		{
			if (interactionSystem == null) return;
			
			interactionSystem.OnInteractionStart -= OnStart;
            interactionSystem.OnInteractionPause -= OnPause;
            interactionSystem.OnInteractionResume -= OnDrop;
		}
        /// <summary>
        /// Shows the processed look point, not the raw target.
        /// </summary>
        public void OnDrawGizmosSelected()
        {
            if (lookTarget != Vector3.zero)
            {
                Gizmos.color = Color.red;
                Gizmos.DrawSphere(lookTarget, 0.5f);
                Gizmos.DrawLine(ik.references.head.position, lookTarget);
            }
        }
    }
}
