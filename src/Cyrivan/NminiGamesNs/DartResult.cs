namespace Cyrivan.NminiGamesNs
{
    /// <summary>
    /// The darts rule's result of the round in play (IdartRule.CurResult).
    /// </summary>
    public class DartResult
    {
    }
}
