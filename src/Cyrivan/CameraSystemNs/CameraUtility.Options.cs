using Cyrivan.OptionNs;

namespace Cyrivan.CameraSystemNs
{
    /// <summary>
    /// The camera settings the player chooses in the options.
    /// </summary>
    public static partial class CameraUtility
    {
        /// <summary>
        /// Whether the player turned camera inertia on in the options.
        /// </summary>
        public static bool GetCamerainertance()
        {
            return OptionsMgr.Instance.CamInertance;
        }
    }
}
