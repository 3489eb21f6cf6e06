/*
 * Maps a test keyword to a fixed process exit code after a delay, so a caller can watch for a late
 * exit; the caller lowercases the keyword, so matching ignores case.
 */
namespace SolreVel.Prompt
{
    using SoltaRio.Shared.WithWixSetupLibrary;
    using System.Threading;

    public class ExitCodeTester
    {
        public static int GetExitCodeForTest(string secondArg)
        {
            switch (secondArg)
            {
                case "minustwo":
                    Thread.Sleep(2000);
                    return -2;

                case "minusone":
                    Thread.Sleep(2000);
                    return -1;

                case "zero":
                    Thread.Sleep(2000);
                    return 0;

                case "one":
                    Thread.Sleep(2000);
                    return 1;

                case "two":
                    // 1000 * 60 * 7 ms is 420000 ms, or seven minutes, far longer than the
                    // two-second cases.
                    Thread.Sleep(1000 * 60 * 7);
                    return 2;

                case "minus203":
                    Thread.Sleep(2000);
                    return -203;

                // Unknown or null keywords return 0 at once, with no delay.
                default:
                    return 0;
            }
        }
    }
}
