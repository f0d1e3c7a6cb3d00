/*
 * Guide-tip save version and the long-press cut/dig tip's content id.
 */
namespace Cyrivan.Missions
{
    public class GuideTipsConstants
    {
        public const int Version000 = 17060900;
        public const int CurVersion = Version000;
        public const int LongPressCutDig_ContentId = 13;
    }
}
