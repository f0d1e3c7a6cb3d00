/*
 * Log entry that pairs the message text with a level of Info, Warning or Error.
 */
namespace InControl
{
    public struct LogMessage
    {
        public string text;
        public LogMessageType type;
    }

    public enum LogMessageType
    {
        Info,
        Warning,
        Error
    }
}
