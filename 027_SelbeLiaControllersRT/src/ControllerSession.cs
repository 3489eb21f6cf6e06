/*
 * Runs one configured controller inside a project session. ToRuntime builds and initializes a
 * ControllerProxyFB, registers the session with the ProjectSession, attaches a real-time cycle,
 * alarm manager and subscribe-control driver, and forwards main-driver connection changes to the
 * project session. Start must follow ToRuntime, since it reads fields set there. ToDesign undoes
 * this setup and raises SessionEnded, and Dispose calls it.
 */
using System;
using SelbeLia.Common;
using FB;
using Controllers.RT;
using Controllers.Configuration;
using SelbeLia.Hlp;
using SelbeLia.Controllers.Services.ConfigurationService;

namespace SelbeLia.Controllers.RT
{
    public class ControllerSession: IDisposable, System.ComponentModel.INotifyPropertyChanged
    {
        ControllerConfiguration _config = null;
        global::Controllers.RT.ControllerProxyFB _proxyFB = null;
        ProjectSession _projectSession = null;
        Drivers.SubscribeControlDriver _subscribeControlDriver;
        public global::Controllers.RT.ControllerProxyFB ProxyFB { get { return _proxyFB; } }
        public event EventHandler SessionEnded;
        /// <summary>
        /// Raised by ToDesign only when a proxy existed, after that proxy is disposed.
        /// </summary>
        public void InvokeSessionEnded(EventArgs e) { if (SessionEnded != null) SessionEnded(this, e); }

        public ControllerSession(ControllerConfiguration config)
        {
            _config = config;
        }

        /// <summary>
        /// Null before ToRuntime and again after ToDesign.
        /// </summary>
        public RedundancyManager RedundancyManager { get { return _proxyFB == null ? null : _proxyFB.Manager; } }
        /// <summary>
        /// Reads RedundancyManager unchecked, so it is only usable while the session is in runtime.
        /// </summary>
        public ControllerState MainDriverState { get { return RedundancyManager.MainDriver.State; } }

        public ProjectSession ProjectSession { get { return _projectSession; } }
        public ControllerConfiguration Config { get { return _config; } }
        public Drivers.SubscribeControlDriver SubscribeControlDriver { get { return _subscribeControlDriver; } }

        public void ToRuntime(ProjectSession projectSession)
        {
            this._projectSession = projectSession;
            this._proxyFB = new global::Controllers.RT.ControllerProxyFB(_config.ControllerName, _config.Instance,
                new SelbeLia.Controllers.Adapters.Hlp.StandaloneProjectHlp(), 0);      // при включении в Runtime
            // Start names the cycle from this ID, e.g. ID 7 gives "Controller_7".
            _proxyFB.ControllerID = (int)(_config.ControllerInstance.Id);
            _proxyFB.Init(_config);
            _proxyFB.RecreatePinMap();
            projectSession.AddController(this);
            // The cycle is only created here; Start is what adds it to the project's cycle list.
            _proxyFB.RtCycle = new SelbeLia.Cycles.RTCycle(
                TimeSpan.FromMilliseconds(50),
                TimeSpan.FromMilliseconds(10),
                "Узел " + _config.ControllerName);
            _proxyFB.RtCycle.WorkOnlyInRT = false;
            _proxyFB.ToRuntimeController();
            _proxyFB.Manager.AlarmManager = new Services.ControllerManager.ControllerAlarmManager(this);
            // Bindings on ProxyFB are notified once the proxy is set up; ToDesign sends the same
            // notification after clearing it.
            this.NotifyPropertyChanged("ProxyFB");
            this._subscribeControlDriver = new Drivers.SubscribeControlDriver(this);
            // ToDesign removes this handler before the proxy is disposed.
            _proxyFB.Manager.MainDriver.ConnectionStateUpdated += OnConnectionStateUpdated;
        }

        private void OnConnectionStateUpdated(object sender, EventArgs eventArgs)
        {
            _projectSession.OnControllerStateUpdated();
        }

        public void Start()
        {
            // Needs ToRuntime first, otherwise _projectSession and _proxyFB are null.
            _projectSession.RTCycles.AddCycle(_proxyFB.RtCycle, "Controller_" + _proxyFB.ControllerID);
        }

        public void ToDesign()
        {
            // Teardown errors are traced with this session's name from ToString and not rethrown.
            try
            {
                if (_proxyFB != null)
                {
                    if (_proxyFB.RtCycle != null)
                        _projectSession.RTCycles.RemoveCycle(_proxyFB.RtCycle);
                    _projectSession.RemoveController(this);
                    if (_proxyFB.Manager != null)
                        _proxyFB.Manager.MainDriver.ConnectionStateUpdated -= OnConnectionStateUpdated;
                    _proxyFB.ToDesignController();
                    _proxyFB.Dispose();
                    // Clearing the field makes later calls skip this block, so SessionEnded fires
                    // once per runtime session.
                    _proxyFB = null;
                    this.NotifyPropertyChanged("ProxyFB");
                    InvokeSessionEnded(EventArgs.Empty);
                }
                if (_subscribeControlDriver != null)
                {
                    _subscribeControlDriver.Dispose();
                    _subscribeControlDriver = null;
                }
            }
            catch(Exception ex)
            {
                AlvaVio.Library.TimedTrace.WriteException(ex, "Ошибка остановки " + this);
            }
        }

        public ControllerPin GetGlobalPin(AlvaVio.Framework.Core.DataModel.Instances.ItemInstance item, bool output)
        {
            if (_proxyFB == null)
                return null;

            GlobalPinDef globalPin = _config.FindGlobalPin(item, output);
            if (globalPin != null)
                return (ControllerPin)_proxyFB.GlobalGroup[_config.GetPinIndex(globalPin)];
            return null;
        }
        public ControllerPin GetGlobalPin(AlvaVio.Framework.Core.DataModel.Instances.ItemInstance item)
        {
            // Output pins win; the input lookup runs only when no output pin exists, and null is
            // returned if neither does.
            ControllerPin rezPin = this.GetGlobalPin(item, true);
            if (rezPin != null)
                return rezPin;
            return this.GetGlobalPin(item, false);
        }

        public override string ToString()
        {
            if (_config == null)
                return "<null>";
            return _config.ControllerName;
        }

        #region чистка
        public void Dispose()
        {
            // ToDesign null-checks its fields, so calling it and then Dispose runs the teardown
            // once.
            ToDesign();
        }

        #endregion

        #region INotifyPropertyChanged Members
        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(String name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(name));
        }
        #endregion
    }
}
