/*
 * Writes timestamped log lines through System.Diagnostics.Trace into a per-day text file under the
 * configured folder, and also echoes them to the console while a debugger is attached. The
 * constructor creates the folder, removes stale files and registers the listeners. After that, the
 * Write methods and HandleLocalEvent only format text and pass it to Trace. The Start to Continue
 * lifecycle methods do nothing.
 */
using SoltaRio.Bus;
using SoltaRio.LocalEvents;
using SoltaRio.Shared.CommonSettings.Abstractions;
using System;
using System.Diagnostics;
using System.IO;

namespace SoltaRio.Managers.Log
{
    public class LogManager : IManager, ILogManager, ILocalEventHandler<LogEvent>
    {
        private readonly string _filePath;

        public string LogsFolderAbsolutePath { get; }

        public LogManager(ILogSettings settings)
        {
            // The file name is fixed here, so a process that runs past midnight keeps writing to
            // the file named for the day it started.
            string dateStr = DateTime.Now.ToString("yyyy.MM.dd");
            string LogsFileName = settings.ServiceName + "_" + dateStr + @".txt";
            string LogsFolderName_ = Path.Combine(settings.AppFolderPath, settings.FolderRelativePath);
            if (!Directory.Exists(LogsFolderName_))
            {
                Directory.CreateDirectory(LogsFolderName_);
            }

            LogsFolderAbsolutePath = LogsFolderName_;
            // Runs before the listener opens today's file; -20 means files last accessed more than
            // 20 days ago are deleted.
            DeleteOldLogs(LogsFolderName_, -20);
            _filePath = Path.Combine(LogsFolderName_, LogsFileName);
            // Trace listeners are process-wide, so each LogManager that is constructed adds
            // another file listener, and every line is then written once per listener.
            Trace.Listeners.Add(new TextWriterTraceListener(_filePath));
            if (Debugger.IsAttached)
            {
                Trace.Listeners.Add(new ConsoleTraceListener());
            }
            // AutoFlush makes each line reach the file as soon as it is traced, without waiting
            // for a buffer to fill.
            Trace.AutoFlush = true;
        }

        public void WriteInfo(string text)
        {
            Trace.TraceInformation("INFO("
                + DateTime.Now.ToString("yyyy.MM.dd.HH.mm.ss")
                + ")   :    "
                + text);
        }

        public void WriteError(string text)
        {
            Trace.TraceError("ERROR("
                + DateTime.Now.ToString("yyyy.MM.dd.HH.mm.ss")
                + ")  :    "
                + text);
        }

        public void WriteWarning(string text)
        {
            Trace.TraceWarning("WARNING("
                + DateTime.Now.ToString("yyyy.MM.dd.HH.mm.ss")
                + "):  "
                + text);
        }

        /// <summary>
        /// The WriteDebug methods log only while a debugger is attached and are silent otherwise.
        /// </summary>
        public void WriteDebugInfo(string text)
        {
            if (Debugger.IsAttached)
            {
                WriteInfo(text);
            }
        }

        public void WriteDebugError(string text)
        {
            if (Debugger.IsAttached)
            {
                WriteError(text);
            }
        }

        public void WriteDebugWarning(string text)
        {
            if (Debugger.IsAttached)
            {
                WriteWarning(text);
            }
        }

        /// <summary>
        /// An error or warning event is written at its own level and then again as INFO, so an
        /// event with both flags set produces three lines.
        /// </summary>
        public void HandleLocalEvent(LogEvent @event)
        {
            if (@event.IsError)
            {
                WriteError(@event.Text);
            }

            if (@event.IsWarning)
            {
                WriteWarning(@event.Text);
            }

            WriteInfo(@event.Text);
        }

        public void Start()
        {
        }

        public void Stop()
        {
        }

        public void Restart()
        {
        }

        public void Pause()
        {
        }

        public void Continue()
        {
        }

        /// <summary>
        /// Compares each file's last access time with now plus negativeDaysCount days: with -20, a
        /// file last read 21 days ago is removed and one read 19 days ago stays. Any exception ends
        /// the sweep silently and leaves the remaining files in place.
        /// </summary>
        private void DeleteOldLogs(string dirName, int negativeDaysCount)
        {
            try
            {
                string[] files = Directory.GetFiles(dirName);
                foreach (string filePath in files)
                {
                    var file = new FileInfo(filePath);
                    if (file.LastAccessTime < DateTime.Now.AddDays(negativeDaysCount))
                    {
                        file.Delete();
                    }
                }
            }
            catch
            {
            }
        }
    }
}
