namespace Cyrivan.BugReporterNs
{
    /// <summary>
    /// The game's version as reports name it: the version of the game's assembly.
    /// </summary>
    public static class Version
    {
        public static string GetDetailString()
        {
            return typeof(Version).Assembly.GetName().Version.ToString();
        }
    }
}
