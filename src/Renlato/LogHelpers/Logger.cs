using System;
using System.Text;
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

        private static readonly StringBuilder _pending = new StringBuilder();
        private static Timer _timer;

        /// <summary>
        /// Starts writing the engine's log messages to the log file; a second call changes nothing.
        /// LogFileWriter spaces its writes 100 ms apart, so the lines of each second go to it in one
        /// write, from a timer that runs whether or not frames do.
        /// </summary>
        public static void Init()
        {
            Application.logMessageReceivedThreaded -= Application_LogMessageReceivedHandler;
            Application.logMessageReceivedThreaded += Application_LogMessageReceivedHandler;
            if (_timer == null)
            {
                _timer = new Timer(state => Flush(), null, 1000, 1000);
            }
        }

        private static void Application_LogMessageReceivedHandler(string condition, string stackTrace, LogType type)
        {
            lock (_pending)
            {
                _pending.AppendLine(FormattableString.Invariant($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{ToLevel(type)}] {condition}"));
            }
        }

        private static void Flush()
        {
            string lines;
            lock (_pending)
            {
                lines = _pending.ToString().TrimEnd();
                _pending.Clear();
            }
            if (lines.Length > 0)
            {
                LogFileWriter.WriteLog(lines);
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
