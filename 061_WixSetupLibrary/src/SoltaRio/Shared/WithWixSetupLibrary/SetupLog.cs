/*
 * A process-wide buffered setup log built on one lazily created instance. Create points that
 * instance at a folder and an optional console callback and returns it as IDisposable. WriteLine
 * and WriteException then collect lines in memory and echo them, and Dispose writes any collected
 * lines to a time-stamped file and resets the state. Before Create or after Dispose the buffer is
 * null, so writes are silently dropped.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace SoltaRio.Shared.WithWixSetupLibrary
{
    public sealed class SetupLog : ISetupLog, IDisposable
    {
        /// <summary>
        /// Returns the same single instance whether or not Create has been called; writes through
        /// it only take effect while a Create scope is open.
        /// </summary>
        public static ISetupLog IfCreated
        {
            get
            {
                return Lazy.Value;
            }
        }

        private Action<string> _consoleWriteLine;

        private string _absolutePath;
        private List<string> _lines;
        private bool _isUsing;

        private SetupLog() { }

        public static IDisposable Create(string absolutePath, Action<string> consoleWriteLine = null)
        {
            // Calling Create again before Dispose replaces the folder and callback and starts an
            // empty buffer, so earlier unsaved lines are lost.
            Lazy.Value.Use(absolutePath, consoleWriteLine);
            return Lazy.Value;
        }

        private void Use(string absolutePath, Action<string> consoleWriteLine = null)
        {
            lock (SyncObject)
            {
                _consoleWriteLine = consoleWriteLine;
                _absolutePath = absolutePath;
                _lines = new List<string>();
                _isUsing = true;
            }
        }


        public void Dispose()
        {
            // Nothing is written when no lines were logged, so an empty session leaves no file.
            if (_lines != null && _lines.Count > 0)
            {
                try
                {
                    var dt = DateTime.Now;
                    // Four hex characters from a new GUID keep two logs finished in the same
                    // second apart, giving names like log_YYYY_MM_DD_at_hh_mm_ss_withid_3f9a.txt.
                    var ranguid = Guid.NewGuid().ToString("N").Substring(0, 4);

                    // If the write fails, for example because the folder is missing, the lines are
                    // lost and the state is still reset below.
                    File.WriteAllLines(
                        $"{_absolutePath.EnsureSlash()}" +
                        $"log_{dt.Year}_{dt.Month.ToString("00")}_{dt.Day.ToString("00")}_at_{dt.Hour.ToString("00")}_{dt.Minute.ToString("00")}_{dt.Second.ToString("00")}_withid_{ranguid}.txt",
                        _lines
                        );
                }
                catch (Exception)
                {
                }
            }

            lock (SyncObject)
            {
                _consoleWriteLine = null;
                _absolutePath = null;
                _lines = null;
                _isUsing = false;
            }
        }


        public void WriteLine(string line)
        {
            _lines?.Add(line);
            _consoleWriteLine?.Invoke(line);
        }

        public void WriteException(Exception e)
        {
            _lines?.Add("--------------------");
            _lines?.Add("Error:");
            _lines?.Add(e.Message);
            _lines?.Add("----------");
            _lines?.Add("StackTrace:");
            _lines?.Add(e.StackTrace);
            _lines?.Add("--------------------");

            _consoleWriteLine?.Invoke("--------------------");
            _consoleWriteLine?.Invoke("Error:");
            _consoleWriteLine?.Invoke(e.Message);
            _consoleWriteLine?.Invoke("----------");
            _consoleWriteLine?.Invoke("StackTrace:");
            _consoleWriteLine?.Invoke(e.StackTrace);
            _consoleWriteLine?.Invoke("--------------------");
        }

        private static readonly Lazy<SetupLog> Lazy = new Lazy<SetupLog>(() => new SetupLog());
        static Object SyncObject = new Object();
    }
}
