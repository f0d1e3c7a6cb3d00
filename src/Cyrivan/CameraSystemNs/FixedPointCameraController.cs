/*
 * Turns a camera, without moving it, toward the focus target plus lookAtOffset, easing its
 * rotation each frame by lookAtLerp. When lockConfig is enabled, the desired rotation's Euler
 * angles are clamped per axis around centerRotation before easing. OnActiveEnter resets
 * lookAtOffset, so each activation starts aimed at the target itself.
 */
using System;
using UnityEngine;

namespace Cyrivan.CameraSystemNs
{
    public class FixedPointCameraController : BaseCameraController
    {
        #region Serialize Fields
        /// <summary>
        /// When false, the rotation is computed but never applied.
        /// </summary>
        public bool isLookAt = true;
        #endregion

        #region Unity Methods
        protected override void OnActiveEnter(object[] args)
        {
            base.OnActiveEnter(args);
            lookAtOffset = Vector3.zero;
        }

        protected override void OnCameraActiveUpdate(CameraAgent cameraAgent)
        {
            // 得到看的点
            var focusTargetPoint = mFocusTargetTransform.position + lookAtOffset;
            // 得到方向, 进行插值
            var newDir = (focusTargetPoint - cameraAgent.Position);

            // Skips the frame when camera and look point coincide, since LookRotation needs a
            // non-zero direction.
            if (Mathf.Approximately(newDir.sqrMagnitude, Vector3.zero.sqrMagnitude))
            {
                return;
            }

            // 这是Target目标
            Quaternion targetRot = Quaternion.LookRotation(newDir);

            // 如果启用了LOCK
            if (lockConfig.enableLock)
            {
                // 得到各个轴的安全的角度起始值(实际的角度起始值)
                float minX = CameraUtility.SafeAngle(lockConfig.centerRotation.x - lockConfig.xRotationRange);
                // Each axis allows centerRotation plus or minus its range; for example, centre x
                // 20 with range 30 spans -10 to 50 before SafeAngle.
                float maxX = CameraUtility.SafeAngle(lockConfig.centerRotation.x + lockConfig.xRotationRange);

                float minY = CameraUtility.SafeAngle(lockConfig.centerRotation.y - lockConfig.yRotationRange);
                float maxY = CameraUtility.SafeAngle(lockConfig.centerRotation.y + lockConfig.yRotationRange);

                float minZ = CameraUtility.SafeAngle(lockConfig.centerRotation.z - lockConfig.zRotationRange);
                float maxZ = CameraUtility.SafeAngle(lockConfig.centerRotation.z + lockConfig.zRotationRange);

                // 对欧拉角度的结果进行修正，进行Lock限制
                Vector3 euler = targetRot.eulerAngles;
                euler.x = CameraUtility.AngleClamp(minX, maxX, euler.x);
                euler.y = CameraUtility.AngleClamp(minY, maxY, euler.y);
                euler.z = CameraUtility.AngleClamp(minZ, maxZ, euler.z);

                // 进行Lock限制
                targetRot.eulerAngles = euler;
            }

            // With lookAtLerp 0.2, each frame covers 20% of the remaining rotation, so the turn
            // slows as it nears the target.
            if (isLookAt)
            {
                // 对旋转变换进行插值，朝向一个方向
                cameraAgent.Rotation = Quaternion.Lerp(cameraAgent.Rotation, targetRot, lookAtLerp);
            }
        }

        #endregion

        #region Protected Methods
        protected override object GetHandler()
        {
            return this;
        }
        #endregion

        #region Public Properties
        public override string Name
        {
            get
            {
                return "FixedPointCamera";
            }
        }

        // 目标点的偏移量，根据该量实现前后左右变动摄像头
        public Vector3 lookAtOffset;

        // 锁限制相关
        public RotateLockConfig lockConfig;

        // 旋转插值相关
        public float lookAtLerp = 0.2f;
        #endregion

        #region FactoryConfig Class
        [Serializable]
        public class RotateLockConfig
        {
            public bool enableLock;

            // 中心值
            public Vector3 centerRotation;

            // 振幅
            [Range(0.0f, 360.0f)]
            public float xRotationRange;

            /// <summary>
            /// Like xRotationRange, this is a half-width applied on both sides of the matching
            /// centerRotation component.
            /// </summary>
            [Range(0.0f, 360.0f)]
            public float yRotationRange;

            [Range(0.0f, 360.0f)]
            public float zRotationRange;
        }
        #endregion
    }
}
