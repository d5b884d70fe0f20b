using System;
using System.IO;

namespace ZENTEVEL.Utilities
{
    /// <summary>
    /// Writes errors to the site's log file under App_Data.
    /// </summary>
    public static class SystemMessaging
    {
        private static readonly object _lock = new object();

        public static void WriteToLog(string message, Exception ex)
        {
            try
            {
                var folder = Utility.MapPath("App_Data/Logs");
                Directory.CreateDirectory(folder);
                lock (_lock)
                {
                    File.AppendAllText(Path.Combine(folder, "error.log"),
                        DateTime.Now.ToString("s") + " " + message + Environment.NewLine + ex + Environment.NewLine);
                }
            }
            catch
            {
                // Logging must never break the request that logs.
            }
        }
    }
}
