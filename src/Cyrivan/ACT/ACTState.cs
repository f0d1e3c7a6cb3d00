/*
 * Action phases listed from None to Finish, with EndImme placed between End and Finish.
 */
namespace Cyrivan.ACT
{
    public enum ACTState
    {
        None,
        Start,
        Running,
        End,
        EndImme,
        Finish,
    }
}
