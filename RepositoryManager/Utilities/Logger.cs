using System;
using System.IO;

namespace Utilities
{
    /// <summary>
    /// Appends time-stamped lines to the log file in the program's data folder.
    /// </summary>
    public static class Logger
    {
        private static readonly object m_lock = new object();

        public static void WriteLine(string message)
        {
            lock (m_lock)
            {
                Directory.CreateDirectory(RepositoryManager.Utilities.Utility.DataFolder);
                File.AppendAllText(Path.Combine(RepositoryManager.Utilities.Utility.DataFolder, "QuabeDor.log"),
                    string.Format("{0:yyyy-MM-dd HH:mm:ss} {1}{2}", DateTime.Now, message, Environment.NewLine));
            }
        }
    }
}
