// Stand-in for the program the service supervises (mplc.exe and the other configured Windows programs).
// Usage: ChildStandIn [lifetimeMs [exitCode]]
// Writes a line to its output at start and then every 500 ms; after lifetimeMs (0 or none: never)
// it exits with exitCode (default 0), as a controller that stops or crashes does.
using System;
using System.Diagnostics;
using System.Threading;

namespace ChildStandIn
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            var lifetimeMs = args.Length > 0 ? int.Parse(args[0]) : 0;
            var exitCode = args.Length > 1 ? int.Parse(args[1]) : 0;
            var started = Stopwatch.StartNew();
            Console.WriteLine($"stand-in started, pid {Process.GetCurrentProcess().Id}, args: {string.Join(" ", args)}");
            while (lifetimeMs <= 0 || started.ElapsedMilliseconds < lifetimeMs)
            {
                Thread.Sleep(Math.Min(500, lifetimeMs <= 0 ? 500 : Math.Max(1, lifetimeMs - (int)started.ElapsedMilliseconds)));
                Console.WriteLine($"stand-in running {started.ElapsedMilliseconds} ms");
            }
            Console.WriteLine($"stand-in exits with {exitCode}");
            return exitCode;
        }
    }
}
