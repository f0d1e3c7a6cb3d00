/*
 * Turns a character's head bone toward a target point or transform after animation, in a
 * four-state cycle. Play starts Playing if the target lies within maxLookAngle, Pause keeps
 * tracking the target for a set time, Stop blends the head back to the animated pose, and End
 * switches the component off. Each LateUpdate records the animated rotation, restores the rotation
 * written the frame before, steps it further toward its goal and saves the result for the next
 * frame. StatePercent reports progress toward that goal. PlayOnce chains the states automatically:
 * once nearly on target it pauses, then stops and recovers.
 */
using UnityEngine;

namespace Cyrivan.IK
{
    public class HeadIK : CustomIK, ICustomIK
    {
        #region Public Variabe
        /// <summary>
        /// Limits in degrees, checked each frame in CalcRotation: the full angle to the target, the
        /// horizontal turn, and the pitch left after that turn. Play checks only maxLookAngle.
        /// </summary>
        public float maxLookAngle;
        public float maxLookAnglePitch;
        public float maxLookAngleHorizontal;
        private Vector3 lookPos;
        private Transform lookTrans;


        //Control the HeadIK`s speed
        public float LookSpeed;
        #endregion

        #region Private Variable
        private Transform head;
        private Transform root;
        private int TimeCount;
        /// <summary>
        /// The animated head rotation for the current frame, captured before this script writes the
        /// bone; Stop and Recover return the head toward it.
        /// </summary>
        private Quaternion preRotation;

        //Control head ik  direction   
        public Vector3 AixsZ;

        //The percent of head turn per frame      
        private float detalLerpValue;
        private float detalLerpValueX;
        private float detalLerpValueY;

        //Nav head turn value           
        private Quaternion pauseRotation;
        /// <summary>
        /// Head rotation at the moment Stop ran; Recover ends once the animated pose lies within 2
        /// degrees of it.
        /// </summary>
        private Quaternion stopRotation;
        private float targetAnle;
        #endregion



        #region property function
        public Transform Head
        {
            get
            {
                if (head == null)
                {
                    // Fetching the head bone also switches the FullBodyBipedIK solver off, so only
                    // this script writes the head rotation.
                    head = GetComponent<RootMotion.FinalIK.FullBodyBipedIK>().references.head;
                    GetComponent<RootMotion.FinalIK.FullBodyBipedIK>().enabled = false;
                }
                return head;
            }
        }

        public Transform Root
        {
            get
            {
                if (root == null)
                {
                    root = transform.parent;
                }
                return root;
            }
        }

        //Get Head AixsY
        public Vector3 AixsY
        {
            get
            {
                // Derives the up axis by turning AixsZ a quarter turn about the root's right axis;
                // forward and up then map both axes through the head's current rotation.
                return Quaternion.AngleAxis(-90, Root.right) * AixsZ;
            }
        }

        public Vector3 forward
        {
            get
            {
                return Head.rotation * AixsZ;
            }
        }

        public Vector3 up
        {
            get
            {
                return Head.rotation * AixsY;
            }
        }
        #endregion

        #region Interface Function
        private void Awake()
        {
            // A component enabled in the scene starts switched off in the End state, so nothing
            // runs until Play.
            if (enabled)
            {
                enabled = false;
                GetComponent<RootMotion.FinalIK.FullBodyBipedIK>().enabled = false;
                IKState = CustomIKState.End;
            }
        }



        public void SetTarget(Vector3 pos)
        {
            lookPos = pos;
        }

        public void SetTarget(Transform target)
        {
            // A transform target wins over a position: Play and CalcRotation overwrite lookPos
            // from it while it is set, and End clears it.
            lookTrans = target;
        }




        #endregion

        #region Other Interface Function
        /// <summary>
        /// Call before Play, because while isInit is false LateUpdate switches the component off
        /// again. Seeds all three stored rotations from the current head pose.
        /// </summary>
        public void Init()
        {
            pauseRotation = Head.rotation;
            stopRotation = Head.rotation;
            preRotation = Head.rotation;
            StatePercent = 1f;
            IKState = CustomIKState.End;
            isInit = true;
            enabled = false;
        }


