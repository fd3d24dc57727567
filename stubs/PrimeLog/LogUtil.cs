// Stand-in for the outside PrimeLog assembly, which no registry serves: only the members that
// SelfPrintClient calls, writing plain lines to a log file beside the exe.
using System;
using System.IO;

namespace PrimeLog
{
    public enum LogType
    {
        error,
        warn,
        Error,
        EXCEPTION,
        WEB
    }

    public static class LogUtil
    {
        private static readonly object fileLock = new object();

        /// <summary>
        /// The log file beside the exe.
        /// </summary>
        public static string LogFile
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PrimeLog.log"); }
        }

        /// <summary>
        /// Appends one dated line with the type; a log that cannot be written is left alone.
        /// </summary>
        public static void WriteLog(LogType type, string message)
        {
            try
            {
                lock (fileLock)
                {
                    File.AppendAllText(LogFile, string.Format("{0:yyyy-MM-dd HH:mm:ss} [{1}] {2}{3}", DateTime.Now, type, message, Environment.NewLine));
                }
            }
            catch (IOException)
            {
            }
        }
    }
}
