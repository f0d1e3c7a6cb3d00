namespace Cyrivan.CameraSystemNs
{
    /// <summary>
    /// The over-the-shoulder camera (the treasure revealer's aim mode, AcrossShoulderCameraBox):
    /// the third-person camera under its own name, set closer and beside the shoulder by its own
    /// distance and afterOffset.
    /// </summary>
    public class AcrossShoulderCameraController : StandardThirdPersonCameraController
    {
        public override string Name
        {
            get
            {
                return "AcrossShoulderCamera";
            }
        }
    }
}
