/*
 * Whether a ranked workshop belongs to the player or to a competitor.
 */
namespace Cyrivan.GuildRanking
{
    public enum WorkshopType
    {
        Player,
        Competitor,
    }
}
