namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The debug menu's switches.
    /// </summary>
    public static class AAFQMenu
    {
        /// <summary>
        /// Set by the HUD as it wakes: UI raycasts may be shown for debugging.
        /// </summary>
        public static bool debugRaycast;
    }
}
