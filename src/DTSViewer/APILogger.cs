/*
 * Appends each message to DTSViewer.log in the temp folder, stamped with local time and followed
 * by its stack trace, each on its own line.
 */
using System;
using System.IO;

namespace DTS.Utilities.Logging
{
    /// <summary>
    /// Appends timestamped messages to DTSViewer.log in the temp folder.
    /// </summary>
    public static class APILogger
    {
        private static readonly object _lock = new object();

        public static void Log(string message, string stackTrace)
        {
            string fileName = Path.Combine(Path.GetTempPath(), "DTSViewer.log");
            // The lock keeps calls from this process's threads from writing to the file at once.
            lock (_lock)
            {
                File.AppendAllText(fileName, string.Format("{0:yyyy-MM-dd HH:mm:ss} {1}{2}{3}{2}", DateTime.Now, message, Environment.NewLine, stackTrace));
            }
        }
    }
}
