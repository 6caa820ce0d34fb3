/*
 * Bundles every .log file in the configured log folder into one gzip archive named with the local
 * time, after deleting earlier .gz archives there, and returns the archive path. The files are
 * sorted by path, read whole, joined with no separator, encoded as UTF-8 and written through one
 * gzip stream.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using ICSharpCode.SharpZipLib.GZip;
using UnityEngine;

namespace Renlato.LogHelpers
{
    public static class LogCompressor
    {
        public static string Compress()
        {
            // Runs before the new archive is created, so afterwards the folder holds only the
            // archive from this call.
            RemovePreviousCompressedLogs();

            var fileNames = Directory
                .GetFiles(LoggerConfig.LogFilePath, "*.log")
                .OrderBy(x => x).ToArray();

            var destinationFile = Path.Combine(LoggerConfig.LogFilePath, $"RenlatoLog-{DateTime.Now.ToString("yyyy-MM-dd--HH-mm-ss")}.gz");

            Debug.Log($"Found {fileNames.Length} log files. Compressing...");

            string buildLog = string.Empty;
            foreach (var fileName in fileNames)
            {
                var fileLog = File.ReadAllText(fileName);
                buildLog += fileLog;
            }

            var buildLogBytes = Encoding.UTF8.GetBytes(buildLog);

            using (var fileStream = new FileStream(destinationFile, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                var compressedStream = new GZipOutputStream(fileStream);
                // This leaves the FileStream to the using block; Close below still finishes the
                // gzip data and trailer before that stream is disposed.
                compressedStream.IsStreamOwner = false;
                compressedStream.Write(buildLogBytes, 0, buildLogBytes.Length);
                compressedStream.Close();
            }

            Debug.Log("Compressed.");

            return destinationFile;
        }
        /// <summary>
        /// Writes a length-prefixed name: the char count as a four-byte int, then each char as two
        /// bytes from BitConverter, in the platform's byte order.
        /// </summary>
        private static void CompressFile(string sDir, string sRelativePath, GZipStream zipStream)
        {
            //Compress file name
            char[] chars = sRelativePath.ToCharArray();
            zipStream.Write(System.BitConverter.GetBytes(chars.Length), 0, sizeof(int));
            foreach (char c in chars)
                zipStream.Write(System.BitConverter.GetBytes(c), 0, sizeof(char));
        }

        private static void RemovePreviousCompressedLogs()
        {
            var compressedFiles = Directory
                .GetFiles(LoggerConfig.LogFilePath, "*.gz");

            foreach (var compressedFilePath in compressedFiles)
            {
                File.Delete(compressedFilePath);
            }
        }
    }
}
