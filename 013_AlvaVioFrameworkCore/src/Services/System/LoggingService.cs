/*
 * Static logging switches: Log writes text through TimedTrace.WriteTimed only while Enable is set,
 * and the other flags are simply shared static values.
 */
using System.Diagnostics;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Library;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.Core.Services.System
{
    public class LoggingService
    {
        public static bool Enable;

        public static bool EnableCallStack;
        public static bool EnableCallStackAddItem;
        public static bool Debug;

        public static bool EnableRTLog;

        public static void Log(string text)
        {
            if (Enable)
                TimedTrace.WriteTimed(text);
        }

        public static void Log(string format, params object[] objs)
        {
            // Checking Enable here skips string.Format when logging is off; a null format string
            // still throws.
            if (Enable)
                Log(string.Format(format, objs));
        }
    }
}
