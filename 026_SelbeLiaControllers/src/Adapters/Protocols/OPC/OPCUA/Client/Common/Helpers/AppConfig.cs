/*
 * Defines fixed names for the configuration section, session, application and connection. It also
 * directs OPC UA stack tracing into a new timestamped file under the application log folder.
 */
using System;
using System.IO;
using AlvaVio.Library;
using Opc.Ua;
using Utils = Opc.Ua.Utils;

namespace SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.Common.Helpers
{
    public class AppConfig
    {
        public const string ConfigurationSection = "Opc.Ua.ProjectEditorClient";
        public const string DefaultSessionName = "Session 1";
        public const string DefaultApplicationName = "MasterSCAD4D";
        public const string DtConnection = "DtConnection";

        private static bool _logSet;

        /// <summary>
        /// Runs its setup once per process. The flag is set before any file work, so if creating
        /// the folder or file throws, later calls return without retrying.
        /// </summary>
        public static void SetLog()
        {
            if (_logSet)
                return;

            _logSet = true;
            // Colons are not allowed in Windows file names, so hours, minutes and seconds are
            // joined with underscores.
            var logFile = Path.Combine(ApplicationHlp.LogFolder, string.Format(@"OpcUa\{0}.log", DateTime.Now.ToString("yyyy-MM-dd HH_mm_ss")));


            if (!Directory.Exists(Path.GetDirectoryName(logFile)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(logFile));
            }
            // Creates the file empty and releases the handle before the trace log opens it.
            File.Create(logFile).Close();

            Utils.SetTraceLog(logFile, true);
            Utils.SetTraceMask(4095);
            Utils.SetTraceOutput(Utils.TraceOutput.FileOnly);
        }
    }
}
