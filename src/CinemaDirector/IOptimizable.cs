/*
 * Internal contract with a settable CanOptimize flag and a parameterless Optimize call.
 */
namespace CinemaDirector
{
    internal interface IOptimizable
    {
        bool CanOptimize { get; set; }
        void Optimize();
    }
}
