/*
 * Appends single lines to a log file; pathToLog must be set first, since each call opens the file,
 * writes one line and closes it.
 */
using System.IO;

namespace WixSetupLibrary.WixCommon
{
    public static class BuildLog
    {
        public static string pathToLog;
        public static void AddLine(string line)
        {

            var logStream = new StreamWriter(pathToLog, true);
            logStream.WriteLine(line);
            logStream.Close();
        }

    }
}
