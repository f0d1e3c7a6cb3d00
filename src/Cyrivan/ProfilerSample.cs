using System.Diagnostics;

namespace Cyrivan
{
    /// <summary>
    /// Marks named parts of a frame for the profiler. Only a build with the profiler
    /// (ENABLE_PROFILER) keeps the calls; elsewhere, as here, they are compiled away.
    /// </summary>
    public static class ProfilerSample
    {
        [Conditional("ENABLE_PROFILER")]
        public static void BeginSample(string name)
        {
        }

        [Conditional("ENABLE_PROFILER")]
        public static void EndSample()
        {
        }
    }
}
