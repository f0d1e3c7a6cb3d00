// Stand-in for Unity's display settings (Screen, Resolution, QualitySettings, Cursor): plain
// values that keep what is set on them. The screen is a fixed 1920x1080 window offering that one
// resolution; SetResolution changes the kept size.
namespace UnityEngine
{
    /// <summary>
    /// Display settings kept as plain static values; resolutions always lists one 1920x1080 mode at
    /// 60, unlike Unity, which lists the display's modes.
    /// </summary>
    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; }

        public static Resolution[] resolutions
        {
            get { return new[] { new Resolution { width = 1920, height = 1080, refreshRate = 60 } }; }
        }

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate = 0)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public enum ShadowResolution
    {
        Low, Medium, High, VeryHigh
    }

    public static class QualitySettings
    {
        static int level = 3;

        public static float shadowDistance = 150f;
        public static ShadowResolution shadowResolution = ShadowResolution.Medium;
        public static int antiAliasing;
        public static int masterTextureLimit;
        public static int vSyncCount = 1;

        public static int GetQualityLevel()
        {
            return level;
        }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
        {
            // Unlike Unity, changing the level leaves the other quality fields as they were.
            level = index;
        }
    }

    public enum CursorLockMode
    {
        None, Locked, Confined
    }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }
}
