/*
 * Internal contract for objects that precompute their data through a single parameterless Bake
 * call.
 */
namespace CinemaDirector.Helpers
{
    internal interface IBakeable
    {
        void Bake();
    }
}
