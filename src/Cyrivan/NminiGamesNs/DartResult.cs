namespace Cyrivan.NminiGamesNs
{
    /// <summary>
    /// The result of the current darts round (IdartRule.CurResult).
    /// </summary>
    public class DartResult
    {
    }
}
