using System.IO;
using Newtonsoft.Json.Linq;
using SoltaRio.Shared.Dtos.Processes;

namespace SoltaRio.Shared.Services
{
    /// <summary>
    /// Reads the project info file (cfg\ProjInfo.json, written by the controller configuration build)
    /// of a controller instance. Instance N keeps its project in [work folder]\Server\N.
    /// </summary>
    public static class ProjInfoHelper
    {
        public const string ControllerProcName = "mplc";
        public const string ProjInfoFileName = "ProjInfo.json";

        public static string GetInstanceFolder(string workFolder, int instanceNumber)
        {
            return $@"{workFolder.TrimEnd('\\')}\Server\{instanceNumber}";
        }

        /// <summary>
        /// Null for other processes, when there is no work folder or no project loaded, or when
        /// the file can't be read.
        /// </summary>
        public static ProjInfo GetProjInfo(string procName, int instanceNumber, string workFolder)
        {
            if (procName != ControllerProcName || string.IsNullOrWhiteSpace(workFolder))
                return null;

            var path = $@"{GetInstanceFolder(workFolder, instanceNumber)}\cfg\{ProjInfoFileName}";
            try
            {
                if (!File.Exists(path))
                    return null;
                var json = File.ReadAllText(path);
                var obj = JObject.Parse(json);
                return new ProjInfo
                {
                    ProjectName = (string)obj["ProjectName"],
                    NodeName = (string)obj["NodeName"],
                    JsonString = json
                };
            }
            catch
            {
                return null;
            }
        }
    }
}
