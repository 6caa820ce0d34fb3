using System;
using System.IO;
using UnityEngine;

namespace Renlato.LogHelpers
{
    /// <summary>
    /// Where the game's log files are written: one file a day in a folder of the app's data.
    /// </summary>
    public static class LoggerConfig
    {
        public static string LogFilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "Logs"); }
        }

        public static string CurrentLogFileName
        {
            get { return "log-" + DateTime.Now.ToString("yyyy-MM-dd") + ".log"; }
        }
    }
}
