/*
 * Holds one integer; the adaptor attaches one with data 1 to its exit fade.
 */
namespace Cyrivan.NminiGamesNs
{
	public class CatchCowUserData
	{
		public int data;
	}
}
