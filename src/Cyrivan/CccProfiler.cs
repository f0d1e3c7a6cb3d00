using System.Diagnostics;

namespace Cyrivan
{
    /// <summary>
    /// Marks a named stretch of work (creating the villagers, loading the trees) for the profiler,
    /// as ProfilerSample does: only a build with the profiler (ENABLE_PROFILER) keeps the calls.
    /// </summary>
    public static class CccProfiler
    {
        [Conditional("ENABLE_PROFILER")]
        public static void Begin(string name)
        {
        }

        [Conditional("ENABLE_PROFILER")]
        public static void End()
        {
        }
    }
}
