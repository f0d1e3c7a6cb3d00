namespace MiraFen
{
    /// <summary>
    /// The script engine's log, written to the engine's log with a "[script]" mark.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            UnityEngine.Debug.Log("[script] " + message);
        }

        public static void LogWarning(object message)
        {
            UnityEngine.Debug.LogWarning("[script] " + message);
        }

        public static void LogError(object message)
        {
            UnityEngine.Debug.LogError("[script] " + message);
        }
    }
}
