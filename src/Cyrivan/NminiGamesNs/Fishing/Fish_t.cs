namespace Cyrivan.NminiGamesNs.Fishing
{
    /// <summary>
    /// A fish on the line (IFishingMan.ShowFish).
    /// </summary>
    public class Fish_t
    {
    }
}
