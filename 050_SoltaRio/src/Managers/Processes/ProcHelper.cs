/*
 * Turns process settings entries into ProcCandidate objects and looks up running Windows
 * processes. ToProcCandidates keeps only entries keyed "Process". It passes each one whose value
 * mentions mplc.exe to ToMplcProcCandidate once per instance number, and every other one to
 * ToProcCandidate once. Both builders replace bracketed markers in the strings and create the log
 * folder on disk as a side effect. A failing entry is reported through the optional log callback
 * and skipped, so the result can hold fewer candidates than the settings. GetProcess and
 * GetExistingProcesses query the live process list.
 */
using SoltaRio.Shared.CommonSettings.Abstractions;
using SoltaRio.Shared.CommonSettings.Endpoints;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace SoltaRio.Managers.Processes
{
    /// <summary>
    /// Helper class containing only static functions
    /// </summary>
    public static class ProcHelper
    {
        /// <summary>
        /// Given a PID retrieve a valid process object
        /// </summary>
        /// <param name="processId"></param>
        /// <returns></returns>
        public static Process GetProcess(this int processId)
        {
            // Scans the whole process list instead of calling Process.GetProcessById, so an
            // unknown PID yields null rather than an exception.
            return Process.GetProcesses().FirstOrDefault(pr => pr.Id == processId);
        }

        /// <summary>
        /// Given processes menu entry, bring a set of apt desired candidates
        /// </summary>
        /// <param name="procSettings"></param>
        /// <param name="highest_inst_num"></param>
        /// <param name="log"></param>
        /// <returns></returns>
        public static ProcCandidate[] ToProcCandidates(this IProcessesSettings procSettings, int highest_inst_num, Action<string> log = null)
        {
            // Null settings or a null process collection give an empty array, never null, so
            // callers can enumerate the result without checks.
            if (procSettings == null || procSettings.Processes == null)
            {
                return new ProcCandidate[] { };
            }

            // Entries with any other key are ignored, and the key comparison is exact and case
            // sensitive.
            var processFixedSetting = procSettings.Processes.Where(x => x.Key == "Process");
            var result = new List<ProcCandidate>();

            Func<IProcessFixedSetting, bool> isCandidateMplc = (x) => x.Value.ToLower().Contains(Consts.CommonConsts.MplcExe);
            foreach (var candidate in processFixedSetting)
            {
                try
                {
                    // The value is lowercased before matching, so "MPLC.EXE" also counts; a null
                    // Value throws inside this try and is only logged.
                    if (!isCandidateMplc(candidate))
                    {
                        result.Add(candidate.ToProcCandidate(procSettings, highest_inst_num));
                    }
                    else
                    {
                        #region Create a set of MPLCs with regards to MplcInstanceCount
                        // An InstanceCount of 3 yields candidates numbered 0, 1 and 2, while a
                        // count of 0 or less makes the mplc entry produce nothing.
                        for (int i = 0; i < procSettings.InstanceCount; i++)
                        {
                            result.Add(candidate.ToMplcProcCandidate(procSettings, i));
                        }
                        #endregion
                    }
                }
                catch
                {
                    // Try to log whatever
                    log?.Invoke("Could not create process candidate for setting: " + candidate.Key + " " + candidate.Value);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Given basic endpoint settings, bring a candidate from it
        /// </summary>
        /// <param name="procEntry"></param>
        /// <param name="procSettings"></param>
        /// <param name="highest_inst_num"></param>
        /// <returns></returns>
        private static ProcCandidate ToProcCandidate(this IProcessFixedSetting procEntry, IProcessesSettings procSettings, int highest_inst_num)
        {
            // Replace known markers
            Func<string, string, string, string> func = (x, wFolder, bPath) => x?
                .Replace("[work_folder]", wFolder)?
                .Replace("[base_path]", bPath)?
                .Replace("[highest_inst_num]", highest_inst_num.ToString())?
                .Replace("[local_port]", 8043.ToString())?
                .Replace("[datetime_now]", DateTime.Now.ToString("yy_MM_dd_hh_mm_ss"));

            #region Basic constants retrieval
            // GlobalSettings must be non-null; otherwise the exception reaches the catch in
            // ToProcCandidates and the entry is skipped.
            var basePath = procSettings.GlobalSettings.BasePath;
            var workFolder = procSettings.WorkFolder;
            #endregion

            #region Retrieve details
            // Null strings stay null through the ?. chain, and for example "[base_path]\x.exe"
            // with a base path of "C:\b" becomes "C:\b\x.exe".
            var fullPath = func(procEntry.Value, workFolder, basePath);
            var fullPathDetails = func(procEntry.Details, workFolder, basePath);
            var stopCommand = func(procEntry.StopCommand, workFolder, basePath);
            var killAllOption = procEntry.KillAllOption;
            var preStart = func(procEntry.PreStart, workFolder, basePath);
            var basePort = procEntry.BasePort;
            var displayName = procEntry.DisplayName;
            // The log folder comes from the entry's own WorkFolder after marker replacement, not
            // from the global work folder.
            var logFolder = func(procEntry.WorkFolder, workFolder, basePath);
            var logOption = procEntry.LogOption;
            #endregion

            // Customize this, regardless of setting
            if (!Directory.Exists(logFolder))
            {
                // A null or invalid folder makes Directory.Exists return false and CreateDirectory
                // throw, which the caller turns into a log line.
                Directory.CreateDirectory(logFolder);
            }

            // Create the proc candidate and return
            return new ProcCandidate(0, fullPath, displayName, fullPathDetails, basePort, default(int?), logFolder, preStart, stopCommand, killAllOption, logOption, true);
        }

        /// <summary>
        /// Given basic endpoint settings, bring a candidate from it
        /// </summary>
        /// <param name="procEntry"></param>
        /// <param name="procSettings"></param>
        /// <param name="number"></param>
        /// <returns></returns>
        private static ProcCandidate ToMplcProcCandidate(this IProcessFixedSetting procEntry, IProcessesSettings procSettings, int number)
        {
            // Replace known markers
            Func<string, string, string, string> func = (x, wFolder, bPath) => x?
                .Replace("[work_folder]", wFolder)?
                .Replace("[base_path]", bPath);
            // Instance 0 keeps the plain form because "[space_num]" and "[slash_ea_num]" become
            // empty, while instance 2 gives " 2" and " /ea:2"; "[num]" always becomes the number,
            // so instance 0 gives "0".
            Func<string, int, string> funcMplc = (x, instanceNumber) => x?
                .Replace("[space_num]", instanceNumber == 0 ? "" : $" {instanceNumber}")?
                .Replace("[slash_ea_num]", instanceNumber == 0 ? "" : $" /ea:{instanceNumber}")?
                .Replace("[num]", instanceNumber.ToString())?
                .Replace("[curdate]", DateTime.Now.ToString("yyyy_MM_dd"));

            #region Basic constants retrieval
            var basePath = procSettings.GlobalSettings.BasePath;
            var workFolder = procSettings.WorkFolder;
            #endregion

            #region Retrieve details
            var fullPath = func(procEntry.Value, workFolder, basePath);
            // MplcArgs is appended after all marker replacement, with a leading space, so markers
            // inside it are left as written.
            var mplcArgs = !string.IsNullOrWhiteSpace(procSettings.MplcArgs) ? " " + procSettings.MplcArgs : string.Empty;
            // Generic markers are replaced first and instance markers second, so a generic
            // replacement that produces an instance marker still gets expanded.
            var fullPathDetails = funcMplc(func(procEntry.Details, workFolder, basePath), number) + mplcArgs;
            var stopCommand = func(procEntry.StopCommand, workFolder, basePath);
            var killAllOption = procEntry.KillAllOption;
            var preStart = func(procEntry.PreStart, workFolder, basePath);
            var basePort = procEntry.BasePort;
            var baseDebugPort = procEntry.BaseDebugPort;
            var displayName = procEntry.DisplayName;
            var logFolder = func(procEntry.WorkFolder, workFolder, basePath);
            var logOption = procEntry.LogOption;
            #endregion

            // Customize this, regardless of setting
            if (!Directory.Exists(logFolder))
            {
                Directory.CreateDirectory(logFolder);
            }

            // Additional fixers
            var mplcBasePort = basePort + number;
            // Ports are offset by the instance number, so a base port of 5000 gives 5000, 5001 and
            // 5002 for instances 0 to 2, and a missing debug port stays null for every instance.
            var mplcBaseDebugPort = baseDebugPort == null ? default(int?) : baseDebugPort.Value + number;

            // Create the proc candidate and return
            return new ProcCandidate(number, fullPath, displayName, fullPathDetails, mplcBasePort, mplcBaseDebugPort, logFolder, preStart, stopCommand, killAllOption, logOption, true);
        }

        /// <summary>
        /// Given a list of processes names and a possible logging, returns all existing ones
        /// </summary>
        /// <param name="names"></param>
        /// <param name="log"></param>
        /// <returns></returns>
        public static IGrouping<string, Process>[] GetExistingProcesses(string[] names, Action<string> log = null)
        {
            try
            {
                // Matches exact ProcessName values, which omit ".exe", and groups them so each
                // group holds every running process of one name; names with no running process
                // produce no group.
                return Process.GetProcesses().Where(x => names.FirstOrDefault(y => x.ProcessName == y) != null).GroupBy(x => x.ProcessName).ToArray();
            }
            catch
            {
                log?.Invoke("Could not create list of existing processes");
                // The exception is rethrown after logging, so callers still see the failure with
                // its original stack trace.
                throw;
            }
        }
    }
}
