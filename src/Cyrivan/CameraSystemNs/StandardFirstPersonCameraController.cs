/*
 * First-person camera placed at the focus target plus offset, facing along a cached base heading
 * turned by pitch and then by head yaw about the axis opposite gravity. Input deltas are zeroed
 * while CameraManager reports a blend. Otherwise they are scaled by per-axis acceleration and
 * smoothDeltaTime, accumulated, clamped to headClamp and pitchClamp, and eased into the current
 * angles. OnActiveEnter zeroes every angle and caches the base heading from the main camera.
 */
using UnityEngine;
using System.Collections;

namespace Cyrivan.CameraSystemNs
{
    public class StandardFirstPersonCameraController : BaseMouseInputCameraController
    {
        #region Serialize Fields
        /// <summary>
        /// Multiplied by smoothDeltaTime and the doubled input delta to give the yaw change per
        /// frame.
        /// </summary>
        public float mouseDeltaXAcce = 50.0f;
        public float mouseDeltaYAcce = 15.0f;

        /// <summary>
        /// Lerp fraction per frame toward the target angles; 1 makes the current angle follow at
        /// once.
        /// </summary>
        public float headSensitivityTween = 1.0f;
        public float pitchSensitivityTween = 1.0f;

        /// <summary>
        /// x is the lower and y the upper limit passed to CameraUtility.AngleClamp.
        /// </summary>
        public Vector2 headClamp;
        public Vector2 pitchClamp;

        public Vector3 offset;
        #endregion
        public override string Name
        {
            get
            {
                return "StandardFirstPersonCamera";
            }
        }

        /// <summary>
        /// Each frame moves the camera by the direction blended from camera-to-target toward
        /// the target's backward axis. It stops when the blended length is within 0.2 of unit
        /// length, then zeroes all angles.
        /// </summary>
        protected override IEnumerator ExecuteMouseInputCameraRedirection()
        {
            while (true)
            {
                Vector3 dir = (mFocusTargetTransform.position - mCameraRedirectionAgent.Position).normalized;
                Vector3 expectDir = -mFocusTargetTransform.forward;

                // 行插值过渡
                dir = Vector3.Lerp(dir, expectDir, Time.smoothDeltaTime * 2.0f);
                mCameraRedirectionAgent.Position += dir;

                // expectDir is unit length, so this requires the blended vector to be longer than
                // 0.8; opposite directions blended at 0.5 give length 0 and keep the loop going.
                if (Mathf.Abs(expectDir.magnitude - dir.magnitude) < 0.2f)
                {
                    break;
                }
                yield return null;
            }

            // After the move, target and current angles are both zeroed, so the view returns to
            // the cached base heading.
            mCurrentHeadAngle = 0.0f;
            mCurrentPitchAngle = 0.0f;

            mHeadAngle = 0.0f;
            mPitchAngle = 0.0f;
            yield return null;
        }

        protected override object GetHandler()
        {
            return this;
        }

        protected override void OnActiveEnter(object[] args)
        {
            base.OnActiveEnter(args);
            mCurrentHeadAngle = 0.0f;
            mCurrentPitchAngle = 0.0f;
            mHeadAngle = 0.0f;
            mPitchAngle = 0.0f;
            // Facing is later set to -resultDir, so caching the backward vector makes the first
            // frame keep the main camera's forward direction.
            mCacheDir = -Camera.main.transform.forward;
        }

        protected override void OnCameraActiveUpdate(CameraAgent cameraAgent)
        {
            base.OnCameraActiveUpdate(cameraAgent);
            ExecuteMouseInputCameraRedirection();

            // 如果正在过渡状态，则输入失效
            float h = CameraManager.Instance.IsBlending ? 0.0f : mInputSource.DeltaH * 2.0f; // 进行修改
            float v = CameraManager.Instance.IsBlending ? 0.0f : -mInputSource.DeltaV * 2.0f; // 进行修改

            // 目标Target点 -----start
            Transform focusTarget = mFocusTargetTransform;
            Vector3 focusPoint = focusTarget.position + offset;
            // 目标Target点 -----end

            // 获取初始的正方向 -------start
            Vector3 oldDirection;
            // Reached only when activation left it unset; oldPoint minus focusPoint equals
            // oldDirection, so this caches the target's backward vector.
            if (mCacheDir == null)
            {
                oldDirection = -focusTarget.forward;

                Vector3 oldPoint = focusPoint + oldDirection;
                mCacheDir = (oldPoint - focusPoint).normalized;
            }
            // 获取初始的正方向 -------end

            // 输入鼠标的值 ---start
            float mouseInputH = mouseDeltaXAcce * Time.smoothDeltaTime;
            float mouseInputV = mouseDeltaYAcce * Time.smoothDeltaTime;
            // 输入鼠标的值 ---end

            // 相机头部和上下俯仰的角度计算
            mHeadAngle = mHeadAngle + h * mouseInputH;
            mPitchAngle = mPitchAngle + v * mouseInputV;
            // 头部转动约束
            mHeadAngle = CameraUtility.AngleClamp(headClamp.x, headClamp.y, mHeadAngle);
            // 俯仰约束
            mPitchAngle = CameraUtility.AngleClamp(pitchClamp.x, pitchClamp.y, mPitchAngle);

            // LerpAngle takes the shorter way round, so going from 350 to 10 passes through 0.
            mCurrentHeadAngle = Mathf.LerpAngle(mCurrentHeadAngle, mHeadAngle, headSensitivityTween);
            mCurrentPitchAngle = Mathf.LerpAngle(mCurrentPitchAngle, mPitchAngle, pitchSensitivityTween);

            #region 计算最终朝向
            // 初始正方向归一化
            Vector3 originDireciton = mCacheDir.Value.normalized;
            // 以上方向的法线 
            Vector3 upDirection = -Physics.gravity.normalized;
            // 右方向
            Vector3 rightDirection = Vector3.Cross(originDireciton, upDirection);

            // 左右转动旋转值
            Quaternion headAngleRotation = Quaternion.AngleAxis(mCurrentHeadAngle, upDirection);
            // 上下俯仰旋转值
            Quaternion pitchAngleRotation = Quaternion.AngleAxis(mCurrentPitchAngle, rightDirection);

            // 对正向坐标进行变换得出最终朝向
            Vector3 resultDir = headAngleRotation * pitchAngleRotation * mCacheDir.Value;
            #endregion

            // Position is the offset focus point each frame; only the orientation comes from
            // input.
            Vector3 resultPosition = focusPoint;

            cameraAgent.Position = resultPosition;
            // At zero angles resultDir equals mCacheDir, so the camera faces the cached heading
            // reversed.
            cameraAgent.Forward = -resultDir;
        }

        #region Private Fields
        public bool isDebug;
        private float mCurrentHeadAngle;
        private float mCurrentPitchAngle;
        private float mHeadAngle;
        private float mPitchAngle;

        /// <summary>
        /// Nullable so the first update can fill it from the target when activation has not.
        /// </summary>
        private Vector3? mCacheDir;
        #endregion
    }
}
