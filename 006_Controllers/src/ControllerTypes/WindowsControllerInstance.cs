/*
 * Controller instance that runs a runtime executable as a local emulator session. ToRuntime starts
 * a session only when autostart is on and an upper-scan Ethernet port has a local address. The
 * session is built from the located exe, a working directory per project and node, the UDP port
 * and a dated log file. Connection-state changes then drive restarts after a long disconnect,
 * while IgnoreConnectionErrors hides errors during the startup window. ToDesign disposes only a
 * session this instance created itself.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using SelbeLia.Common;
using SelbeLia.Hlp;
using SelbeLia.RT;

using FB;
using FB.TreeStruct;

using AlvaVio.Library;
using AlvaVio.Library.IO.Limited;
using AlvaVio.Library.Network;

using SelbeLia.Inheritance;

using Controllers.Ports;
using Controllers.RT;
using Controllers.RT.Commands;
using Controllers.RT.UDP;
using Controllers.RT.Emulator;

#pragma warning disable 0169
#pragma warning disable 0649

namespace Controllers.ControllerTypes
{
    [Serializable, TypeConverter(typeof(PropDispNameTypeConverter))]
    public class WindowsControllerInstance : VariablePortsInstance
    {
        /// <summary>
        /// 10 * 1024 * 1024 = 10,485,760 bytes.
        /// </summary>
        public const int MaxLogFileLength = 10 * 1024 * 1024;
        public const string ProcessFileNameMplc = @"MasterPLC\WIN32\mplc.exe";

        [NonSerialized]
        protected bool _local;
        [NonSerialized]
        private LimitedStreamWriter _logStream;
        /// <summary>
        /// Read by the field initializer below, so each new instance takes the value this static
        /// holds when the instance is constructed.
        /// </summary>
        public static ShowTerminalWindowMode DefaultShowTerminalWindowMode;

        private ShowTerminalWindowMode _showTerminalWindowMode = DefaultShowTerminalWindowMode;
        private bool? _autostartPLCInt = true;
        /// <summary>
        /// A null timeout reads back as 60 seconds in RestartPLCTimeout.
        /// </summary>
        private int? _restartPLCTimeout;

        [NonSerialized]
        private EmulatorSession _session;
        [NonSerialized]
        private bool _disposeSession;

        /// <summary>
        /// Startup window of 30 seconds used by IgnoreConnectionErrors.
        /// </summary>
        protected readonly TimeSpan StartupProcessTime = new TimeSpan(0, 0, 30);
        /// <summary>
        /// DateTime.MinValue means no disconnect is being timed.
        /// </summary>
        [NonSerialized]
        private DateTime _lastDisconnectTime = DateTime.MinValue;

        public WindowsControllerInstance(string typeID)
            :base(typeID)
        {
            //Настройки времени по умолчанию
            TimeSyncMethod = TimeSyncMethod.None;
        }

        [DisplayName("Отображение отладочных сообщений")]
        [Category("Управление выполнением")]
        public ShowTerminalWindowMode ShowTerminalWindowMode
        {
            get
            {
                return _showTerminalWindowMode; 
            }
            set
            {
                _showTerminalWindowMode = value;
            }
        }

        [DisplayName("Автозапуск исполнительной системы")]
        [Category("Управление выполнением")]
        [RefreshProperties(RefreshProperties.All)]
        public virtual bool AutostartPLC
        {
            get 
            { 
                return !_autostartPLCInt.HasValue || _autostartPLCInt.Value; //// Для старых версий FB показываем включенный автостарт  
            }
            set
            {
                _autostartPLCInt = value;
            }
        }

        [DisplayName("Задержка перезапуска исполнительной системы (с)")]
        [Category("Управление выполнением")]
        [BrowsableProperty("AutostartPLC")]
        public virtual int RestartPLCTimeout
        {
            get
            {
                return _restartPLCTimeout == null ? 60 : _restartPLCTimeout.Value;
            }
            set
            {
                _restartPLCTimeout = value;
            }
        }

        public override void ToRuntime()
        {
            try
            {
                // Steps run in order: autostart enabled, port is local, session available, then
                // start. Any exception is traced and not rethrown, so a failed start does not stop
                // the switch to runtime.
                if (!AutostartPLC) return;

                _local = IsLocal;

                if (!_local)
                {
                    return;
                }

                // A session attached earlier through the Session setter is reused, and
                // CreateSession is not called.
                if (_session == null && !CreateSession())
                {
                    return;
                }

                Session.Name = Name;
                Session.Start();

            }
            catch (Exception e)
            {
                TimedTrace.WriteException(false, e);
            }
        }

        protected virtual bool CreateSession()
        {
            var pathToExe = PathToExe;
            // PathToExe returns string.Empty when no executable is found, and then no session is
            // created.
            if (pathToExe == string.Empty) return false;

            // Marks the session as owned here, so ToDesign disposes it. Assigning through Session
            // also calls OnSessionAttached.
            _disposeSession = true;
            Session = new EmulatorSession
                          {
                              PathToExe = pathToExe,
                              WorkingDirectory = GetWorkingDirectory(pathToExe),
                              UDPRemotePort = UDPRemotePort,
                              LogFileName = GetLogFileName(),
                              ShowTerminalWindowMode = _showTerminalWindowMode,
                          };
            return true;
        }

        public bool IsLocal
        {
            get
            {
                // True if any Ethernet port among the upper scan driver ports has a local IP
                // address; false when there are no such ports.
                return GetPortForUpperScanDriver().OfType<EthernetInstance>().Any(instance => IPAddressHlp.IsLocalAddress(instance.GetIPAddress(false)));
            }
        }

        [Browsable(false)]
        public string PathToExe
        {
            get
            {
                // The copy under the project's config location wins over the one under
                // ProgramConfigPath. With the default ProcessFileName, both candidates end in
                // MasterPLC\WIN32\mplc.exe. If neither exists, the result is empty.
                string fileName = ProcessFileName;
                string execFile = Path.Combine(ProgramConfigPath, fileName);
                string sExecFile = HostObject!=null ? Path.Combine(((VavFolder)HostObject).HostTreeItem.Project.ConfigLocation, fileName) : null;
                string fileToStart = string.Empty;

                if (!string.IsNullOrEmpty(sExecFile) && File.Exists(sExecFile))
                {
                    fileToStart = sExecFile;
                }
                else if (File.Exists(execFile))
                {
                    fileToStart = execFile;
                }

                return fileToStart;
            }
        }

        protected virtual int DefaultUDPRemotePort
        {
            get
            {
                return 30550;
            }
        }

        [Browsable(false)]
        public override int UDPRemotePort
        {
            get
            {
                // A created session's port wins. Otherwise a base value of 30550 is replaced by
                // DefaultUDPRemotePort, which derived types can override; other configured values
                // pass through.
                if (_session != null)
                {
                    return _session.UDPRemotePort;
                }
                var remotePort = base.UDPRemotePort;
                return remotePort == 30550 ? DefaultUDPRemotePort : remotePort;
            }
        }

        protected virtual string GetLogFileName()
        {
            // Builds StatisticFolder\<project display name>\log_(<node name>)_yy_MM_dd.txt, with
            // the date taken when the session is created.
            return Path.Combine(Path.Combine(Locations.StatisticFolder, RTManager.Instance.Project.DisplayName),
                                "log_(" + ((VavFolder)HostObject).HostTreeItem.Name + ")_" +
                                DateTime.Now.ToString("yy_MM_dd") + ".txt");
        }

        public override void ToDesign()
        {
            // Only a session created by CreateSession is disposed; a session attached from
            // elsewhere is left alone.
            if (_disposeSession)
            {
                _disposeSession = false;
                if (_session != null)
                {
                    _session.Dispose();
                    _session = null;
                }
            }
        }

        protected virtual string ProcessFileName
        {
            get
            {
                return ProcessFileNameMplc;
            }
        }

        public virtual string GetWorkingDirectory(string pathToExe)
        {
            string workingDir;
            //Для мульти копий лучше не трогать рабочую директорию, иначе будут проблемы соверменто запущеных контроллеров
            if (HostObject != null && ((VavFolder)HostObject).HostTreeItem != null)
            {
                // The path includes the project and node names, as in
                // <WorkingFolder>\Config\MasterPLC\WIN32\<project>\<node>, so that copies running
                // at the same time do not share a folder. The directory is created if missing.
                workingDir = Path.Combine(ApplicationHlp.WorkingFolder,
                                          "Config\\" + Path.GetDirectoryName(ProcessFileName),
                                          ((VavFolder)HostObject).HostTreeItem.Project.Name,
                                          ((VavFolder)HostObject).HostTreeItem.Name);
            }
            else
            {
                // дизайнерсий контроллер, можно не аккуратно использовать рабочую директорию
                workingDir = Path.Combine(ApplicationHlp.WorkingFolder,
                                         "Config\\" + Path.GetDirectoryName(ProcessFileName));
            }
            Directory.CreateDirectory(workingDir);
            return workingDir;
        }

        protected virtual string ProgramConfigPath
        {
            get
            {
                return Locations.ProgramConfigPath;
            }
        }

        public override void OnChangeConnectionState(bool newState, bool oldState)
        {
            // Only acts for a local instance that has a session.
            if (!_local || _session == null) return;

            if (newState)
            {
                // Reconnecting stops the startup timer and clears the disconnect clock.
                _session.StartTimer.Stop();

                _lastDisconnectTime = DateTime.MinValue;
            }
            else
            {
                // The first disconnect notice only records the time. A later notice restarts the
                // session once the gap exceeds RestartPLCTimeout. With a timeout of 60, notices at
                // t=0 and t=61 s cause a restart, and the clock resets to t=61 so the next restart
                // waits another full timeout. No restart happens without a further notice.
                if (_lastDisconnectTime == DateTime.MinValue)
                {
                    _lastDisconnectTime = DateTime.UtcNow;
                }
                else
                {
                    if (DateTime.UtcNow - _lastDisconnectTime > TimeSpan.FromSeconds(RestartPLCTimeout))
                    {
                        TimedTrace.WriteTimed("Restert PLC {0} (DisconnectTime={1} Timeout={2})", Name, DateTime.UtcNow - _lastDisconnectTime, RestartPLCTimeout);
                        _lastDisconnectTime = DateTime.UtcNow;

                        _session.Restart();
                    }
                }
            }
        }

        [Browsable(false)]
        public override bool UseRedundancy
        {
            // Redundancy is always off for this type, and assignments are ignored; HotRestart
            // below likewise always reads true.
            get
            {
                return false;
            }
            set
            {
            }
        }

        [Browsable(false)]
        public override string ArchiveStorePlace
        {
            get
            {
                return base.ArchiveStorePlace;
            }
            set
            {
                base.ArchiveStorePlace = value;
            }
        }

        [Browsable(false)]
        public override string RestartStorePlace
        {
            get
            {
                return base.RestartStorePlace;
            }
            set
            {
                base.RestartStorePlace = value;
            }
        }

        [Browsable(false)]
        public override bool HotRestart
        {
            get
            {
                return true;
            }
            set
            {
            }
        }

        [Browsable(false), XmlIgnore]
        public EmulatorSession Session
        {
            get
            {
                return _session;
            }
            // OnSessionAttached runs only for a non-null session; clearing the session calls no
            // hook.
            set
            {
                _session = value;
                if (value != null)
                {
                    OnSessionAttached();
                }
            }
        }

        protected virtual void OnSessionAttached()
        {

        }

        public override bool IgnoreConnectionErrors
        {
            get
            {
                // While the session's start timer runs, connection errors are ignored for up to
                // StartupProcessTime. After that, the timer is stopped, a hang dump is created and
                // false is returned once; later reads fall back to the base value.
                if (_session != null && _session.StartTimer.Started)
                {
                    if (_session.StartTimer.CurrentDuration > StartupProcessTime)
                    {
                        _session.StartTimer.Stop();
                        _session.CreateHangupDump();
                        return false;
                    }
                    return true;
                }
                return base.IgnoreConnectionErrors;
            }
        }
    }
}
