using UnityEngine;

namespace Cyrivan.CameraSystemNs
{
    /// <summary>
    /// Eases the camera from where it was when the blend started toward what the current
    /// controller computes, a share of the gap (lerpMultiple per second) each frame, until the
    /// gap is closed.
    /// </summary>
    public class GenericBlender : ICameraBlender
    {
        private const float PositionEpsilon = 0.01f;
        private const float AngleEpsilon = 0.1f;

        private readonly float mLerpMultiple;
        private CameraAgent mBlendAgent;
        private bool mIsBlending;

        public GenericBlender(float lerpMultiple)
        {
            mLerpMultiple = lerpMultiple;
        }

        public bool IsBlending
        {
            get { return mIsBlending; }
        }

        public void StartBlend()
        {
            mBlendAgent = new CameraAgent();
            Camera camera = CameraManager.Instance.SourceCamera;
            if (camera != null)
            {
                CameraAgent.TransferToAgent(camera, mBlendAgent);
            }
            mIsBlending = true;
        }

        public void TeminateBlend()
        {
            mIsBlending = false;
        }

        public void BlendUpdate(CameraAgent cameraAgent, ICameraController lastController, ICameraController currentController)
        {
            if (!mIsBlending)
            {
                return;
            }

            CameraAgent.Lerp(mBlendAgent, cameraAgent, Mathf.Clamp01(mLerpMultiple * Time.deltaTime));
            if (Vector3.Distance(mBlendAgent.Position, cameraAgent.Position) < PositionEpsilon
                && Quaternion.Angle(mBlendAgent.Rotation, cameraAgent.Rotation) < AngleEpsilon)
            {
                mIsBlending = false;
                return;
            }

            cameraAgent.Position = mBlendAgent.Position;
            cameraAgent.Rotation = mBlendAgent.Rotation;
            cameraAgent.FieldOfView = mBlendAgent.FieldOfView;
        }
    }

    /// <summary>
    /// Hands a blender of the sender's choice to a controller change.
    /// </summary>
    public class CustomBlenderArg
    {
        public ICameraBlender Blender { get; set; }
    }
}
