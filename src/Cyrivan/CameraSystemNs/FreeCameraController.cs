using Cyrivan.InputSolutionNs;
using Cyrivan.ModuleNs;
using UnityEngine;

namespace Cyrivan.CameraSystemNs
{
    /// <summary>
    /// Flies the view on its own (the console's StartFreeMove): the move keys move it along the
    /// view's right and forward, kept level, Q and E up and down at half speed, as MoveTest moves
    /// its object.
    /// </summary>
    public class FreeCameraController : BaseCameraController
    {
        public float moveSpeed = 12;

        public override string Name
        {
            get
            {
                return "FreeCamera";
            }
        }

        protected override void OnCameraActiveUpdate(CameraAgent cameraAgent)
        {
            FixedActionSet input = Module<PlayerActionModule>.Self.FixedActionSet;
            Vector3 motor = cameraAgent.Right * input.leftStick.X + cameraAgent.Forward * input.leftStick.Y;
            motor.y = 0;
            cameraAgent.Position += motor.normalized * moveSpeed * Time.deltaTime;

            if (Input.GetKey(KeyCode.Q))
            {
                cameraAgent.Position += Vector3.up * moveSpeed * 0.5f * Time.deltaTime;
            }
            if (Input.GetKey(KeyCode.E))
            {
                cameraAgent.Position -= Vector3.up * moveSpeed * 0.5f * Time.deltaTime;
            }
        }
    }
}
