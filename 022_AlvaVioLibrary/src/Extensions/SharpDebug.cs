/*
 * Gates debug output on a cached machine-name check and sends it to two sinks: indented Debug
 * lines through IndentDebug while an indent scope is open, and a stack of temp-file loggers whose
 * top receives FileWriteLine. The CreateFileLogger variants build those loggers, which push and
 * pop themselves on FileLoggersStack. Setting the debugging flag can open a dedicated file logger
 * and later dispose it. The Breakpoint helpers reach a hook only with a debugger attached on the
 * matching machine.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Policy;

namespace AlvaVio.Library.Extensions
{
    public static class SharpDebug
    {
        #region Git Extensions to Debug



        // use in monitors (and lock (SyncObject))
        public static object SyncObject = new object();

        // Developer machine
        private static bool? _IsAndreyPc = null;
        public static bool IsAndreyPc
        {
            get
            {
                // The lock makes the first read compute the flag once even with concurrent
                // callers, and later reads return the cached value. A machine name that contains
                // the workstation pattern (case-insensitive), or that equals the short name after
                // trimming leading spaces, sets it true.
                lock (SyncObject)
                {
                    if (_IsAndreyPc == null)
                    {
                        _IsAndreyPc = Environment.MachineName.ToLower().Contains("pc-devstation") ||
                            Environment.MachineName.TrimStart().ToLower() == "dev";
                    }

                    return _IsAndreyPc.Value;
                }
            }
        }

        // Additional logging while the developer is debugging
        private static bool IsFileLogOnAndreyDebugging = false;
        private static bool IsAndreyStartedDebugging = false;
        private static FileLogger AndreyDebuggingFileLogger = default;
        private static bool _IsAndreyDebugging = false;
        public static bool IsAndreyDebugging
        {
            get
            {
                return _IsAndreyDebugging;
            }
            // The setter always stores the value. Only when file logging for debugging is on does
            // it open a new temp logger on a false-to-true change and dispose it on a
            // true-to-false change. The started flag keeps repeated true sets from opening a
            // second logger.
            set
            {
                _IsAndreyDebugging = value;
                if (!IsFileLogOnAndreyDebugging)
                {
                    return;
                }

                if (_IsAndreyDebugging && !IsAndreyStartedDebugging)
                {
                    IsAndreyStartedDebugging = true;
                    AndreyDebuggingFileLogger = SharpDebug.CreateFileLogger();
                }

                if (!_IsAndreyDebugging && IsAndreyStartedDebugging)
                {
                    IsAndreyStartedDebugging = false;
                    AndreyDebuggingFileLogger?.Dispose();
                }
            }
        }


        // Write Line
        public static void WriteLine(string line)
        {
            if (!IsAndreyPc)
            {
                return;
            }

            WriteLine(line, true);
        }

        public static void WriteLine(string line, bool blockIfRecursiveLevel)
        {
            if (!IsAndreyPc)
            {
                return;
            }

            // A line goes out only when blockIfRecursiveLevel is true and an indent scope is open
            // (LevelCounter above zero). Otherwise it is dropped.
            if (blockIfRecursiveLevel && IndentDebug.LevelCounter > 0)
            {
                IndentDebug.WriteLineCurrentLevel(line);
            }
        }

        public static void WriteLineIf(bool condition, string line)
        {
            if (!IsAndreyPc)
            {
                return;
            }
        }

        public static void WriteLineIfAndreyIsDebugging(string line)
        {
            WriteLineIf(IsAndreyDebugging, line);
        }




        // Format Line
        private static string FormatLine(string line)
        {
            // Wraps the line in hash markers with the current time, e.g. "######## [14:03:07.250]:
            // x ########".
            return "######## [" + DateTime.Now.ToTimeStringWithMilliseconds() + "]: " + line + " ########";
        }


        // Recursive Debug Indention
        public static IndentDebug CreateIndent(string name = null)
        {
            return new RecursiveDebug(name);
        }



        // File Logger
        internal static Stack<FileLogger> FileLoggersStack = new Stack<FileLogger>();
        public static int FileLoggerIndent = 0;
        public static int UniversalCounter = 0;

        // Create Logger
        public static FileLogger CreateFileLogger()
        {
            // The GUID in "N" format is 32 hex digits without hyphens, which gives a fresh file
            // name in the temp folder on every call.
            FileLogger result = new FileLogger("tmpscadalog_" + Guid.NewGuid().ToString("N") + ".txt", true);
            return result;
        }

        public static FileLogger CreateFileLogger(bool permit)
        {
            FileLogger result = new FileLogger("tmpscadalog_" + Guid.NewGuid().ToString("N") + ".txt", permit);
            return result;
        }

        public static FileLogger CreateFileLogger(string fileWithoutDirs)
        {
            FileLogger result = new FileLogger(fileWithoutDirs, true);
            return result;
        }

        public static FileLogger CreateFileLogger(string fileWithoutDirs, bool permit)
        {
            FileLogger result = new FileLogger(fileWithoutDirs, permit);
            return result;
        }

        // Write File Log
        public static void FileWriteLine(string line)
        {
            if (!IsAndreyPc)
            {
                return;
            }

            // With no logger alive the line is dropped rather than failing on Peek.
            if (FileLoggersStack.Count == 0)
            {
                return;
            }

            FileLogger logger = FileLoggersStack.Peek();
            logger.WriteLine(line);
        }




        // Debug Try
        public static void Breakpoint(bool isIndeed = false)
        {
            // Nothing happens without an attached debugger or off the matching machine. When both
            // hold, isIndeed true reaches FakeBreak.
            if (!Debugger.IsAttached)
            {
                return;
            }

            if (!IsAndreyPc)
            {
                return;
            }

            if (isIndeed)
            {
                FakeBreak();
            }
        }

        public static void BreakpointIf(Func<bool> condition)
        {
            if (!Debugger.IsAttached)
            {
                return;
            }

            if (!IsAndreyPc)
            {
                return;
            }

            // A null condition counts as false. The condition is evaluated only after the debugger
            // and machine checks pass.
            if (condition != null && condition())
            {
                FakeBreak();
            }
        }


        private static void FakeBreak()
        {

        }
        

        #endregion
    }
}
