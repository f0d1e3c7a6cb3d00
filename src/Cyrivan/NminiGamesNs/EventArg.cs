namespace Cyrivan.NminiGamesNs
{
    /// <summary>
    /// What a mini-game event carries (MiniGameEventMgr): the sender's values.
    /// </summary>
    public class EventArg
    {
        public object[] mSender;

        public EventArg(params object[] sender)
        {
            mSender = sender;
        }
    }
}
