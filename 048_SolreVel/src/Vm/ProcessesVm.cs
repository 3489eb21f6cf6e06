using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using SolreVel.Bus;
using SolreVel.Common;
using SolreVel.Interfaces;
using SolreVel.LocalEvents;
using SolreVel.Notifications;
using SolreVel.SelfContainedCommands;
using SoltaRio.Shared.Dtos.Common;
using SoltaRio.Shared.Dtos.Processes;

namespace SolreVel.Vm
{
    /// <summary>
    /// Модель вида окна процессов: строки процессов из ответов службы, команды запуска и остановки
    /// всех процессов, опрос службы с заданным периодом. Регистрируется на TrayBus окном.
    /// </summary>
    public class ProcessesVm : INotifyPropertyChanged, IDisposable, IInfoMessageCommand,
        IResponseHandler<ProcessesInfoResponse>, IResponseHandler<InitProcessesWindowResponse>,
        IResponseHandler<ChangeProcStateResponse>, IResponseHandler<ErrorResponse>,
        INotificationHandler<ReturnCodeInfo>, INotificationHandler<BusyNotification>,
        INotificationHandler<MessageNotification>, INotificationHandler<NginxStateLocalRequestNotification>
    {
        private readonly string _token;
        private readonly Timer _pollTimer;
        private readonly List<OpenHmiCommand> _hmiCommands = new List<OpenHmiCommand>();
        private string _serviceStateMessage;

        public ObservableCollection<ProcVm> Procs { get; } = new ObservableCollection<ProcVm>();

        public VmCommand StartAllCommand { get; private set; }
        public VmCommand StopAllCommand { get; private set; }
        public VmCommand RestartAllCommand { get; private set; }

        private bool _IsBusy;

        public bool IsBusy
        {
            get { return _IsBusy; }
            set
            {
                _IsBusy = value;
                RaisePropertyChanged(nameof(IsBusy));
            }
        }

        private string _Message;

        public string Message
        {
            get { return _Message; }
            set
            {
                _Message = value;
                RaisePropertyChanged(nameof(Message));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        /// <summary>
        /// Asks the service for the first list at once and then for updates every milliseconds.
        /// </summary>
        public ProcessesVm(string token, int milliseconds)
        {
            _token = token;
            StartAllCommand = new VmCommand(x => TrayBus.Instance.Raise(new StartAllRequest { Token = _token }));
            StopAllCommand = new VmCommand(x => TrayBus.Instance.Raise(new StopAllRequest { Token = _token }));
            RestartAllCommand = new VmCommand(x => TrayBus.Instance.Raise(new RestartAllRequest { Token = _token }));

            TrayBus.Instance.Raise(new InitProcessesWindowRequest { Token = _token });
            _pollTimer = new Timer(x => TrayBus.Instance.Raise(new ProcessesInfoRequest { Token = _token }), null, milliseconds, milliseconds);
        }

        public void HandleResponse(InitProcessesWindowResponse response)
        {
            UpdateProcs(response.ProcessesInfo, response.ReturnCodeInfos);
        }

        public void HandleResponse(ProcessesInfoResponse response)
        {
            UpdateProcs(response.ProcessesInfo, response.ReturnCodeInfos);
            ShowServiceState(response.IsWorkFolderValid ? null : "Рабочая папка службы недоступна. Проверьте настройки.");
        }

        public void HandleResponse(ChangeProcStateResponse response)
        {
            if (response.ProcInfo != null) UpdateProc(response.ProcInfo);
        }

        /// <summary>
        /// A request of this window that the service channel failed to deliver.
        /// </summary>
        public void HandleResponse(ErrorResponse response)
        {
            if (response.Token == _token) ShowServiceState(response.ErrorInfo?.ErrorText);
        }

        /// <summary>
        /// Exit codes reach the rows here, whether pushed by the notification endpoint or carried by
        /// a processes answer.
        /// </summary>
        public void HandleNotification(ReturnCodeInfo info)
        {
            var proc = FindProc(info.ProcName, info.InstanceNumber);
            if (proc == null) return;
            proc.ReturnCode = info.ReturnCode;
            proc.ReturnCodeDescription = info.ReturnCodeDescription;
            proc.StopDateTime = info.StopTime;
            proc.StopTime = info.StopTime.ToString("dd.MM.yyyy HH:mm:ss");
        }

        public void HandleNotification(BusyNotification notification)
        {
            IsBusy = notification.DesiredIsBusy;
        }

        public void HandleNotification(MessageNotification notification)
        {
            ShowMessage(notification.Message);
        }

        public void HandleNotification(NginxStateLocalRequestNotification request)
        {
            request.Callback?.Invoke(Procs.Any(x => x.IsNginx && x.State == true));
        }

        public void ShowMessage(string message)
        {
            Message = message;
        }

        /// <summary>
        /// A good answer clears only the message the service's state put up, not a row's message.
        /// </summary>
        private void ShowServiceState(string message)
        {
            if (message != null || Message == _serviceStateMessage) Message = message;
            _serviceStateMessage = message;
        }

        /// <summary>
        /// Rows are matched by process name and instance number; rows the service no longer lists
        /// are removed and disposed.
        /// </summary>
        private void UpdateProcs(ProcInfo[] procInfos, ReturnCodeInfo[] returnCodeInfos)
        {
            if (procInfos == null) return;

            foreach (var stale in Procs.Where(p => !procInfos.Any(i => i.ProcName == p.ProcName && i.InstanceNumber == p.InstanceNumber)).ToArray())
            {
                Procs.Remove(stale);
                stale.Dispose();
            }

            foreach (var procInfo in procInfos)
            {
                UpdateProc(procInfo);
            }

            foreach (var returnCodeInfo in returnCodeInfos ?? new ReturnCodeInfo[0])
            {
                HandleNotification(returnCodeInfo);
            }
        }

        private void UpdateProc(ProcInfo info)
        {
            var proc = FindProc(info.ProcName, info.InstanceNumber);
            if (proc == null)
            {
                proc = new ProcVm(_token, this)
                {
                    ProcName = info.ProcName,
                    InstanceNumber = info.InstanceNumber
                };
                Procs.Add(proc);
                // One client command per instance number, shared by the rows of that instance.
                if (proc.IsMplc) proc.UpdateOpenHmiCommand(info.InstanceNumber, _hmiCommands);
            }

            proc.ProcId = info.ProcId;
            proc.PortNumber = info.PortNumber;
            proc.StartTime = info.StartTime?.ToString("dd.MM.yyyy HH:mm:ss");
            proc.VirtualMemory = (info.VirtualMemory / (1024 * 1024)) + " MB";
            proc.NumThreads = info.NumThreads.ToString();
            proc.Comment = info.HasError ? info.ErrorInfo?.ErrorText : null;
            proc.ProjectName = info.ProjInfo?.ProjectName;
            proc.ProjNodeName = info.ProjInfo?.NodeName;
            proc.Project = !string.IsNullOrEmpty(info.ProjInfo?.ProjectName) ? info.ProjInfo.ProjectName + " (" + info.ProjInfo.NodeName + ")" : null;
            proc.JsonString = info.ProjInfo?.JsonString;
            proc.State = info.IsRunning;
            if (proc.IsMplc) proc.RaiseCanExecuteProjectCommands();
        }

        private ProcVm FindProc(string procName, int instanceNumber)
        {
            return Procs.FirstOrDefault(x => x.ProcName == procName && x.InstanceNumber == instanceNumber);
        }

        private void RaisePropertyChanged(string name)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        public void Dispose()
        {
            _pollTimer.Dispose();
            foreach (var proc in Procs)
            {
                proc.Dispose();
            }
        }
    }
}
