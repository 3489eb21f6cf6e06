using SoltaRio.Bus;
using SoltaRio.LocalEvents;
using SoltaRio.Managers.Log;
using SoltaRio.Shared.CommonSettings.Abstractions;
using SoltaRio.Shared.CommonSettings.Common;
using SoltaRio.Shared.Dtos.Common;
using SoltaRio.Shared.Dtos.Processes;
using SoltaRio.Shared.Interfaces;
using SoltaRio.Shared.Services;
using SoltaRio.Shared.WithWixSetupLibrary;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace SoltaRio.Managers.Processes
{
    /// <summary>
    /// Supervises the configured processes: starts them (autostart from settings), restarts a crashed
    /// one on the next check while it should be running (ExitCodeNotifier stops that after
    /// MaxTryCount quick crashes), stops them, and collects and forwards their exit codes.
    /// All requests and the periodic check run under one lock.
    /// </summary>
    public class ProcessesManager : IManager
        , IRequestResponseHandler<ProcessesInfoRequest, ProcessesInfoResponse>
        , IRequestResponseHandler<InitProcessesWindowRequest, InitProcessesWindowResponse>
        , IRequestResponseHandler<ChangeProcStateRequest, ChangeProcStateResponse>
        , IRequestResponseHandler<StartAllRequest, ProcessesInfoResponse>
        , IRequestResponseHandler<StopAllRequest, ProcessesInfoResponse>
        , IRequestResponseHandler<RestartAllRequest, ProcessesInfoResponse>
        , IRequestResponseHandler<GetSettingsRequest, GetSettingsResponse>
        , IRequestResponseHandler<SetSettingsRequest, SetSettingsResponse>
        , IRequestResponseHandler<ErrorReportWorkFolderRequest, ErrorReportWorkFolderResponse>
        , IRequestResponseHandler<ProjectDeleteFolderRequest, ProjectDeleteFolderResponse>
        , IRequestResponseHandler<ProjectExportFolderRequest, ProjectExportFolderResponse>
        , IRequestResponseHandler<ProjectImportFolderRequest, ProjectImportFolderResponse>
        , IRequestResponseHandler<GetTestInfoRequest, GetTestInfoResponse>
        , ILocalEventHandler<ExitCodeInfo>
    {
        /// <summary>
        /// Period of the check that restarts processes which should run but have exited
        /// </summary>
        public const int CheckIntervalMs = 2000;

        /// <summary>
        /// The tray's exit code endpoint (TrayWcfNotificationHost) of the same suffix
        /// </summary>
        private const string ClientNotificationAddress = "net.pipe://localhost/WCFServices/SoltaRio_ClientNotification/{0}/ClientNotificationWcfService";

        private readonly object _sync = new object();
        private readonly int _highestInstNum;
        private readonly IProcessesSettings _settings;
        private readonly ILogManager _logManager;
        private readonly List<ReturnCodeInfo> _returnCodes = new List<ReturnCodeInfo>();
        private List<Proc> _procs = new List<Proc>();
        private ManualResetEvent _stopChecking;

        public ProcessesManager(int highestInstNum, IProcessesSettings settings, ILogManager logManager)
        {
            _highestInstNum = highestInstNum;
            _settings = settings;
            _logManager = logManager;
        }

        private string Suffix => _settings.GlobalSettings?.Suffix;

        #region IManager

        public void Start()
        {
            lock (_sync)
            {
                CreateProcs();
                foreach (var proc in _procs.Where(x => x.ShouldBeRunning))
                    StartProc(proc);
                // a thread of its own: the process output readers and the pipe listeners hold pool threads
                _stopChecking = new ManualResetEvent(false);
                new Thread(CheckProcs) { IsBackground = true, Name = "ProcessesCheck" }.Start(_stopChecking);
            }
        }

        /// <summary>
        /// Stops the processes but keeps their wanted state, so the next start restores it.
        /// </summary>
        public void Stop()
        {
            lock (_sync)
            {
                _stopChecking?.Set();
                _stopChecking = null;
                foreach (var proc in _procs)
                    StopProc(proc);
            }
        }

        public void Restart()
        {
            lock (_sync)
            {
                foreach (var proc in _procs)
                    StopProc(proc);
                foreach (var proc in _procs.Where(x => x.ShouldBeRunning))
                    StartProc(proc);
            }
        }

        public void Pause()
        {
            Stop();
        }

        public void Continue()
        {
            Start();
        }

        #endregion

        #region processes

        /// <summary>
        /// Builds the processes from the fixed settings; without autostart none should run until a
        /// client starts it.
        /// </summary>
        private void CreateProcs()
        {
            var candidates = _settings.ToProcCandidates(_highestInstNum, _logManager.WriteError);
            var userSettings = _settings.GetUserSettings();
            foreach (var candidate in candidates)
            {
                var userSetting = userSettings.FirstOrDefault(x => x.Name == candidate.Name && x.InstanceNumber == candidate.InstanceNumber);
                candidate.ShouldBeRunning = _settings.Autostart && (userSetting?.IsRunning ?? true);
            }
            _procs = candidates.Select(x => new Proc(x, _logManager, Suffix)).ToList();
            _logManager.WriteInfo($"Processes configured: {_procs.Count}");
        }

        private ProcInfo StartProc(Proc proc)
        {
            try
            {
                return proc.Start(true);
            }
            catch (ProcException ex)
            {
                _logManager.WriteError(ex.Message + " " + ex.InnerException?.Message);
                return ErrorInfo(proc, ex);
            }
        }

        private ProcInfo StopProc(Proc proc)
        {
            try
            {
                return proc.Stop();
            }
            catch (ProcException ex)
            {
                _logManager.WriteError(ex.Message + " " + ex.InnerException?.Message);
                return ErrorInfo(proc, ex);
            }
        }

        private static ProcInfo ErrorInfo(Proc proc, ProcException ex)
        {
            return new ProcInfo
            {
                ProcName = proc.Name,
                InstanceNumber = proc.InstanceNumber,
                ShouldBeRunning = proc.ShouldBeRunning,
                HasError = true,
                ErrorInfo = new ErrorInfo { ErrorText = ex.Message, IsUserFriendly = ex.IsUserFriendly }
            };
        }

        /// <summary>
        /// Restarts every process that should run and has exited. Errors are counted by the
        /// process and shown with its next info.
        /// </summary>
        private void CheckProcs(object stopChecking)
        {
            var stop = (ManualResetEvent)stopChecking;
            while (!stop.WaitOne(CheckIntervalMs))
            {
                lock (_sync)
                {
                    if (stop.WaitOne(0)) return;
                    foreach (var proc in _procs.Where(x => x.ShouldBeRunning))
                    {
                        try
                        {
                            proc.EnsureRunning(true);
                        }
                        catch (ProcException ex)
                        {
                            _logManager.WriteError(ex.Message);
                        }
                    }
                }
            }
        }

        private ProcInfo GetProcInfo(Proc proc)
        {
            var error = proc.FlushRepeatingErrorsInfo();
            return new ProcInfo
            {
                ProcId = proc.CurrentId,
                ProcName = proc.Name,
                IsRunning = proc.CurrentId != 0 && proc.CurrentId.GetProcess() != null,
                ShouldBeRunning = proc.ShouldBeRunning,
                InstanceNumber = proc.InstanceNumber,
                StartTime = proc.StartTime,
                PortNumber = proc.PortNumber,
                ProjInfo = proc.ProjInfo,
                VirtualMemory = proc.VirtualMemory,
                NumThreads = proc.NumThreads,
                HasError = error != null,
                ErrorInfo = error
            };
        }

        private ProcInfo[] GetProcessesInfo()
        {
            return _procs.Select(GetProcInfo).ToArray();
        }

        /// <summary>
        /// Exit codes are handed out once: each poll gets those recorded since the previous one.
        /// </summary>
        private ReturnCodeInfo[] TakeReturnCodes()
        {
            lock (_returnCodes)
            {
                var res = _returnCodes.ToArray();
                _returnCodes.Clear();
                return res;
            }
        }

        private ProcessesInfoResponse GetProcessesInfoResponse()
        {
            return new ProcessesInfoResponse
            {
                ProcessesInfo = GetProcessesInfo(),
                ReturnCodeInfos = TakeReturnCodes(),
                IsWorkFolderValid = WorkFolderHelper.CheckWorkFolder(_settings.WorkFolder)
            };
        }

        #endregion

        #region requests

        public ProcessesInfoResponse HandleRequestResponse(ProcessesInfoRequest request)
        {
            lock (_sync)
                return GetProcessesInfoResponse();
        }

        public InitProcessesWindowResponse HandleRequestResponse(InitProcessesWindowRequest request)
        {
            lock (_sync)
                return new InitProcessesWindowResponse { ProcessesInfo = GetProcessesInfo(), ReturnCodeInfos = TakeReturnCodes() };
        }

        /// <summary>
        /// Starts or stops one instance and remembers the wanted state in the user settings.
        /// </summary>
        public ChangeProcStateResponse HandleRequestResponse(ChangeProcStateRequest request)
        {
            lock (_sync)
            {
                var proc = _procs.FirstOrDefault(x => x.Name == request.ProcName && x.InstanceNumber == request.InstanceNumber);
                if (proc == null)
                    return new ChangeProcStateResponse();

                proc.ShouldBeRunning = request.NewState;
                if (request.NewState)
                {
                    _settings.EnsureStarted(proc.Name, proc.InstanceNumber);
                    return new ChangeProcStateResponse { ProcInfo = StartProc(proc) };
                }
                _settings.EnsureStopped(proc.Name, proc.InstanceNumber);
                return new ChangeProcStateResponse { ProcInfo = StopProc(proc) };
            }
        }

        public ProcessesInfoResponse HandleRequestResponse(StartAllRequest request)
        {
            lock (_sync)
            {
                foreach (var proc in _procs)
                {
                    proc.ShouldBeRunning = true;
                    _settings.EnsureStarted(proc.Name, proc.InstanceNumber);
                    StartProc(proc);
                }
                return GetProcessesInfoResponse();
            }
        }

        public ProcessesInfoResponse HandleRequestResponse(StopAllRequest request)
        {
            lock (_sync)
            {
                foreach (var proc in _procs)
                {
                    proc.ShouldBeRunning = false;
                    _settings.EnsureStopped(proc.Name, proc.InstanceNumber);
                    StopProc(proc);
                }
                return GetProcessesInfoResponse();
            }
        }

        public ProcessesInfoResponse HandleRequestResponse(RestartAllRequest request)
        {
            Restart();
            lock (_sync)
                return GetProcessesInfoResponse();
        }

        public GetSettingsResponse HandleRequestResponse(GetSettingsRequest request)
        {
            return new GetSettingsResponse
            {
                CurrentSettings = new SettingsInfo
                {
                    Autostart = _settings.Autostart,
                    InstanceCount = _settings.InstanceCount,
                    WorkFolder = _settings.WorkFolder,
                    MplcArgs = _settings.MplcArgs
                }
            };
        }

        /// <summary>
        /// With ResetProcesses the processes are stopped and built again from the new settings
        /// (the instance count may have changed) and the new list is returned.
        /// </summary>
        public SetSettingsResponse HandleRequestResponse(SetSettingsRequest request)
        {
            lock (_sync)
            {
                try
                {
                    var newSettings = request.NewSettings;
                    if (request.SaveOnServiceSide && newSettings != null)
                    {
                        _settings.Autostart = newSettings.Autostart;
                        _settings.InstanceCount = newSettings.InstanceCount;
                        _settings.WorkFolder = newSettings.WorkFolder;
                        _settings.MplcArgs = newSettings.MplcArgs;
                    }
                    if (!request.ResetProcesses)
                        return new SetSettingsResponse { Success = true };

                    foreach (var proc in _procs)
                        StopProc(proc);
                    CreateProcs();
                    foreach (var proc in _procs.Where(x => x.ShouldBeRunning))
                        StartProc(proc);
                    return new SetSettingsResponse
                    {
                        Success = true,
                        IsProcessesUpdated = true,
                        NewProcessesInfo = GetProcessesInfo(),
                        ReturnCodeInfos = TakeReturnCodes()
                    };
                }
                catch (Exception ex)
                {
                    _logManager.WriteError("Error setting settings: " + ex.Message);
                    return new SetSettingsResponse { Success = false };
                }
            }
        }

        /// <summary>
        /// Fills the asked temporary folder with the service logs and the listed app-data folders
        /// for an error report.
        /// </summary>
        public ErrorReportWorkFolderResponse HandleRequestResponse(ErrorReportWorkFolderRequest request)
        {
            var appRoamingPath = request.AppRoamingPath ?? _settings.GlobalSettings.AppRoamingPath;
            var tmpFolder = request.TmpFolderPath ?? $@"{appRoamingPath.TrimEnd('\\')}\{FolderNames.Temp}\{Guid.NewGuid():N}";
            Directory.CreateDirectory(tmpFolder);
            CopyFolder(_logManager.LogsFolderAbsolutePath, $@"{tmpFolder.TrimEnd('\\')}\ServiceLogs");
            foreach (var folder in request.AppDataFoldersOnlyToCopy ?? new string[0])
                CopyFolder($@"{appRoamingPath.TrimEnd('\\')}\{folder}", $@"{tmpFolder.TrimEnd('\\')}\{folder}");

            return new ErrorReportWorkFolderResponse
            {
                WorkFolder = _settings.WorkFolder,
                TmpFolder = tmpFolder,
                TargetFolder = $@"{appRoamingPath.TrimEnd('\\')}\{FolderNames.ErrorReports}",
                AppRoamingPath = appRoamingPath
            };
        }

        private static void CopyFolder(string source, string target)
        {
            if (!Directory.Exists(source)) return;
            Directory.CreateDirectory(target);
            foreach (var file in Directory.GetFiles(source))
            {
                // a log still open for writing is copied through a shared read
                using (var from = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (var to = File.Create(Path.Combine(target, Path.GetFileName(file))))
                    from.CopyTo(to);
            }
            foreach (var dir in Directory.GetDirectories(source))
                CopyFolder(dir, Path.Combine(target, Path.GetFileName(dir)));
        }

        /// <summary>
        /// The project of controller instance N lives in cfg and htdocs of its instance folder
        /// (see ProjInfoHelper); the client applies the rules itself.
        /// </summary>
        private string GetProjectWorkFolder(int instanceNumber)
        {
            lock (_sync)
                return _procs.FirstOrDefault(x => x.Name == ProjInfoHelper.ControllerProcName && x.InstanceNumber == instanceNumber)?.WorkFolder
                       ?? _settings.WorkFolder;
        }

        private static string[] ProjectFolders = { "cfg", "htdocs" };

        private static ProjectFolderDeleteRule[] GetDeleteRules(string workFolder, int instanceNumber)
        {
            var instanceFolder = ProjInfoHelper.GetInstanceFolder(workFolder, instanceNumber);
            return ProjectFolders.Select(x => new ProjectFolderDeleteRule { Destination = $@"{instanceFolder}\{x}", withSubFolders = true }).ToArray();
        }

        public ProjectDeleteFolderResponse HandleRequestResponse(ProjectDeleteFolderRequest request)
        {
            var workFolder = GetProjectWorkFolder(request.InstanceNumber);
            return new ProjectDeleteFolderResponse { Token = request.Token, DeleteRules = GetDeleteRules(workFolder, request.InstanceNumber) };
        }

        public ProjectExportFolderResponse HandleRequestResponse(ProjectExportFolderRequest request)
        {
            var workFolder = GetProjectWorkFolder(request.InstanceNumber);
            var instanceFolder = ProjInfoHelper.GetInstanceFolder(workFolder, request.InstanceNumber);
            return new ProjectExportFolderResponse
            {
                Token = request.Token,
                WorkFolder = workFolder,
                ExportRules = ProjectFolders.Select(x => new ProjectFolderExportRule { Name = x, Source = $@"{instanceFolder}\{x}", withSubFolders = true }).ToArray()
            };
        }

        public ProjectImportFolderResponse HandleRequestResponse(ProjectImportFolderRequest request)
        {
            var workFolder = GetProjectWorkFolder(request.InstanceNumber);
            var instanceFolder = ProjInfoHelper.GetInstanceFolder(workFolder, request.InstanceNumber);
            return new ProjectImportFolderResponse
            {
                Token = request.Token,
                WorkFolder = workFolder,
                DeleteRules = GetDeleteRules(workFolder, request.InstanceNumber),
                CopyRules = ProjectFolders.Select(x => new ProjectFolderCopyRule { Name = x, Destination = $@"{instanceFolder}\{x}" }).ToArray()
            };
        }

        public GetTestInfoResponse HandleRequestResponse(GetTestInfoRequest request)
        {
            lock (_sync)
            {
                var lines = _procs.Select(x => $"{x.Name} #{x.InstanceNumber}: id {x.CurrentId}, should run {x.ShouldBeRunning}, started {x.StartTime}");
                return new GetTestInfoResponse
                {
                    TestInfo = $"{_settings.GlobalSettings.ServiceName} {_settings.GlobalSettings.Version}; work folder {_settings.WorkFolder}\r\n" + string.Join("\r\n", lines)
                };
            }
        }

        #endregion

        #region exit codes

        /// <summary>
        /// Keeps the exit code for the next poll and forwards it to the tray of the same suffix
        /// (when no tray listens the forwarding fails quietly).
        /// </summary>
        public void HandleLocalEvent(ExitCodeInfo @event)
        {
            var info = @event.ReturnCodeInfo;
            _logManager.WriteInfo($"Process {info.ProcName} #{info.InstanceNumber} (id {info.ProcId}) exited with code {info.ReturnCode}: {info.ReturnCodeDescription}");
            lock (_returnCodes)
                _returnCodes.Add(info);
            Task.Run(() => ForwardReturnCode(info));
        }

        private void ForwardReturnCode(ReturnCodeInfo info)
        {
            var factory = new ChannelFactory<IWcfNotificationService>(new NetNamedPipeBinding(), string.Format(ClientNotificationAddress, info.Suffix));
            try
            {
                factory.CreateChannel().NotifyMplcReturnCode(info);
                factory.Close();
            }
            catch (Exception ex)
            {
                factory.Abort();
                _logManager.WriteDebugInfo("Exit code not forwarded: " + ex.Message);
            }
        }

        #endregion
    }
}
