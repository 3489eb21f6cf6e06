/*
 * Lists the subfolder names created under the application data path. Enumerate reads them back
 * through reflection, so LocationHelper.CreateAllLogsDirectories picks up any new public string
 * constant added here without further edits.
 */
using System.Collections.Generic;
using System.Linq;

namespace SoltaRio.Shared.WithWixSetupLibrary
{
    public class FolderNames
    {
        public const string MonitorSettings = "MonitorSettings";
        public const string MonitorLogs = "MonitorLogs";
        public const string PromptLogs = "PromptLogs";
        public const string ErrorReports = "ErrorReports";
        public const string Temp = "Temp";
        public const string CustomActionsLogs = "CustomActionsLogs";

        public static List<string> Enumerate()
        {
            // IsLiteral together with !IsInitOnly keeps only const fields, so static readonly or
            // non-string fields are skipped; GetFields does not promise any particular order.
            return typeof(FolderNames).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.FlattenHierarchy)
                .Where(fi => fi.IsLiteral && !fi.IsInitOnly && fi.FieldType == typeof(string))
                .Select(x => (string)x.GetRawConstantValue()).ToList();
        }

    }
}
