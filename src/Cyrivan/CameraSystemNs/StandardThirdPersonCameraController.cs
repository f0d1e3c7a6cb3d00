/*
 * Orbits the camera around a focus transform using mouse input. Each active update turns clamped
 * mouse deltas into accumulated heading and pitch angles and can smooth them. It then places the
 * camera at a distance from the focus, along a cached base direction rotated by those angles. The
 * base direction comes from a CameraSpecifiedDirectionArg; when there is none, the next update
 * takes it from the camera's current position and flattens it if its pitch is out of range. A
 * redirection coroutine swings the camera behind the target and then clears the angles and the
 * cached direction, so the orbit restarts from there. Pushing onto the stack, or a running
 * redirection, freezes the update.
 */
using UnityEngine;

namespace Cyrivan.CameraSystemNs
{
    public class StandardThirdPersonCameraController : BaseMouseInputCameraController
    {
        /// <summary>
        /// Only the two K values are read in this file; each is the factor passed to
        /// CameraUtility.CameraAngleSmoothing.
        /// </summary>
        [System.Serializable]
        public class SensitivitySetting
        {
            [Header("[横向轴]质量(辅助参数)"), Range(0, 5)]
            public float headSensitivityM;
            [Header("[横向轴]阻尼器(辅助参数)"), Range(0, 1)]
            public float headSensitivityB = 0.1f;
            [Header("[横向轴]弹簧刚度系数(主要参数)"), Range(0, 60)]
            public float headSensitivityK = 0.5f;
            [Header("[纵向轴]质量(辅助参数)"), Range(0, 5)]
            public float pitchSensitivityM;
            [Header("[纵向轴]阻尼器(辅助参数)"), Range(0, 1)]
            public float pitchSensitivityB = 1f;
            [Header("[纵向轴]弹簧刚度系数(主要参数)"), Range(0, 60)]
            public float pitchSensitivityK = 1f;
        }

        public SensitivitySetting sensitivitySetting;

        public bool soloDistance;


        public bool isDebug;

        private float mDebug_Distance;

        /// <summary>
        /// The smoothed angles that are actually applied. mHeadAngle and mPitchAngle are the
        /// targets they follow.
        /// </summary>
        protected float mCurrentHeadAngle;
        protected float mCurrentPitchAngle;

        protected float mHeadAngle;
        protected float mPitchAngle;

        protected bool mIsFreeze;
        protected bool mIsRedirectionFreeze;

        /// <summary>
        /// Base direction from the focus to the camera, which the angles rotate. Null means the
        /// next update rebuilds it from the camera's current position.
        /// </summary>
        protected Vector3? mCacheDir;


        #region [set when active]
        /// <summary>
        /// Per-frame bound on the doubled mouse delta. For example, DeltaH 15 becomes 30 and is
        /// clamped to 20 with the default scrollDeltaLimit.
        /// </summary>
        protected float mScrollDeltaXLimit;
        #endregion

        protected float mScrollDeltaYLimit;

        protected float mDeltaXSpeed;
        protected float mDeltaYSpeed;

        #region [edit via Inspector]
        public float mouseDeltaXMinAcce = 10;
        [UnityEngine.Serialization.FormerlySerializedAs("mouseDeltaXAcce")]
        public float mouseDeltaXMaxAcce = 50;

        public float mouseDeltaYMinAcce = 10;
        [UnityEngine.Serialization.FormerlySerializedAs("mouseDeltaYAcce")]
        public float mouseDeltaYMaxAcce = 15;

        public float distance = 8;
        public float fieldOfView = 45;

        public Vector2 headClamp = new Vector2(-360, 360);
        public Vector2 pitchClamp = new Vector2(-30, 30);

        public float scrollDeltaLimit = 20;

        [Tooltip("正常偏移值,作用于角色身高偏移")]
        public Vector3 offset = new Vector3(0, 1.5f, 0);

        [Tooltip("后偏移,做越肩相机或类似相机用")]
        public Vector3 afterOffset = new Vector3(0, 0, 0);

        #endregion

        public override string Name
        {
            get { return "StandardThirdPersonCamera"; }
        }

        protected override object GetHandler()
        {
            return this;
        }

        protected override void Init()
        {
            base.Init();

            mIsFreeze = false;
            mIsRedirectionFreeze = false;

            var cmp =this.mDebug_Distance.GetHashCode();
        }