        //******Play()******//
        //get the angle between the Head forward vector and target vector
        //Init turn parameter
        //return : true to start, false to end
        public bool Play()
        {
            if (IKState != CustomIKState.End)
            {
                return false;
            }

            //enable the script and set the HeadIK state
            enabled = true;
            IKState = CustomIKState.Playing;
            StatePercent = 0f;
            TimerTotal = 0f;

            //watch the target
            Vector3 start = Head.position;
            if(lookTrans != null)
            {
                lookPos = lookTrans.position;
            }
            Vector3 end = lookPos - start;
            targetAnle = Mathf.Abs(Vector3.Angle(forward, end));

            //Prevent beyond the max turn angle
            if (targetAnle > maxLookAngle)
            {
                End();
                return false;
            }
            detalLerpValue = 0;
            detalLerpValueX = 0;
            detalLerpValueY = 0;
            // Sets the first step fraction: with LookSpeed 90, a 0.02 s frame and an 18-degree
            // angle it is 0.1, raised to 1/9 before use.
            getDetalValue(targetAnle);
            pauseRotation = Head.rotation;
            return true;
        }

        /// <summary>
        /// Plays, then pauses by itself once StatePercent reaches 0.99, holds for pauseTime
        /// seconds, then stops and recovers.
        /// </summary>
        public bool PlayOnce(float pauseTime)
        {
            if (!Play())
            {
                return false;
            }
            isOncePlay = true;

            this.pauseTime = pauseTime;
            return true;
        }


        /// <summary>
        /// The pauseTime argument sets how long the pause lasts.
        /// </summary>
        public void Pause(float pauseTime)
        {
            this.pauseTime = pauseTime;
            IKState = CustomIKState.Pause;
            StatePercent = pausePercent;
            // The pause ends once TimerTotal has moved more than pauseTime past this mark.
            PauseCurrentTime = TimerTotal;
        }

        public void End()
        {
            StatePercent = 1f;
            pauseRotation = Head.rotation;
            stopRotation = Head.rotation;
            preRotation = Head.rotation;
            IKState = CustomIKState.End;
            isOncePlay = false;
            lookTrans = null;
            enabled = false;
        }

        public void Stop()
        {
            if (IKState != CustomIKState.Pause && IKState != CustomIKState.Playing)
            {
                return;
            }
            IKState = CustomIKState.Stop;
            StatePercent = 0f;
            stopRotation = Head.rotation;
            pauseRotation = Head.rotation;
            // Puts back the animated pose so the return step can be sized from the angle between
            // it and the stopped pose.
            Head.rotation = preRotation;
            float AngleD = Mathf.Abs(Quaternion.Angle(preRotation, stopRotation));
            detalLerpValue = 0;
            detalLerpValueX = 0;
            detalLerpValueY = 0;
            getDetalValue(AngleD);

        }

        #endregion

        #region Internal Function
        public void UpdateState()
        {
            // Runs from LateUpdate, after animation has posed the bone, so this is the animated
            // rotation.
            preRotation = Head.rotation;

            //Play
            if (IKState == CustomIKState.Playing)
            {
                CalcRotation();
                pausePercent = StatePercent;
                if (isOncePlay)
                {
                    if (StatePercent >= 0.99f)
                    {
                        // The Pause branch below then runs in this same frame, with no pause time
                        // elapsed yet.
                        Pause(pauseTime);
                    }
                }
            }
            //Pause
            if (IKState == CustomIKState.Pause)
            {
                CalcRotation();
                if (TimerTotal - PauseCurrentTime > pauseTime)
                {
                    Stop();
                }
            }
            //Stop
            if (IKState == CustomIKState.Stop)
            {
                Recover();
            }

            // This rotation is restored at the start of the next frame's step, so the IK pose
            // carries over instead of falling back to the animation.
            pauseRotation = Head.rotation;
            UpdateTimer();
        }



        private void LateUpdate()
        {
            if (!isInit)
            {
                if (enabled == true)
                {
                    enabled = false;
                }
            }
            UpdateState();
        }


