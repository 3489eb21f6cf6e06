/*
 * Builds an error report folder under BaseDir and fills it step by step with logs, system info,
 * the project store, a screenshot, a process dump and data fetched from a service, then optionally
 * zips it. Generate maps each step's label to whether it is enabled. The nested LongOperationSteps
 * uses that same dictionary to show a step's label, run the step and advance the progress with the
 * next enabled label. Only the log step always runs; the public flags switch the others on or off.
 * BaseDir is set in OnInstanceAttached, so the service must be attached before Generate runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using AlvaVio.Framework.Core.Properties;
using AlvaVio.Framework.Core.Services.Project.LongOperations;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Library;
using AlvaVio.Library.Helpers;
using AlvaVio.Library.Interop;
using AlvaVio.Library.IO;
using AlvaVio.Library.Linq;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.Core.Services.Project.ErrorReporting
{
    [ServiceDefinition(typeof(ErrorReportingServiceConfig))]
    public class ErrorReportingService : ProjectService
    {
        #region Constants

        public const string EmailAddress = "support@vendor.example";

        /// <summary>
        /// Used both as a progress label and as a dictionary key in Generate, so it must stay
        /// distinct from the resource step labels.
        /// </summary>
        private const string FromServiceName = "Включение данных от сервиса";

        #endregion

        /// <summary>
        /// Only widens the zip entry's condition in the progress dictionary; the zip itself is made
        /// only when Archive is set.
        /// </summary>
        public bool Send;
        public bool Screenshoot = true;
        public bool Archive = true;
        /// <summary>
        /// Age limit in days for older log files; zero or less skips them, so only the current log
        /// is copied.
        /// </summary>
        public int DaysBeforeForLogs = 30;
        /// <summary>
        /// Static, so every instance shares it; it caps how many of the newest files in the log
        /// folder are looked at, and the current log counts among them.
        /// </summary>
        public static int LogsCount = 10;
        public bool IncludeProjectConfig = true;
        public bool IncludeServiceData = true;

        public string BaseDir;
        public bool SaveDumpFull;

        protected override void OnInstanceAttached()
        {
            // Path.Combine throws on a null BaseDir, so Generate fails if it runs before this.
            BaseDir = Path.Combine(ApplicationHlp.WorkingFolder, "ErrorReports");
        }

        /// <summary>
        /// Runs systeminfo with no window and writes its standard output to file, or its error
        /// output when standard output is empty; File.CreateText replaces an existing file.
        /// </summary>
        private void DumpSysInfo(string file)
        {
            var systemInfoStartInfo = new ProcessStartInfo("systeminfo") { CreateNoWindow = true };
            string output, error;
            ProcessHlp.StartProcessWithoutOutput(systemInfoStartInfo, out output, out error);
            if (string.IsNullOrEmpty(output))
                output = error;

            using (var streamWriter = File.CreateText(file))
                streamWriter.Write(output);
        }

        /// <summary>
        /// Returns the path of the zip when Archive is set, otherwise the path of the report
        /// folder.
        /// </summary>
        public string Generate()
        {
            var uiService = SystemServices.Instance.GetService<IUIService>();
            // Keys are step labels and values say whether the step runs; the initializer calls
            // Add, so two equal labels would throw ArgumentException.
            var conditions = new Dictionary<string, bool>
                {
                    { Resources.LongOperation_Копирование_логов, true },
                    { Resources.LongOperation_включение_текущего_проекта, IncludeProjectConfig },
                    { Resources.LongOperation_выполнение_снимка_экрана, Screenshoot },
                    { Resources.LongOperation_Включение_полного_дампа_процесса, SaveDumpFull },
                    { FromServiceName, IncludeServiceData },
                    { Resources.LongOperation_Создание_zip_файла, Archive || Send }
                };

            // Enabled entries minus one: with the defaults (logs, project, screenshot, service
            // data and zip on, dump off) five entries are true and count is 4.
            var count = conditions.Where(x => x.Value).Count() - 1;
            using (var operation = LongOperationsHelper.StartNestedOrStub(
                LongOperationsHelper.GetCurrentLongOperation(uiService),
                "Генерация отчета об ошибках",
                count,
                false))
            {
                var steps = new LongOperationSteps(operation, conditions);

                var innerDirName = PathUtils.CreateNameOnTime("");
                var folder = Path.Combine(BaseDir, innerDirName);
                Directory.CreateDirectory(folder);

                ProjectInstance.FireSaveCheckpoint();

                steps.Do(Resources.LongOperation_Копирование_логов, () =>
                {
                    File.Copy(ApplicationHlp.SLogFile, Path.Combine(folder, "_" + Path.GetFileName(ApplicationHlp.SLogFile)));
                    if (DaysBeforeForLogs > 0)
                    {
                        var logsFolder = Path.GetDirectoryName(ApplicationHlp.SLogFile);
                        // Take runs before the current log is skipped, so with LogsCount 10 at
                        // most nine other files are copied; a file last written 45 days ago is
                        // left out when the limit is 30.
                        foreach (var logFile in Directory
                                             .GetFiles(logsFolder)
                                             .OrderByDescending(File.GetLastWriteTime)
                                             .Take(LogsCount))
                        {
                            if (logFile == ApplicationHlp.SLogFile)
                                continue;
                            if (DateTime.UtcNow - File.GetLastWriteTime(logFile) < TimeSpan.FromDays(DaysBeforeForLogs))
                                File.Copy(logFile, Path.Combine(folder, Path.GetFileName(logFile)));
                        }
                    }

                    var debugFolder = Path.Combine(ApplicationHlp.WorkingFolder, "Debug_" + ProjectInstance.Name);
                    if (Directory.Exists(debugFolder))
                        DirectoryHlp.Copy(debugFolder, Path.Combine(folder, Path.GetFileName(debugFolder)), null);

                    DirectoryHlp.Copy(ApplicationHlp.WorkingFolder, folder, null, "*.xml", false);
                    DumpSysInfo(Path.Combine(folder, "sysinfo.txt"));
                });
                if (IncludeProjectConfig)
                {
                    steps.Do(Resources.LongOperation_включение_текущего_проекта,
                             () => DirectoryHlp.Copy(ProjectInstance.StoreProjectService.Location, Path.Combine(folder, ProjectInstance.Name), null));
                }
                if (Screenshoot)
                {
                    steps.Do(Resources.LongOperation_выполнение_снимка_экрана, () => WinFormsHelper.TakeScreenshoot(folder));
                }
                if (SaveDumpFull)
                {
                    steps.Do(Resources.LongOperation_Включение_полного_дампа_процесса,
                             () => MiniDumpHlp.Write(Path.Combine(folder, "full.dmp"), true, false));
                }
                if (IncludeServiceData)
                {
                    steps.Do(FromServiceName, () => ErrorReportingWcfHelper.RequestWcfGenerate(folder, false));
                }

                if (Archive)
                {
                    var archiveFile = Path.Combine(BaseDir, innerDirName + ".zip");
                    steps.Do(Resources.LongOperation_Создание_zip_файла, () =>
                        {
                            var zip = new ICSharpCode.SharpZipLib.Zip.FastZip();
                            zip.CreateZip(archiveFile, folder, true, null);
                        });
                    // The folder is deleted once it is zipped, so only the archive is left behind
                    // and its path is returned.
                    DirectoryHlp.DeleteReadOnly(folder, false);

                    return archiveFile;
                }
                return folder;
            }
        }

        #region NestedType: LongOperationSteps

        /// <summary>
        /// Runs one report step and advances the shared long operation, reading the same dictionary
        /// object that Generate built.
        /// </summary>
        private class LongOperationSteps
        {
            private readonly ILongOperation _longOperation;
            /// <summary>
            /// Progress text passed to Tick after the last enabled step; it is empty by default,
            /// and Generate passes nothing.
            /// </summary>
            private readonly string _lastOperationName;
            private readonly Dictionary<string, bool> _conditions;

            public LongOperationSteps(ILongOperation longOperation, Dictionary<string, bool> conditions, string lastOperationName = "")
            {
                _longOperation = longOperation;
                _conditions = conditions;
                _lastOperationName = lastOperationName;
            }

            public void Do(string name, Action codeBlock)
            {
                // Enabled labels in the dictionary's enumeration order; the label after the
                // current one becomes the text for Tick.
                var operationNames = _conditions.Where(x => x.Value).Select(x => x.Key).ToArray();
                var index = operationNames.IndexOf(name);
                var nextName = index < operationNames.Length - 1 ? operationNames[index + 1] : _lastOperationName;
                // Indexing throws KeyNotFoundException for a label that is not in the dictionary;
                // a disabled label runs nothing.
                var condition = _conditions[name];
                if (condition)
                {
                    _longOperation.DisplayText(name);
                    codeBlock();
                    _longOperation.Tick(nextName);
                }
            }
        }

        #endregion
    }
}