        protected override void OnActiveEnter(object[] args)
        {
            base.OnActiveEnter(args);

            var arg = CameraUtility.FilterArgument<CameraSpecifiedDirectionArg>(args);

            mCurrentHeadAngle = 0;
            mCurrentPitchAngle = 0;

            mHeadAngle = 0;
            mPitchAngle = 0;

            mScrollDeltaXLimit = scrollDeltaLimit;
            mScrollDeltaYLimit = scrollDeltaLimit;

            mDeltaXSpeed = mouseDeltaXMaxAcce;
            mDeltaYSpeed = mouseDeltaYMaxAcce;

            // The cast gives both branches of the conditional the type Vector3?.
            mCacheDir = arg == null ? (Vector3?)null : arg.Direction;

            // A specified direction whose own pitch is out of range is dropped, so the update
            // rebuilds one from the camera's position instead.
            if(mCacheDir.HasValue && IsPitchLimited(mCacheDir.Value,0f,pitchClamp.x,pitchClamp.y))
            {
                mCacheDir = null;
            }
        }

        protected override void OnCameraActiveUpdate(CameraAgent cameraAgent)
        {
            base.OnCameraActiveUpdate(cameraAgent);

            // The base update above still runs, so the null-focus warning can log even while
            // frozen.
            if (mIsFreeze)
            {
                return;
            }

            // A zero delta, such as when time is scaled to zero, leaves the camera untouched.
            if (Time.deltaTime <= 0)
            {
                return;
            }

            // This must come before the freeze check. The first redirection step is what sets
            // mIsRedirectionFreeze, so that same frame already returns here.
            CameraRedirectionUpdate(cameraAgent);

            if (mIsRedirectionFreeze)
            {
                return;
            }

            // 鼠标横移增量
            var mouseDeltaX = CameraManager.Instance.IsBlending ? 0 : mInputSource.DeltaH * 2;

            // 鼠标纵移增量
            var mouseDeltaY = CameraManager.Instance.IsBlending ? 0 : -mInputSource.DeltaV * 2;

            #region 滚轮调整速度限制
            mouseDeltaX = Mathf.Clamp(mouseDeltaX, -mScrollDeltaXLimit, mScrollDeltaXLimit);
            mouseDeltaY = Mathf.Clamp(mouseDeltaY, -mScrollDeltaYLimit, mScrollDeltaYLimit);
            #endregion

            var focusPos = mFocusTargetTransform.position + offset;

            var finalDistance = GetFinalDistance(cameraAgent);

            mDebug_Distance = finalDistance;



            // Runs on the first update after activation, after a pause is resumed, and after a
            // redirection finishes.
            if (!mCacheDir.HasValue)
            {
                var _dir = cameraAgent.Position - focusPos;

                var _pos = _dir.normalized * finalDistance;

                mCacheDir = _pos.normalized;

                // 有旧坐标肯定不处理,若没有则表示第一次出现
                // 在切换的瞬间需要判断当前方向,若该方向被限制则手动设置相机点,直接拉到 Y 轴 0 度
                if (IsPitchLimited(mCacheDir.Value, 0f, pitchClamp.x, pitchClamp.y))
                {
                    if (isDebug)
                    {
                        Debug.DrawRay(mFocusTargetTransform.position, mCacheDir.Value, Color.red, 1f);
                    }

                    // Projecting onto the plane normal to gravity removes the vertical part, which
                    // gives a pitch of zero.
                    mCacheDir = Vector3.ProjectOnPlane(mCacheDir.Value, Physics.gravity.normalized).normalized;

                    if(isDebug)
                    {
                        Debug.DrawRay(mFocusTargetTransform.position, mCacheDir.Value, Color.green, 1f);
                    }
                }

            }

            #region 准备
            var pitchMax = pitchClamp.y;
            var pitchMin = pitchClamp.x;

            // 鼠标纵移速度
            var deltaYSpeed = mDeltaYSpeed * Time.deltaTime;

            // 鼠标横移速度
            var deltaXSpeed = mDeltaXSpeed * Time.deltaTime;
            #endregion

            #region 计算
            // Example: DeltaH 3 doubles to 6. With speed 50 and deltaTime 0.02, the heading grows
            // by 6 * 1 = 6 degrees.
            mHeadAngle = mHeadAngle + mouseDeltaX * deltaXSpeed;
            mHeadAngle = CameraUtility.SafeAngle2(mHeadAngle);

            var pitch = mPitchAngle + mouseDeltaY * deltaYSpeed;

            // A step that would reach a bound is discarded whole for this frame rather than
            // clamped, so pitch stops short of the limit.
            if (!IsPitchLimited(mCacheDir.Value, pitch, pitchMin, pitchMax))
            {
                mPitchAngle = pitch;
            }


            // With inertia off, the targets apply immediately.
            if (CameraUtility.GetCamerainertance())
            {
                mCurrentHeadAngle = CameraUtility.CameraAngleSmoothing(mCurrentHeadAngle, mHeadAngle, sensitivitySetting.headSensitivityK);
                mCurrentPitchAngle = CameraUtility.CameraAngleSmoothing(mCurrentPitchAngle, mPitchAngle, sensitivitySetting.pitchSensitivityK);
            }
            else
            {
                mCurrentHeadAngle = mHeadAngle;
                mCurrentPitchAngle = mPitchAngle;
            }


            // PitchLimit clamps the cached direction's pitch plus the smoothed pitch into range;
            // the heading is then applied as a rotation about the up axis.
            var forward = PitchLimit(mCacheDir.Value, mCurrentPitchAngle, pitchClamp.x, pitchClamp.y);

            var up = -Physics.gravity.normalized;

            var r = Quaternion.AngleAxis(mCurrentHeadAngle, up);

            var localPosition = r * forward;

            var globalPosition = focusPos + localPosition * finalDistance;


            // Position and Forward are written before the afterOffset shift below. That shift is
            // measured along the agent's own axes, so it depends on the new Forward.
            cameraAgent.Position = globalPosition;
            cameraAgent.FieldOfView = fieldOfView;

            // A zero vector has no direction to look along, so the previous Forward is kept.
            if (localPosition != Vector3.zero)
            {
                cameraAgent.Forward = -localPosition;
            }

            // 偏移计算
            cameraAgent.Position += cameraAgent.Right * afterOffset.x + cameraAgent.Forward * afterOffset.z + cameraAgent.Up * afterOffset.y;
            #endregion
        }

