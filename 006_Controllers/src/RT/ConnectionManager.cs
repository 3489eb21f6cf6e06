/*
 * Base connection policy for a ControllerDriver. Connect and Disconnect here only record the state
 * and raise ConnectedEvent or DisconnectedEvent, and subclasses may override them. OnConnected
 * stores the driver's reading cycle and the connect time, and NeedToDisconnect later compares
 * against both. NeedToConnect holds while the driver's MaxCommandPriorityToSend is above zero.
 */
using System;
using System.Diagnostics;
using SelbeLia.Common;
using SelbeLia.Common.Logging;

namespace Controllers.RT
{
    public class ConnectionManager : IDisposable
    {
        public event EventHandler ConnectedEvent;
        public event EventHandler DisconnectedEvent;

        protected TimeSpan _maxConnectionTime;
        private DateTime _lastConnectTime;
        protected LoggerHlp _logger;
        protected int _driverReadingCycle;
        private bool _disconnectOnEndOfCycle;
        protected bool _requestDisconnect;

        protected ControllerDriver _driver;
        private bool _connected;

        public ConnectionManager(ControllerDriver driver)
        {
            _driver = driver;
            // _driver must be set first, because the logger name includes this object's ToString,
            // which reads _driver.Name.
            _logger = new LoggerHlp(this.GetType().Name + " " + this, LogCategories.Connection);
        }

        public virtual void Init()
        {
        }

        public virtual void Connect(RequestConnectionType requestConnectionType)
        {
            OnConnected();
        }

        public virtual void Disconnect(ConnectionDisconnectReason reason)
        {
            OnDisconnected();
        }

        public virtual bool Connected
        {
            get { return _connected; }
        }

        /// <summary>
        /// Checks in order: a pending RequestDisconnect, which is consumed; then a changed driver
        /// reading cycle when DisconnectOnEndOfCycle is on; then the connection age against
        /// _maxConnectionTime.
        /// </summary>
        public virtual bool NeedToDisconnect(CommandProcessor currentCommand)
        {
            if (_requestDisconnect)
            {
                _requestDisconnect = false;
                return true;
            }
            if (_disconnectOnEndOfCycle && this._driver.ReadingCycle != _driverReadingCycle)
            {
                if (_logger.CachedEnabled)
                {
                    _logger.Trace("NeedToDisconnect", "End of cycle {0} -> {1} ({2})", this._driver.ReadingCycle, _driverReadingCycle, currentCommand);
                }

                return true;
            }

            // A zero limit disables the age check. With 30 s, a connection made at 12:00:00 is due
            // for disconnect at the first check after 12:00:30.
            if (_maxConnectionTime != TimeSpan.Zero && DateTime.UtcNow - this._lastConnectTime > _maxConnectionTime)
            {
                if (_logger.CachedEnabled)
                {
                    _logger.Trace("NeedToDisconnect", "MaxConnectionTime {0} (max={1}) ({2})", DateTime.UtcNow - this._lastConnectTime, _maxConnectionTime, currentCommand);
                }

                return true;
            }

            return false;
        }

        public virtual bool NeedToConnect
        {
            get
            {
                return _driver.MaxCommandPriorityToSend > 0;
            }
        }

        #region IDisposable Members

        public virtual void Dispose()
        {
        }

        #endregion

        public virtual void Reset()
        {
        }

        #region Disconnect
        public bool DisconnectOnEndOfCycle
        {
            get { return _disconnectOnEndOfCycle; }
            set { _disconnectOnEndOfCycle = value; }
        }
        #endregion

        public override string ToString()
        {
            return _driver.Name;
        }

        /// <summary>
        /// Принудительно разорвать соединение при ближайшей возможности. Флаг сбрасываается после принудительного разрыва соединения
        /// </summary>
        public void RequestDisconnect()
        {
            _requestDisconnect = true;
        }

        protected void OnConnected()
        {
            _connected = true;
            // Baselines for NeedToDisconnect: the cycle number for end-of-cycle disconnects and
            // the time for the age limit.
            _driverReadingCycle = this._driver.ReadingCycle;
            _lastConnectTime = DateTime.UtcNow;

            // The handler is copied to a local, so an unsubscribe between the null check and the
            // call cannot leave it null.
            EventHandler handler = ConnectedEvent;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        protected void OnDisconnected()
        {
            _connected = false;

            EventHandler handler = DisconnectedEvent;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
