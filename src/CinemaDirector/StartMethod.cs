/*
 * Cutscene start options; OnStart is zero, so it is the value of any field left unset.
 */
namespace CinemaDirector
{
    public enum StartMethod
    {
        OnStart,
        OnTrigger,
        None
    }
}