        /// <summary>
        /// After the reset, the next update takes its base direction from wherever the camera
        /// currently is.
        /// </summary>
        protected override void OnPause(bool isPause)
        {
            // 恢复时,将之前的记录设为空,防止相机跳动
            if (!isPause)
            {
                mCurrentHeadAngle = 0;
                mCurrentPitchAngle = 0;
                
                mHeadAngle = 0;
                mPitchAngle = 0;

                mCacheDir = null;
            }
        }

        protected override void OnPushToStack(object[] args)
        {
            mIsFreeze = true;
        }

        protected override void OnPopFromStack(object[] args)
        {
            mIsFreeze = false;
        }

        /// <summary>
        /// Each step lerps the camera's direction toward the direction behind the target by
        /// smoothDeltaTime * 10; for example, 0.016 gives 0.16. The loop ends once the two
        /// directions are within 1 degree of each other.
        /// </summary>
        protected override System.Collections.IEnumerator ExecuteMouseInputCameraRedirection()
        {
            mIsRedirectionFreeze = true;

            while (true)
            {
                var focusPosition = mFocusTargetTransform.position + offset;

                var dir = (mCameraRedirectionAgent.Position - focusPosition).normalized;

                var expectDir = -mFocusTargetTransform.forward;

                // The behind direction is pitch-clamped first, so the camera is not swung to an
                // angle the orbit would reject.
                expectDir = PitchLimit(expectDir, 0f, pitchClamp.x, pitchClamp.y);

                dir = Vector3.Lerp(dir, expectDir, Time.smoothDeltaTime * 10f);

                var finalDistance = GetFinalDistance(mCameraRedirectionAgent);

                // Only the position is written here; the agent's Forward is left as it was.
                mCameraRedirectionAgent.Position = focusPosition + dir * finalDistance + afterOffset;

                if(Vector3.Angle(expectDir,dir) < 1f)
                {
                    break;
                }

                yield return null;
            }

            // The finishing step clears the freeze inside the same MoveNext. That frame's update
            // therefore continues and rebuilds mCacheDir from the redirected position. The
            // trailing yield makes the next MoveNext return false, which clears the enumerator.
            mIsRedirectionFreeze = false;

            mCurrentHeadAngle = 0;
            mCurrentPitchAngle = 0;

            mHeadAngle = 0;
            mPitchAngle = 0;

            mCacheDir = null;

            yield return null;
        }

        /// <summary>
        /// A Sync_Distance attribute on the agent overrides distance unless soloDistance is set.
        /// </summary>
        private float GetFinalDistance(CameraAgent cameraAgent)
        {
            if (CameraUtility.IsContainCustomAttribute(cameraAgent, "Sync_Distance") && !soloDistance)
            {
                return CameraUtility.GetCustomAttributeFloatValue(cameraAgent, "Sync_Distance");
            }

            return distance;
        }
    }
}
