/*
 * Appends log lines to the current log file, doing nothing unless the application is playing. Each
 * append, plus a 100 ms pause, is handed to a SemaphoreQueue built with counts 1 and 1. The log
 * folder is created first if missing.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

namespace Renlato.LogHelpers
{
    public static class LogFileWriter
    {
        private static SemaphoreQueue semaphoreQueue = new SemaphoreQueue(1,1);

        /// <summary>
        /// Being async void, callers cannot await it or catch its exceptions; control returns to
        /// the caller at the first await.
        /// </summary>
        public static async void WriteLog(string log)
        {
            if (!Application.isPlaying)
            {
                return;
            }

            EnsureLogPathExists();

            var filePath = Path.Combine(LoggerConfig.LogFilePath, LoggerConfig.CurrentLogFileName);

            await semaphoreQueue.Run(async () =>
            {
                using (StreamWriter sw = File.AppendText(filePath))
                {
                    // A null or empty log still creates the file if it is missing, but writes
                    // nothing to it.
                    if (!string.IsNullOrEmpty(log))
                    {
                        sw.WriteLine(log);
                    }
                }

                await Task.Delay(100);
            });
        }

        private static async Task AppendTextAsync(string filePath, string text)
        {
            byte[] encodedText = Encoding.Unicode.GetBytes($"{text}\n");

            using (var sourceStream = new FileStream(
                filePath,
                FileMode.Append, FileAccess.Write, FileShare.None,
                bufferSize: 4096, useAsync: true))
            {
                await sourceStream.WriteAsync(encodedText, 0, encodedText.Length);
            };
        }

        private static void EnsureLogPathExists()
        {
            if (!Directory.Exists(LoggerConfig.LogFilePath))
            {
                Directory.CreateDirectory(LoggerConfig.LogFilePath);
            }
        }
    }
}
