/*
 * Holds no state or behaviour; its constructor does nothing.
 */
namespace Cyrivan.NminiGamesNs
{
    public class CatchCowInput
    {
        public CatchCowInput()
        {
        }
    }
}
