/*
 * Owns the modem link of one controller driver. It asks the shared ModemManager for a connection,
 * follows the events of the modem it dials through, and tracks which modem is currently connected.
 * Connect only queues a request; ModemManager's cycle later calls StartDialing with a free modem,
 * and that modem's events lead to OnConnected or OnConnectingError. While a link is up, the
 * modem's disconnect and deinitialize events route to OnDisconnected, which clears the state and
 * notifies the base class. Most state changes, and the Connected and NeedToConnect properties the
 * driver polls, run under a lock on this instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Controllers.Ports;
using AlvaVio.Library;
using SelbeLia.Common.Events;

namespace Controllers.RT.Modem
{
    public class ModemConnectionManager : ConnectionManager
    {
        /// <summary>
        /// Modem carrying the current link, or null. Only OnConnected sets it and only
        /// OnDisconnected clears it.
        /// </summary>
        private RTModem _connectedModem;
        private DateTime _lastConnectTime;
        private DateTime _lastDisconnectTime;
        /// <summary>
        /// Minimum time after a disconnect before NeedToConnect asks again, from the protocol's
        /// OnPeriod in seconds.
        /// </summary>
        private TimeSpan _onPeriod;
        /// <summary>
        /// Minimum time between connection attempts, from the protocol's
        /// TimeoutForConnectionAttempts in seconds.
        /// </summary>
        private TimeSpan _timeoutForConnectionAttempts;
        private DateTime _lastConnectionAttempt;
        /// <summary>
        /// True from a requested disconnect until the modem reports the link closed. Meanwhile
        /// Connected is false and NeedToDisconnect answers false, so the disconnect is not
        /// requested twice.
        /// </summary>
        private bool _disconnecting;

        private int _controllerID;
        private ModemManager _modemManager;
        private List<RTModem> _modems = new List<RTModem>();
        /// <summary>
        /// Modem this manager is dialing through, or null. ModemManager skips managers that have
        /// one, so each manager has at most one dial running.
        /// </summary>
        private RTModem _dialingModem;
        private List<RTModem> _callbackModems = new List<RTModem>();
        /// <summary>
        /// Consecutive connection failures, kept between 0 and MaxErrorsCount and reset when the
        /// driver state becomes OK.
        /// </summary>
        private int _errorsCount;
        public const int MaxErrorsCount = 3;
        private Controllers.Modem.ProtocolModemUpLevel _protocol;
        
        /// <summary>
        /// Looks up each modem the protocol lists and skips IDs with no settings. Dialing modems
        /// get an error handler and join DialingModems; for callback modems, this manager is
        /// registered with their CallbackManager. The current protocol must be a
        /// ProtocolModemUpLevel and a ModemManager service must be registered.
        /// </summary>
        public ModemConnectionManager(ModemDriver driver)
            :base(driver)
        {
            _controllerID = _driver.Manager.ControllerID;
            _protocol = (Controllers.Modem.ProtocolModemUpLevel)Driver.Port.CurrentProtocol;
            _modemManager = (ModemManager)SelbeLia.RT.RTManager.Instance.GetService(typeof(ModemManager));

            Driver.ConnectionStateUpdated += new EventHandler(_driver_ConnectionStateUpdated);

            foreach (Guid modemId in _protocol.ModemsID)
            {
                Pair<RTModem, CallbackManager> pair = _modemManager.FindModemAndCallbackByID(modemId);
                RTModem modem = pair != null ? pair.First : null;
                if (modem != null)
                {
                    modem.OnModemError += new OnStateChanged(modem_OnModemError);
                    DialingModems.Add(modem);
                }
            }
            foreach (Guid modemId in _protocol.CallbackModemsID)
            {
                Pair<RTModem, CallbackManager> modemCallback = _modemManager.FindModemAndCallbackByID(modemId);
                if (modemCallback != null)
                {
                    _callbackModems.Add(modemCallback.First);
                    modemCallback.Second.AddCallbackConnectionManager(this);
                }
            }
        }

        /// <summary>
        /// Durations are read here after base.Init, not in the constructor, so they are zero
        /// TimeSpans until Init runs.
        /// </summary>
        public override void Init()
        {
            base.Init();
            _onPeriod = TimeSpan.FromSeconds(_protocol.OnPeriod);
            _maxConnectionTime = TimeSpan.FromSeconds(_protocol.MaxConnectionTime);
            _timeoutForConnectionAttempts = TimeSpan.FromSeconds(_protocol.TimeoutForConnectionAttempts);
            DisconnectOnEndOfCycle = _protocol.SplitBondAfterCommandsSetDone;
        }

        void _driver_ConnectionStateUpdated(object sender, EventArgs e)
        {
            if (Driver.State.StateIsOK)
                _errorsCount = 0;
        }

        public RTModem ConnectedModem
        {
            get { return _connectedModem; }
        }

        public string Phone
        {
            get { return ((Controllers.Modem.ControllerModemInterface)Driver.Port.Interface).PhoneNumber; }
        }

        public int ControllerID
        {
            get { return _controllerID; }
        }

        /// <summary>
        /// Records the attempt time and places a request with ModemManager; the dial itself starts
        /// later from ModemManager.Update. The trace line is written only when the request was
        /// accepted.
        /// </summary>
        public override void Connect(RequestConnectionType requestConnectionType)
        {
            lock (this)
            {
                _lastConnectionAttempt = DateTime.UtcNow;
                if (_modemManager.RequestForConnection(this, requestConnectionType))
                    if (_logger.CachedEnabled)
                        _logger.Trace("Connect", "Request for connection : " + requestConnectionType.ToString());
            }
        }

        /// <summary>
        /// Does nothing while a disconnect is already under way or when no link is held. Otherwise
        /// the link is broken if the modem allows it, or else the modem is deinitialized; the
        /// modem's resulting event then reaches OnDisconnected.
        /// </summary>
        public override void Disconnect(ConnectionDisconnectReason reason)
        {
            lock (this)
            {
                if (!_disconnecting && _connectedModem != null)
                {
                    _disconnecting = true;
                    if (_logger.CachedEnabled)
                        _logger.Trace("Disconnect", "{0} cycle={1} (CanBreakCurrentConnection={2})", reason, Driver.ReadingCycle, _connectedModem.CanBreakCurrentConnection);
                    if (_connectedModem.CanBreakCurrentConnection)
                        _connectedModem.BreakCurrentConnection();
                    else
                        _connectedModem.StartDeinitializing();
                }
            }
        }

        /// <summary>
        /// Takes over a newly established link and throws if one is already held. A non-callback
        /// connection first waits 3 seconds. The pending request is withdrawn, the loss events are
        /// hooked, the reading cycle is stored and a new reading cycle is started, all before the
        /// base OnConnected runs.
        /// </summary>
        public void OnConnected(RTModem modem, bool isCallback)
        {
            lock (this)
            {
                if (_connectedModem != null)
                    throw new Exception("_connectedModem != null");
                if (!isCallback)
                    System.Threading.Thread.Sleep(3000);
                _connectedModem = modem;
                _disconnecting = false;
                _modemManager.CancelRequestForConnection(this);
                _connectedModem.OnDisconnected += new OnStateChanged(_connectedModem_OnDisconnected);
                _connectedModem.OnDeinitialized += new OnStateChanged(_connectedModem_OnDeinitialized);
                _lastConnectTime = DateTime.UtcNow;
                _driverReadingCycle = Driver.ReadingCycle;
                Driver.Manager.ReadingManager.StartNewReadingExternalReason();

                string owner = isCallback ? " по запросу узла" : "";
                Driver.SetEventState(SelbeLia.Common.Events.ESysConditions.scEstablishConnection, string.Format("Установлено соединение {0} ({1})", owner, modem.Settings.Name), EventStatus.EventOn);
                if (_logger.CachedEnabled)
                    _logger.Trace("OnConnected", "{0} cycle={1} (modem={2})", owner, Driver.ReadingCycle, modem.Settings.Name);
                OnConnected();
            }
        }

        /// <summary>
        /// Requires a connected modem and throws when there is none.
        /// </summary>
        private void RemoveConnectedEvent()
        {
            if (_connectedModem == null)
                throw new Exception("_connectedModem == null");
            _connectedModem.OnDisconnected -= new OnStateChanged(_connectedModem_OnDisconnected);
            _connectedModem.OnDeinitialized -= new OnStateChanged(_connectedModem_OnDeinitialized);
        }

        void _connectedModem_OnDeinitialized(RTModem modem, string description)
        {
            lock (this)
            {
                RemoveConnectedEvent();
                OnDisconnected(modem);
            }
        }

        void _connectedModem_OnDisconnected(RTModem modem, string description)
        {
            lock (this)
            {
                RemoveConnectedEvent();
                OnDisconnected(modem);
            }
        }

        /// <summary>
        /// An error on any listed dialing modem raises the connection-error event and moves the
        /// driver to its disconnected state.
        /// </summary>
        void modem_OnModemError(RTModem modem, string description)
        {
            lock (this)
            {
                Driver.SetEventState(SelbeLia.Common.Events.ESysConditions.scEstablishConnectionError, description, EventStatus.EventOn);
                Driver.GoToDisconnectedState();
                if (_logger.CachedEnabled)
                    _logger.Trace("OnModemError", "{0} cycle={1}", description, Driver.ReadingCycle);
            }
        }

        /// <summary>
        /// Throws unless the modem is the connected one. Clears the link, records the disconnect
        /// time used by NeedToConnect, turns off the connection event and notifies the base class.
        /// </summary>
        public void OnDisconnected(RTModem modem)
        {
            lock (this)
            {
            if (_connectedModem != modem)
                throw new Exception("_connectedModem != modem");
            _connectedModem = null;
            _lastDisconnectTime = DateTime.UtcNow;
            _disconnecting = false;
            Driver.SetEventState(SelbeLia.Common.Events.ESysConditions.scEstablishConnection, string.Format("Установлено соединение ({0})", modem.Settings.Name), EventStatus.EventOff);
            if (_logger.CachedEnabled)
                _logger.Trace("OnDisconnected", "cycle={0} (modem={1})", Driver.ReadingCycle, modem.Settings.Name);
            OnDisconnected();
            }
        }

        /// <summary>
        /// Withdraws the request, raises the error event and counts the failure. With
        /// MaxErrorsCount 3, the third failure in a row raises the no-connection state, and each
        /// later failure raises it again while the count stays at 3.
        /// </summary>
        public void OnConnectingError(string error)
        {
            lock (this)
            {
                _modemManager.CancelRequestForConnection(this);
                Driver.SetEventState(SelbeLia.Common.Events.ESysConditions.scEstablishConnectionError, "Ошибка установки соединения: " + error, EventStatus.EventOn);
                if (_errorsCount < MaxErrorsCount)
                    _errorsCount++;
                if (_errorsCount == MaxErrorsCount)
                    Driver.SetDisconnectEventState("Нет соединения с узлом", EventStatus.EventOn);
                if (_logger.CachedEnabled)
                    _logger.Trace("OnConnectingError", "{0} cycle={1}", error, Driver.ReadingCycle);
            }
        }

        public override bool NeedToDisconnect(CommandProcessor currentCommand)
        {
            // While a disconnect is in progress, no further disconnect is requested.
            if (_disconnecting)
                return false;
            return base.NeedToDisconnect(currentCommand);
        }

        public override bool NeedToConnect
        {
            get
            {
                lock (this)
                {
                    DateTime now = DateTime.UtcNow;
                    // Both intervals must have passed. With OnPeriod 60 s and
                    // TimeoutForConnectionAttempts 30 s, a disconnect 70 s ago and an attempt 20 s
                    // ago still give false.
                    if (now - _lastDisconnectTime > _onPeriod
                        && now - _lastConnectionAttempt > _timeoutForConnectionAttempts)
                    {
                        if (_logger.CachedEnabled)
                            _logger.Trace("NeedToConnect", "lastDisconnectTime {0} (value={1}) lastConnectionAttempt {2} (value={3})", now - _lastDisconnectTime, _onPeriod, now - _lastConnectionAttempt, _timeoutForConnectionAttempts);
                        return true;
                    }
                    return false;
                }
            }
        }

        public override bool Connected
        {
            get
            {
                lock (this)
                {
                    // A link that is being torn down already counts as not connected.
                    return _connectedModem != null && !_disconnecting;
                }
            }
        }

        public List<RTModem> DialingModems
        {
            get { return _modems; }
        }

        public bool Dialing
        {
            get { return _dialingModem != null; }
        }

        public ModemDriver Driver
        {
            get { return (ModemDriver)_driver; }
        }

        /// <summary>
        /// Called from ModemManager.Update for a modem that can dial, and throws if a dial is
        /// already running. The outcome events are hooked before dialing so none is missed. An
        /// ArgumentException from the modem's StartDialing unhooks it, withdraws the request and is
        /// reported as an incorrect phone number.
        /// </summary>
        public void StartDialing(RTModem modem)
        {
            if (_dialingModem != null)
                throw new Exception("_dialingModem != null");
            _dialingModem = modem;
            modem.OnConnected += new OnStateChanged(modem_OnConnected);
            modem.OnConnectionError += new OnStateChanged(modem_OnConnectionError);
            modem.OnDeinitialized += new OnStateChanged(modem_OnDeinitialized);
            try
            {
            modem.StartDialing(Phone);
            }
            catch (ArgumentException)
            {
                RemoveEvent(modem);
                _modemManager.CancelRequestForConnection(this);
                OnConnectingError(String.Format("Не корректный телефонный номер: {0}", Phone));
            }
        }

        /// <summary>
        /// Accepts only the modem being dialed and then clears it, which frees this manager for its
        /// next dial.
        /// </summary>
        private void RemoveEvent(RTModem modem)
        {
            if (_dialingModem != modem)
                throw new Exception("_dialingModem != modem");
            _dialingModem.OnConnected -= new OnStateChanged(modem_OnConnected);
            _dialingModem.OnConnectionError -= new OnStateChanged(modem_OnConnectionError);
            _dialingModem.OnDeinitialized -= new OnStateChanged(modem_OnDeinitialized);
            _dialingModem = null;
        }

        /// <summary>
        /// A dialing modem that deinitializes ends the dial and withdraws the request without
        /// counting an error.
        /// </summary>
        private void modem_OnDeinitialized(RTModem modem, string description)
        {
            RemoveEvent(modem);
            _modemManager.CancelRequestForConnection(this);
        }

        /// <summary>
        /// A dial failure counts as a connection error only when no link is up.
        /// </summary>
        private void modem_OnConnectionError(RTModem modem, string description)
        {
            RemoveEvent(modem);
            if (!Connected)
                OnConnectingError(description);
        }

        /// <summary>
        /// If a link is already held, the new one is dropped by breaking or deinitializing it;
        /// otherwise it becomes the connected modem without the callback flag.
        /// </summary>
        private void modem_OnConnected(RTModem modem, string description)
        {
            RemoveEvent(modem);
            if (_connectedModem != null)
            {
                if (modem.CanBreakCurrentConnection)
                    modem.BreakCurrentConnection();
                else
                    modem.StartDeinitializing();
            }
            else
                OnConnected(modem, false);
        }
    }
}
