namespace Cyrivan.NminiGamesNs.Fishing
{
    /// <summary>
    /// A fish on the line, as the fishing man shows it (IFishingMan.ShowFish).
    /// </summary>
    public class Fish_t
    {
    }
}
