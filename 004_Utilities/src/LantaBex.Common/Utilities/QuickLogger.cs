using System;
using System.IO;

namespace LantaBex.Common.Utilities
{
    public static class QuickLogger
    {
        /// <summary>
        /// Appends a time-stamped line to the day's log file (LantaBexyyyyMMdd.log) in the log directory.
        /// </summary>
        public static void LogToDefaultLogfFile(string logDirPath, string text)
        {
            string dir = string.IsNullOrWhiteSpace(logDirPath) ? AppDomain.CurrentDomain.BaseDirectory : logDirPath;
            LogEventToFile(Path.Combine(dir, "LantaBex" + DateTime.Now.ToString("yyyyMMdd") + ".log"), text);
        }

        /// <summary>
        /// Appends a time-stamped line to the given file. A logger never throws: a failure to log is ignored.
        /// </summary>
        public static void LogEventToFile(string logFilePath, string text)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(logFilePath)));
                File.AppendAllText(logFilePath, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + text + Environment.NewLine);
            }
            catch (Exception)
            {
            }
        }
    }
}
