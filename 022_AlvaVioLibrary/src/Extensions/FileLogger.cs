/*
 * Writes lines to a text file in the temp folder, each prefixed by SharpDebug.FileLoggerIndent,
 * and only when the developer-machine check passes. A permitted logger pushes itself on
 * SharpDebug.FileLoggersStack when built and pops the top on Dispose, so loggers must be disposed
 * in reverse order of creation. Dispose opens the file in its associated program if any line was
 * written.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace AlvaVio.Library.Extensions
{
    // Logs Temporary file
    public class FileLogger : IDisposable
    {
        private StreamWriter _writer;
        private string _location;
        private bool _permit;
        private int _count;

        /// <summary>
        /// With permit false nothing is created, pushed or written. Otherwise an existing file of
        /// that name is removed before the writer opens it.
        /// </summary>
        internal FileLogger(string fileWithoutDirectories, bool permit)
        {
            _permit = permit;
            if (_permit)
            {
                SharpDebug.FileLoggersStack.Push(this);
                _location = Path.Combine(Path.GetTempPath(), fileWithoutDirectories);
                if (File.Exists(_location))
                {
                    File.Delete(_location);
                }
                _writer = new StreamWriter(_location);
            }
        }

        public void WriteLine(string line)
        {
            if (!SharpDebug.IsAndreyPc)
            {
                return;
            }

            if (_permit)
            {
                string ind = "";
                if (SharpDebug.FileLoggerIndent > 0)
                {
                    // An indent of 2 gives ". . " before the line.
                    for (int i = 0; i <= SharpDebug.FileLoggerIndent - 1; i++)
                    {
                        ind += ". ";
                    }
                }

                _writer?.WriteLine(ind + line);
                _count++;
            }
        }

        public void Dispose()
        {
            if (_permit)
            {
                _writer?.Dispose();

                if (_count > 0 && !string.IsNullOrWhiteSpace(_location))
                {
                    System.Diagnostics.Process.Start(_location);
                }

                SharpDebug.FileLoggersStack.Pop();
            }
        }
    }
}
