using System;
using System.IO;

namespace EirLibrary.Tools
{
    /// <summary>
    /// Eir's log: timestamped lines appended to Eir.log in Eir's data folder. Never throws.
    /// </summary>
    public class Log
    {
        public enum Level
        {
            Info,
            Warning,
            Error
        }

        /// <summary>Eir's data folder: log, current properties file and trace results.</summary>
        internal static readonly string DataDirPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Eir");

        public static Log Instance { get; } = new Log();

        internal string LogFilePath { get; } = Path.Combine(DataDirPath, "Eir.log");

        private readonly object _lock = new object();

        private Log()
        {
        }

        public void Add(string message, Level level)
        {
            try
            {
                lock (_lock)
                {
                    Directory.CreateDirectory(DataDirPath);
                    File.AppendAllText(LogFilePath, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] {message}{Environment.NewLine}");
                }
            }
            catch (Exception)
            {
                // A log that can't be written must not stop Eir.
            }
        }

        public void Add(string message, Exception exception)
        {
            Add($"{message}{Environment.NewLine}{exception}", Level.Error);
        }

        public void DeleteLogFile()
        {
            try
            {
                lock (_lock)
                {
                    File.Delete(LogFilePath);
                }
            }
            catch (Exception)
            {
                // Same as Add: never throws.
            }
        }
    }
}
