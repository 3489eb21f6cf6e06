using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace TestSupport
{
    /// <summary>
    /// Shared by the test projects that need an X display (linked into each): WinForms, and the wait cursor that
    /// creating items sets, need one under Mono.
    /// </summary>
    internal static class XDisplay
    {
        private static Process _xvfb;

        /// <summary>
        /// Without a display, a virtual one (displayBase + process id % 100) is started when Xvfb is installed.
        /// </summary>
        public static void Start(int displayBase)
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")) && File.Exists("/usr/bin/Xvfb"))
            {
                var display = ":" + (displayBase + Process.GetCurrentProcess().Id % 100);
                _xvfb = Process.Start(new ProcessStartInfo("/usr/bin/Xvfb", display + " -nolisten tcp") { UseShellExecute = false });
                Environment.SetEnvironmentVariable("DISPLAY", display);
                for (var i = 0; i < 50 && !File.Exists("/tmp/.X11-unix/X" + display.Substring(1)); i++) Thread.Sleep(200);
            }
        }

        public static void Stop()
        {
            if (_xvfb != null && !_xvfb.HasExited)
                _xvfb.Kill();
        }
    }
}
