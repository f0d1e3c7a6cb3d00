/*
 * Achievement identifiers. Max is two, the number of real ids.
 */
namespace Cyrivan.AchievementNs
{
    public enum AchievementId
    {
        Test,
        Test1,

        Max
    }
}
