// Added for the run under Mono (not of the first commit): the long-operation tests set the WinForms wait cursor,
// which under Mono needs an X display; without one a virtual display is started when Xvfb is installed.
// The Firebird server (user firebird) creates the projects' databases in the folders the tests create: on Unix
// they are made writable for it (umask 0).
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace AlvaVio.Framework.Tests
{
    [TestClass]
    public class XDisplay
    {
        private static Process _xvfb;

        [DllImport("libc")]
        private static extern int umask(int mask);

        [AssemblyInitialize]
        public static void Init(TestContext context)
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")) && File.Exists("/usr/bin/Xvfb"))
            {
                var display = ":" + (90 + Process.GetCurrentProcess().Id % 100);
                _xvfb = Process.Start(new ProcessStartInfo("/usr/bin/Xvfb", display + " -nolisten tcp") { UseShellExecute = false });
                Environment.SetEnvironmentVariable("DISPLAY", display);
                for (var i = 0; i < 50 && !File.Exists("/tmp/.X11-unix/X" + display.Substring(1)); i++) Thread.Sleep(200);
            }
            if (Environment.OSVersion.Platform == PlatformID.Unix)
                umask(0);
        }

        [AssemblyCleanup]
        public static void Cleanup()
        {
            if (_xvfb != null && !_xvfb.HasExited)
                _xvfb.Kill();
        }
    }
}
