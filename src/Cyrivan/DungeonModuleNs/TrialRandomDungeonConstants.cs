namespace Cyrivan.DungeonModuleNs
{
    public static class TrialRandomDungeonConstants
    {
        /// <summary>
        /// Save version of TrialRandomDungeonManager.
        /// </summary>
        public const int curVersion = 201801010;
    }
}
