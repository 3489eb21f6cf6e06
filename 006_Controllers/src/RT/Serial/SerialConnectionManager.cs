/*
 * Connects a serial controller driver to a shared port by delegating ownership, opening and
 * closing to the SerialPortsManager service under the port's name. Several managers can register
 * the same port, but only the current owner counts as connected. Repeated failures to reach the
 * controller can pause further connection attempts.
 */
using System;
using SelbeLia.RT;
using SerialStreamReader;

namespace Controllers.RT.Serial
{
    public class SerialConnectionManager : ConnectionManager
    {
        private readonly string _port;
        private readonly SerialPortsManager _portsManager;
        private int _failedConnectionsCount;
        /// <summary>
        /// Earliest time for the next connection attempt; MinValue means no pause.
        /// </summary>
        private DateTime _nextAllowedConnection = DateTime.MinValue; // Помечаем недоступные устройства

        public SerialConnectionManager(SerialControllerDriver driver, string port) : base(driver)
        {
            _port = port;

            _portsManager = RTManager.Instance.GetService<SerialPortsManager>();
            _portsManager.Register(port, this);
            DisconnectOnEndOfCycle = true;
        }

        public override void Init()
        {
            base.Init();
            _maxConnectionTime = TimeSpan.FromSeconds(Driver.Protocol.MaxConnectionTime);
        }

        protected SerialControllerDriver Driver
        {
            get { return (SerialControllerDriver) _driver; }
        }

        #region Implementation of IConnectionManager

        public override void Connect(RequestConnectionType requestConnectionType)
        {
            // Queued requests compete with the driver's highest pending command priority; other
            // request types use a fixed 2000.
            int priority = requestConnectionType == RequestConnectionType.AddToQueue 
                ? _driver.MaxCommandPriorityToSend 
                : 2000;

            if (_portsManager.Connect(_port, this, priority, requestConnectionType == RequestConnectionType.BreakCurrentConnection))
            {
                OnConnected();
            }
        }

        public override void Disconnect(ConnectionDisconnectReason reason)
        {
            bool closePort = false;

            // With a pause configured, the first three ControllerNotConnected disconnects are only
            // counted; from the fourth on, each one sets a pause. Example: PauseIfNotConnected of
            // 5000 allows no new connection until 5 s after the fourth failure. The counter is
            // reset only by a disconnect for another reason while the driver state is OK.
            if (Driver.Protocol.PauseIfNotConnected > 0)
            {
                if (reason == ConnectionDisconnectReason.ControllerNotConnected)
                {
                    if (_failedConnectionsCount < 3)
                    {
                        _failedConnectionsCount++;
                    }
                    else
                    {
                        _nextAllowedConnection = DateTime.UtcNow + TimeSpan.FromMilliseconds(Driver.Protocol.PauseIfNotConnected);
                        if (Driver.Protocol.RestartPortOnDissconnect)
                        {
                            closePort = true;
                        }
                    }

                }
                else if (_driver.State.StateIsOK)
                {
                    _failedConnectionsCount = 0;
                    _nextAllowedConnection = DateTime.MinValue;
                }
            }
            else
            {
                // Without a pause, the port is closed whenever the disconnect reason is
                // ControllerNotConnected.
                if (reason == ConnectionDisconnectReason.ControllerNotConnected && reason == ConnectionDisconnectReason.ControllerNotConnected)
                {
                    closePort = true;
                }
            }

            _portsManager.Disconnect(_port, this, closePort);
        }

        public override bool NeedToConnect
        {
            // Connecting is held back until any pause has expired, in addition to the base
            // conditions.
            get { return (_nextAllowedConnection == DateTime.MinValue || _nextAllowedConnection < DateTime.UtcNow) && base.NeedToConnect; }
        }

        public override bool Connected
        {
            // Connected means this manager currently owns the port.
            get { return _portsManager.IsConnected(_port, this); }
        }

        #endregion

        public SerialStream GetPort(BaudRate rate, int timeOut)
        {
            if (_logger.CachedEnabled)
            {
                _logger.Trace("GetPort", "rate={0} timeOut={1}", rate, timeOut);
            }

            return _portsManager.GetPort(_port, this, rate, timeOut);
        }

        public override void Reset()
        {
            if (_logger.CachedEnabled)
            {
                _logger.Trace("Reset", "");
            }

            _portsManager.Reset(_port, this);
        }
    }
}
