/*
 * Runtime hub exposed to COM, whose single static instance is set by IRTManager.Init and cleared
 * by Done. Other runtime code reaches the project, scan manager, cycles, archives and services
 * through that instance. The host calls OnPrepareRuntime with successive stages, which create the
 * scan manager, feed RTCyclesInitializer, create the alarm manager and finally start the cycles
 * before raising PrepareRuntime. OnRollbackRuntime stops the cycles and marks shutdown before
 * raising RollbackRuntime. Runtime events become operator login and logout notifications, and
 * Process answers XML requests from other computers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.ComponentModel.Design;
using System.Xml.Serialization;
using AlvaVio.Library;
using SelbeLia.Common;
using SelbeLia.Common.Logging;
using SelbeLia.DB;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Archive;
using SelbeLia.RT.Statistic;
using SelbeLia.Services;
using SelbeLiaLib;

namespace SelbeLia.RT
{
    [ComVisible(true)]
    [Guid("AC3A182A-A3F4-4d8a-9A81-777CC001FE73")]
    public class RTManager : IRTManager, IServiceProvider, IRequestProcessor
    {
        public event PrepareRuntimeHandler PrepareRuntime;
        public event RollbackRuntimeHandler RollbackRuntime;

        /// <summary>
        /// Custom add/remove store handlers in plain lists, so they run in subscription order. A
        /// handler added twice runs twice, and remove takes out the first match.
        /// </summary>
        private readonly List<EventHandler> OperatorChangedEvents = new List<EventHandler>();
        private readonly List<EventHandler> OperatorLogoutEvents = new List<EventHandler>();
        private readonly List<EventHandler> OperatorAfterLogoutEvents = new List<EventHandler>();

        /// <summary>
        /// Set by Init and cleared by Done. Instance throws while it is null, whereas HasInstance
        /// and DirectInstance let callers check or read it without throwing.
        /// </summary>
        private static RTManager _instance;

        public readonly IServiceContainer Services = new DefaultServiceContainer();
        private IProjectHlp _project;
        private readonly RTManagerProperties _rtProperties = new RTManagerProperties();
        private
            ArchivesManager _archivesManager = new ArchivesManager();
        private readonly RTCyclesInitializer _cyclesInitializer = new RTCyclesInitializer();
        private CustomDataArchive _sysDataArchive;
        private RTCycles _rtCycles;
        private ScanManagerHlp _scanManager;
        private int _dllVersion;
        private uint _localeId;
        private bool _stoppingRuntime;
        /// <summary>
        /// Volatile so that a value written on one thread is seen by readers on other threads
        /// without a lock.
        /// </summary>
        private volatile bool _isDisabledPrint = false;

        public event EventHandler ChangeToMaster;
        public event EventHandler ChangingToMaster;
        public event EventHandler ChangeToSlave;

        public void OnChangeToMaster()
        {
            FireEvent(ChangeToMaster, false);
        }

        public void OnChangingToMaster()
        {
            FireEvent(ChangingToMaster, false);
        }

        public void OnChangeToSlave()
        {
            FireEvent(ChangeToSlave, false);
        }

        #region Методы
        private void FireEvent(MulticastDelegate eventToFire, bool throwException)
        {
            FireEvent(eventToFire, throwException, EventArgs.Empty);
        }

        /// <summary>
        /// Prepends this as the sender, so FireEvent(PrepareRuntime, true, state) invokes handlers
        /// as (this, state) and the two-argument overload passes (this, EventArgs.Empty). A caught
        /// exception that has an inner exception is rethrown as that inner exception; one without
        /// it goes no further.
        /// </summary>
        private void FireEvent(MulticastDelegate eventToFire, bool throwException, params object[] args)
        {
            try
            {
                object[] newArgs = new object[args.Length + 1];
                newArgs[0] = this;
                Array.Copy(args, 0, newArgs, 1, args.Length);
                FireEventHlp.FireEventWithArgs(throwException, eventToFire, newArgs);
            }
            catch (Exception ex)
            {
                if (ex.InnerException != null)
                {
                    throw ex.InnerException;
                }
            }
        }
        #endregion


        public static RTManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    throw new Exception("Доступ к RTManager возможен только в режиме исполнения или подготовке к нему");
                }
                return _instance;
            }
        }
        
        public static bool HasInstance
        {
            get { return _instance != null; }
        }

        /// <summary>
        /// Returns null instead of throwing when no runtime is active.
        /// </summary>
        public static RTManager DirectInstance
        {
            get { return _instance; }
        }

        public int DllVersion
        {
            get { return _dllVersion; }
        }
        
        public RTCycles RTCycles
        {
            get { return _rtCycles; }
        }

        public ArchivesManager ArchivesManager { get { return _archivesManager; } }

        public IProjectHlp Project
        {
            get { return _project; }
        }

        public CustomDataArchive RTSysDataArchive
        {
            get { return _sysDataArchive; }
        }

        public ThreadHolder ThreadHolder
        {
            get { return SelbeLiaHlp.Instance.ThreadHolder; }
        }

        public ScanManagerHlp ScanManager
        {
            get { return _scanManager; }
        }

        public RTManagerProperties RTProperties
        {
            get { return _rtProperties; }
        }

        public uint LocaleId
        {
            get { return _localeId; }
        }

        public LanguageIndex LanguageIndex
        {
            // The low 10 bits of a Windows locale ID are the primary language. 0x0409 & 0x3FF = 9
            // gives English, while 0x0419 gives 0x19 and any other value, including the initial 0,
            // gives Russian.
            get { return ((_localeId & 0x3FF) == 9) ? LanguageIndex.liEnglish : LanguageIndex.liRussian; }
        }

        public bool IsRussianLanguage
        {
            get { return LanguageIndex == LanguageIndex.liRussian; }
        }

        public bool StoppingRuntime
        {
            get { return _stoppingRuntime; }
        }

        public bool IsDisabledPrint
        {
            get { return _isDisabledPrint; }
            set { _isDisabledPrint = value; }
        }
        
        #region События
        public event EventHandler OperatorChanged
        {
            add { OperatorChangedEvents.Add(value); }
            remove { OperatorChangedEvents.Remove(value); }
        }

        public event EventHandler OperatorLogout
        {
            add { OperatorLogoutEvents.Add(value); }
            remove { OperatorLogoutEvents.Remove(value); }
        }

        public event EventHandler OperatorAfterLogout
        {
            add { OperatorAfterLogoutEvents.Add(value); }
            remove { OperatorAfterLogoutEvents.Remove(value); }
        }

        private void OnOperatorChanged()
        {
            foreach (var eventHandler in OperatorChangedEvents)
            {
                eventHandler(this, EventArgs.Empty);
            }
        }

        private void OnOperatorLogout()
        {
            foreach (var eventHandler in OperatorLogoutEvents)
            {
                eventHandler(this, EventArgs.Empty);
            }
        }

        private void OnOperatorAfterLogout()
        {
            foreach (var eventHandler in OperatorAfterLogoutEvents)
            {
                eventHandler(this, EventArgs.Empty);
            }
        }
        #endregion

        public void ReportError(string message)
        {
            ScanManager.ErrorTracer.ReportError(message, true);
        }

        /// <summary>
        /// Always throws InvalidOperationException carrying the message.
        /// </summary>
        public void ThrowStartError(string message)
        {
            throw new InvalidOperationException(message);
        }

        public void ReportMessage(string message)
        {
            ScanManager.ErrorTracer.ReportError(message, false);
        }

        /// <summary>
        /// Checks master mode first, so a slave that is not in runtime reports the master error.
        /// </summary>
        public void CheckMaster()
        {
            if (!ScanManager.MasterMode)
            {
                throw new InvalidOperationException("Система не в режиме MASTER");
            }
            if (!SelbeLiaHlp.Instance.RuntimeStarted)
            {
                throw new InvalidOperationException("Система не в режиме RT");
            }
        }

        /// <summary>
        /// Returns silently outside runtime and preparation. A failure on one computer is traced so
        /// that the remaining connected computers still receive the request.
        /// </summary>
        public void SendRequestToConnectedComps(string service, string request)
        {
            if (!SelbeLiaHlp.Instance.InRuntimeOrPrepareMode)
            {
                return;
            }
            foreach (var comp in _project.Computers)
            {
                if (comp != _project.CurrentComputer && comp.RTComputer.Connected)
                {
                    try
                    {
                        comp.RTComputer.ProcessRequest(service, request);
                    }
                    catch (Exception ex)
                    {
                        TimedTrace.WriteException(false, ex, "SendRequestToConnectedComps", comp.Name,
                                                    service, request);
                    }
                }
            }
        }

        public void DoSystemAction(ESysActionType command, string param = null, int nParam = 0)
        {
            _project.Project.DoSystemAction(command, param, nParam);
        }

        public void Relogon(string user = null, string password = null)
        {
            _project.Project.Relogon(user, password);
        }

        #region Implementation of IRTManager
        /// <summary>
        /// _instance is set before services, cycles and InitRuntime so that code they run can use
        /// Instance. _rtCycles exists before the OnPrepareRuntime stages add cycles to it.
        /// </summary>
        void IRTManager.Init(object project)
        {
            IDebugManagerEx2 debugManager = null;
            try
            {
                debugManager = Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("8CB9E815-9580-449C-A624-87E4E4F3F0CA"))) as IDebugManagerEx2;
            }
            catch (Exception ex)
            {
                // The debug manager class is not registered: it is missing, as the summary says.
                TimedTrace.WriteException(false, ex);
            }
            // The version is 0 when the debug manager can't be created or isn't an
            // IDebugManagerEx2, because the as cast then yields null.
            _dllVersion = debugManager == null ? 0 : debugManager.Version;
            _project = IProjectHlp.FromIProject((IProject) project);
            _instance = this;
            // Registered under its runtime type via AddService(object).
            AddService(this);
            AddService(typeof(IStatisticService), new StatisticService(this));
            TimedTrace.ResetSources();
            _rtCycles = new RTCycles();
            ChannelManager.Instance.OnStartRuntime();
            _project.InitRuntime();
        }

        public void Start()
        {
        }

        /// <summary>
        /// Stage-specific work runs first, then RollbackRuntime subscribers receive the same stage.
        /// </summary>
        public void OnRollbackRuntime(ERollbackRuntimeState state)
        {
            switch (state)
            {
                case ERollbackRuntimeState.rrsBeforeStopThreads:
                    _rtCycles.Stop();
                    _project.DisposeAlarmManager();
                    break;
                case ERollbackRuntimeState.rrsStopRuntime:
                    // Stays true until the next prsInitRuntime resets it.
                    _stoppingRuntime = true;
                    break;
                case ERollbackRuntimeState.rrsDoneRuntime:
                    _project.GetService<IDBDriversService>().ClearCache();
                    break;
            }
            
            FireEvent(RollbackRuntime, true, state);
        }

        /// <summary>
        /// At prsInitRuntime the scan manager and logging are set up before the initializer handles
        /// that stage. At prsStartRuntime the initializer adds COM statistics before
        /// _rtCycles.Start locks the cycle set.
        /// </summary>
        public void OnPrepareRuntime(EPrepareRuntimeState state)
        {
            if (state == EPrepareRuntimeState.prsInitRuntime)
            {
                _scanManager = new ScanManagerHlp(_project.Project.ScanManager, this);
                LogManager.ToRuntime(_project);
                _stoppingRuntime = false;
            }
            
            _cyclesInitializer.Initialize(state);
            
            switch (state)
            {
                case EPrepareRuntimeState.prsInitRuntime:
                    _localeId = _project.Scale.RTLocaleId;
                    break;
                case EPrepareRuntimeState.prsAfterSetConnections:
                    _project.CreateAlarmManager();
                    break;
                case EPrepareRuntimeState.prsBeforeStart:
                    PrepareDocActions();
                    break;
                case EPrepareRuntimeState.prsStartRuntime:
                    _rtCycles.Start();
                    break;
            }
            FireEvent(PrepareRuntime, true, state);
        }

        private void PrepareDocActions()
        {
        }

        public void Stop()
        {
        }

        /// <summary>
        /// Cleanup runs only when cycles exist. An exception there is traced and skips the rest of
        /// that block, but the scan manager is still disposed and the instance still cleared. A
        /// second call finds both fields null and only clears the instance again.
        /// </summary>
        public void Done()
        {
            if (_rtCycles != null)
            {
                try
                {
                    _project.DoneRuntime();
                    // The container is disposed only if it implements IDisposable.
                    var disposable = Services as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                    _rtCycles.Dispose();
                    _rtCycles = null;
                    _archivesManager.Dispose();
                    _archivesManager = null;
                    if (_sysDataArchive != null)
                    {
                        _sysDataArchive.Dispose();
                        _sysDataArchive = null;
                    }
                }
                catch (Exception e)
                {
                    TimedTrace.WriteException(e);
                }
            }
            if (_scanManager != null)
            {
                _scanManager.Dispose();
                _scanManager = null;
            }
            _instance = null;
            TimedTrace.ResetSources();
        }
        
        /// <summary>
        /// Other event types are ignored.
        /// </summary>
        public void OnRuntimeEvent(ERuntimeEventType eventType, string bstrData)
        {
            switch (eventType)
            {
                case ERuntimeEventType.retAfterLogin:
                    OnOperatorChanged();
                    break;
                case ERuntimeEventType.retBeforeLogout:
                    OnOperatorLogout();
                    break;
                case ERuntimeEventType.retAfterLogout:
                    OnOperatorAfterLogout();
                    break;
            }
        }

        #endregion

        #region Implement IServiceProvider

        public object GetService(Type serviceType)
        {
            return Services.GetService(serviceType);
        }

        /// <summary>
        /// A missing reference-type service yields null; the cast throws for a missing value type.
        /// </summary>
        public T GetService<T>()
        {
            return (T)Services.GetService(typeof(T));
        }

        public void AddService(object service)
        {
            if (service == null)
            {
                throw new ArgumentNullException();
            }
            // Registers the object under its concrete runtime type, not under any interface.
            AddService(service.GetType(), service);
        }

        public void AddService(Type serviceType, object service)
        {
            if (service == null)
            {
                throw new ArgumentNullException();
            }
            Services.AddService(serviceType, service);
        }
        #endregion
        /// <summary>
        /// The request XML carries Type and Data attributes. Enum.TryParse is case-sensitive here
        /// and also accepts numeric strings such as "1". For Type="GetNewIDRange" Data="100", the
        /// 100 is parsed with int.Parse and the returned range is sent back as a string.
        /// </summary>
        public string Process(IProjectHlp project, string request)
        {
            var rq = XmlSerializerCache.LoadFromString<Request>(request);
            RequestType type;
            if (!Enum.TryParse(rq.Type, out type))
                throw new ArgumentException("Неподдерживаемый тип запроса " + rq.Type);
            switch (type)
            {
                case RequestType.GetNewIDRange:
                    return _scanManager.GetNewRemoteIDRange(-1,
                        int.Parse(rq.Data)).ToString();
                case RequestType.GetAssemblyVersionName:
                    return SelbeLiaHlp.Instance.AssemblyVersionName;
                default:
                    throw new ArgumentException("Неподдерживаемый тип запроса " + rq.Type);
            }
        }

        

        /// <summary>
        /// Both fields are serialized as XML attributes, not as elements.
        /// </summary>
        public class Request
        {
            [XmlAttribute]
            public string Type;
            [XmlAttribute]
            public string Data;
        }
        
        public enum RequestType
        {
            GetNewIDRange,
            GetAssemblyVersionName
        }

        /// <summary>
        /// These match FireEvent's argument layout: sender first, then the stage.
        /// </summary>
        public delegate void PrepareRuntimeHandler(RTManager sender, EPrepareRuntimeState state);
        public delegate void RollbackRuntimeHandler(RTManager sender, ERollbackRuntimeState state);
    }

}
