namespace SolreVel.Services.Logging
{
    using System;
    using System.IO;

    using SolreVel.Common;

    /// <summary>
    /// Лог монитора: по файлу на день в папке, заданной InitLogging. До инициализации записи
    /// уходят только в Trace.
    /// </summary>
    public class LogService : SingletonBase<LogService>
    {
        private readonly object _sync = new object();
        private string _logFolder;

        private LogService()
        {
        }

        public void InitLogging(string logFolder)
        {
            if (!Directory.Exists(logFolder))
            {
                Directory.CreateDirectory(logFolder);
            }

            _logFolder = logFolder;
        }

        public void WriteLine(string message)
        {
            Write("INFO", message);
        }

        public void WriteError(string message)
        {
            Write("ERROR", message);
        }

        public void WriteError(string message, string details)
        {
            Write("ERROR", message + Environment.NewLine + details);
        }

        private void Write(string level, string message)
        {
            var now = DateTime.Now;
            var line = $"{now:yyyy-MM-dd HH:mm:ss.fff} [{level}] {message}";
            System.Diagnostics.Trace.WriteLine(line);

            if (_logFolder == null) return;
            lock (_sync)
            {
                try
                {
                    File.AppendAllText(_logFolder.TrimEnd('\\') + $"\\Monitor_{now:yyyy-MM-dd}.log", line + Environment.NewLine);
                }
                catch (IOException)
                {
                    // The log never stops the monitor.
                }
            }
        }
    }
}