        private void CalcRotation()
        {
            if(lookTrans != null)
            {
                lookPos = lookTrans.position;
            }

            //get the Head directionnal vector
            Vector3 start= Head.position;

            Vector3 end = lookPos - start;
            // Removes the part along up, leaving the target direction in the head's horizontal
            // plane.
            Vector3 endProject = end - Vector3.Dot(end, up) * up;
            float AngleXZ = Mathf.Abs(Vector3.Angle (forward, endProject));
            float AnglePitch = Mathf.Abs(Vector3.Angle (forward, end));

            Quaternion rotation = Quaternion.FromToRotation (forward, endProject);
            float AnglePitchRoation = Mathf.Abs(Vector3.Angle (rotation * forward, end));

            //judge if the Head direction vector is Faced
            //Prevent beyond the max turn angle
            Head.rotation = pauseRotation; //recover IK to previous state  to prevent turn too much

            // The three limit angles were measured from the animated pose, before the reset above;
            // breaking any one limit stops the look.
            if (AnglePitch > maxLookAngle || AngleXZ > maxLookAngleHorizontal || AnglePitchRoation > maxLookAnglePitch) {
                Debug.Log(IKState);
                Stop();
                return;
            }

            float Angle1 = Mathf.Abs(Vector3.Angle (forward, end));
            float Angle2 = Mathf.Abs(Vector3.Angle(forward, endProject));
            float Angle3 = Mathf.Abs(Vector3.Angle(rotation * forward, end));
            // Progress measured against the animated pose: 40 degrees off there and 10 off in the
            // restored pose gives 1 - 10/40 = 0.75.
            StatePercent = Angle1 / AnglePitch;
            StatePercent = Mathf.Clamp01(1 - StatePercent);

            //Ues Quaternion.Slerp turn head`s direction vector
            if (detalLerpValue <= Mathf.Abs(Mathf.Epsilon))
            {
                return;
            }
            // Turns forward part of the way toward the target; the Lerp below with t = 1 applies
            // that whole turn on top of the current rotation.
            Vector3 tempLookPos = Vector3.Slerp(forward, end.normalized, detalLerpValue);
            Quaternion newRotation = Quaternion.FromToRotation(forward, tempLookPos);
            Head.rotation = Quaternion.Lerp(Head.rotation, newRotation * Head.rotation, 1.0f);
            getDetalValue(Angle1);
            getDetalValueX(Angle2);
            getDetalValueY(Angle3);
        }


        /// <summary>
        /// Restore Transform.look status during the pausetime.
        /// </summary>
        private void Recover()
        {
            // Head.rotation still holds the animated pose here, so this is the direction to return
            // to.
            Vector3 tempLookPos = forward;

            Head.rotation = stopRotation;
            float AngleD = Mathf.Abs(Quaternion.Angle(preRotation, stopRotation));

            // Nothing is left to undo when the stopped pose is within 2 degrees of the animation.
            if (AngleD <= 2)
            {
                End();
                return;
            }

            Head.rotation = pauseRotation;
            float AngleD2 = Mathf.Abs(Quaternion.Angle(preRotation, pauseRotation));

            //Ues Quaternion.Slerp turn head`s direction vector
            StatePercent = AngleD2 / AngleD;
            // Share of the return done: 30 degrees at Stop and 6 still to go gives 1 - 6/30 = 0.8.
            // Below 1 degree the recovery ends.
            StatePercent = Mathf.Clamp01(1 - StatePercent);
            if (AngleD2 < 1)
            {
                End();
                return;
            }
            if (detalLerpValue <= Mathf.Abs(Mathf.Epsilon))
            {
                return;
            }
            Vector3 newLookPos = Vector3.Slerp(forward, tempLookPos.normalized, detalLerpValue);
            Quaternion newRotation = Quaternion.FromToRotation(forward, newLookPos);
            Head.rotation = Quaternion.Lerp(Head.rotation, newRotation * Head.rotation, 1.0f);
            getDetalValue(AngleD2);
        }


        private void UpdateTimer()
        {
            TimerTotal += Time.deltaTime;
        }

        #region AngleDetal
        private void getDetalValue(float AngleD)
        {
            // Each call maps v to v/(1 - v), which lowers 1/v by one, giving 1/9, 1/8 and so on up
            // to 1. With a still target each step then covers the same angle, 2 degrees in the
            // 18-degree example. At 0 or 1 the fraction is recomputed from the angle passed in.
            if (detalLerpValue <= Mathf.Epsilon || 1 - detalLerpValue <= Mathf.Epsilon)
            {
                detalLerpValue = Mathf.Clamp01(LookSpeed * Time.deltaTime / AngleD);
            }
            detalLerpValue = detalLerpValue / (1 - detalLerpValue);
            detalLerpValue = Mathf.Clamp01(detalLerpValue);
        }

        private void getDetalValueX(float AngleD)
        {
            if (detalLerpValueX <= Mathf.Epsilon || 1 - detalLerpValueX <= Mathf.Epsilon)
            {
                detalLerpValueX = Mathf.Clamp01(LookSpeed * Time.deltaTime / AngleD);
            }
            detalLerpValueX = detalLerpValueX / (1 - detalLerpValueX);
            detalLerpValueX = Mathf.Clamp01(detalLerpValueX);
        }

        private void getDetalValueY(float AngleD)
        {
            if (detalLerpValueY <= Mathf.Epsilon || 1 - detalLerpValueY <= Mathf.Epsilon)
            {
                detalLerpValueY = Mathf.Clamp01(LookSpeed * Time.deltaTime / AngleD);
            }
            detalLerpValueY = detalLerpValueY / (1 - detalLerpValueY);
            detalLerpValueY = Mathf.Clamp01(detalLerpValueY);
        }
        #endregion

        #endregion
    }
}
