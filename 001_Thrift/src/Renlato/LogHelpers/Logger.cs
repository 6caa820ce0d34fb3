namespace Renlato.LogHelpers
{
    /// <summary>
    /// The game's log levels, from the least to the most severe.
    /// </summary>
    public static class Logger
    {
        public enum LogLevel
        {
            Debug,
            Info,
            Warn,
            Error,
            Fatal
        }
    }
}
