using System;
using System.Threading;
using UnityEngine;

namespace Renlato.LogHelpers
{
    /// <summary>
    /// The game's log: every message the game writes through the engine's Debug goes, with its time
    /// and level, to the day's log file (LogFileWriter), which a bug report compresses and uploads.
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

        /// <summary>
        /// Starts writing the engine's log messages to the log file; a second call changes nothing.
        /// </summary>
        public static void Init()
        {
            Application.logMessageReceivedThreaded -= Application_LogMessageReceivedHandler;
            Application.logMessageReceivedThreaded += Application_LogMessageReceivedHandler;
        }

        private static void Application_LogMessageReceivedHandler(string condition, string stackTrace, LogType type)
        {
            string line = FormattableString.Invariant($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{ToLevel(type)}] {condition}");

            // Written off the main loop, so the writes go on while no frame runs (paused, reloading).
            SynchronizationContext context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            try
            {
                LogFileWriter.WriteLog(line);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(context);
            }
        }

        private static LogLevel ToLevel(LogType type)
        {
            switch (type)
            {
                case LogType.Log:
                    return LogLevel.Info;
                case LogType.Warning:
                    return LogLevel.Warn;
                case LogType.Exception:
                    return LogLevel.Fatal;
                default:
                    return LogLevel.Error;
            }
        }
    }
}
