namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// Plays the game's full-screen movies; while one plays the main menu does not open and
    /// skipping is refused.
    /// </summary>
    public class MoviePlayer
    {
        private static MoviePlayer instance;

        public static MoviePlayer GetInstance
        {
            get
            {
                if (instance == null)
                {
                    instance = new MoviePlayer();
                }
                return instance;
            }
        }

        public bool playing;
    }
}
