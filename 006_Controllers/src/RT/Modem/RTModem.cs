using System;
using System.IO.Ports;
using AlvaVio.Library;
using ModemLib.Modem;
using Controllers.Modem;

namespace Controllers.RT.Modem
{
    /// <summary>
    /// Модем исполнения: переходник к модему ModemLib (IData/IModem). Инициализирует модем при
    /// первом Update, набирает номер и ждёт входящих вызовов, читает и пишет данные соединения и
    /// сообщает о смене состояния событиями.
    /// </summary>
    public class RTModem : IData, IModem, IDisposable
    {
        private enum ModemState
        {
            NotInitialized,
            Initializing,
            Ready,
            Dialing,
            Connected,
            Deinitializing
        }

        /// <summary>
        /// Размер буфера чтения: чтение кончается паузой в потоке или таймаутом.
        /// </summary>
        private const int ReadBufferSize = 1024;

        private readonly ModemSettings _settings;
        private ModemLib.Modem.Modem _modem;
        private ModemState _state = ModemState.NotInitialized;
        private bool _answering;
        private bool _disposed;

        public event OnStateChanged OnConnected;
        public event OnStateChanged OnAnswer;
        public event OnStateChanged OnConnectionError;
        public event OnStateChanged OnDisconnected;
        public event OnStateChanged OnDeinitialized;
        public event OnStateChanged OnModemError;
        public event OnReadCompleted OnReadCompleted;
        public event OnWriteCompleted OnWriteCompleted;

        public RTModem(ModemSettings settings)
        {
            _settings = settings;
        }

        public ModemSettings Settings
        {
            get { return _settings; }
        }

        public bool CanStartDialing
        {
            get { return _state == ModemState.Ready; }
        }

        public bool CanReadOrWrite
        {
            get { return _state == ModemState.Connected; }
        }

        /// <summary>
        /// Текущее соединение можно разорвать ради другого.
        /// </summary>
        public bool CanBreakCurrentConnection
        {
            get { return _state == ModemState.Connected; }
        }

        /// <summary>
        /// Инициализирует модем, если он ещё не готов, и в простое ждёт входящий вызов.
        /// </summary>
        public void Update()
        {
            lock (this)
            {
                if (_disposed)
                    return;
                if (_state == ModemState.NotInitialized)
                {
                    try
                    {
                        _modem = new ModemLib.Modem.Modem(this, this, "COM" + _settings.Number, ModemType.GSM,
                            _settings.InitString, BaudRateValue(_settings.BaudRate), Parity.None, 8, StopBits.One);
                        _modem.TimeoutReadIntervalForModemCommand = _settings.TimeoutReadIntervalForModemCommand;
                        _modem.TimeoutReadIntervalForModemConnect = _settings.TimeoutReadIntervalForModemConnect;
                        _modem.TimeoutWaitAnswerFromModemCommand = _settings.TimeoutWaitAnswerFromModemCommand;
                        _modem.TimeoutWaitToConnected = _settings.TimeoutWaitToConnected;
                        _modem.TimePowerIsOff = _settings.TimePowerIsOff;
                        _modem.TimePowerPeriodicalRestart = _settings.TimePowerPeriodicalRestart;
                        _modem.MaxErrorConnectedForPowerRestart = _settings.MaxErrorConnectedForPowerRestart;
                        _state = ModemState.Initializing;
                        _modem.InitModem();
                    }
                    catch (Exception ex)
                    {
                        _state = ModemState.NotInitialized;
                        DisposeModem();
                        RaiseState(OnModemError, ex.Message);
                    }
                }
                else if (_state == ModemState.Ready && !_answering)
                {
                    _answering = true;
                    _modem.ToAnswer();
                }
            }
        }

        private static int BaudRateValue(Controllers.Ports.RSInstance.BaudRateEnum baudRate)
        {
            // v115200 -> 115200
            return int.Parse(baudRate.ToString().Substring(1));
        }

        /// <summary>
        /// Набирает номер; неверный номер - ArgumentException.
        /// </summary>
        public void StartDialing(string phone)
        {
            if (!ModemLib.Modem.Modem.IsPhoneValid(phone))
                throw new ArgumentException("Неверный номер телефона", "phone");
            lock (this)
            {
                _state = ModemState.Dialing;
                _modem.ToDial(phone);
            }
        }

        public void BeginRead(int timeout, object id)
        {
            _modem.ToRead(ReadBufferSize, timeout, id);
        }

        public void BeginWrite(byte[] data, object id)
        {
            _modem.ToWrite(data, id);
        }

        /// <summary>
        /// Кладёт трубку; по окончании - OnDeinitialized.
        /// </summary>
        public void StartDeinitializing()
        {
            lock (this)
            {
                if (_modem == null || _state == ModemState.Deinitializing)
                    return;
                _state = ModemState.Deinitializing;
                _modem.ToHangup();
            }
        }

        public void BreakCurrentConnection()
        {
            StartDeinitializing();
        }

        public void TraceInfo(string format, params object[] args)
        {
            TimedTrace.WriteTimed(string.Format("Модем {0}: ", _settings.Name) + string.Format(format, args));
        }

        public void TraceError(string format, params object[] args)
        {
            TimedTrace.WriteTimed(string.Format("Модем {0}: ошибка ", _settings.Name) + string.Format(format, args));
        }

        private void RaiseState(OnStateChanged handler, string description)
        {
            handler?.Invoke(this, description);
        }

        #region IData

        void IData.EndRead(byte[] rxbuf, object state)
        {
            OnReadCompleted?.Invoke(rxbuf, state);
        }

        void IData.EndWrite(object state)
        {
            OnWriteCompleted?.Invoke(state);
        }

        #endregion

        #region IModem

        void IModem.EndAnswer(ResultCode result)
        {
            _answering = false;
            if (result != ResultCode.Connect)
                return;
            _state = ModemState.Connected;
            RaiseState(OnAnswer, result.ToString());
        }

        void IModem.EndDial(ResultCode result)
        {
            if (result == ResultCode.Connect)
            {
                _state = ModemState.Connected;
                RaiseState(OnConnected, result.ToString());
            }
            else
            {
                _state = ModemState.Ready;
                RaiseState(OnConnectionError, result.ToString());
            }
        }

        void IModem.Disconnect()
        {
            var state = _state;
            _state = ModemState.Ready;
            if (state == ModemState.Deinitializing)
                RaiseState(OnDeinitialized, "Соединение разорвано");
            else
                RaiseState(OnDisconnected, "Соединение разорвано");
        }

        void IModem.Fault(FaultCode fault)
        {
            if (fault == FaultCode.ModemOk)
            {
                if (_state == ModemState.Initializing)
                    _state = ModemState.Ready;
                return;
            }
            _state = ModemState.NotInitialized;
            DisposeModem();
            RaiseState(OnModemError, fault.ToString());
        }

        void IModem.Trace(string format, params object[] param)
        {
            TraceInfo(format, param);
        }

        bool IModem.LogingOnModem
        {
            get { return false; }
        }

        bool IModem.LogingOnData
        {
            get { return false; }
        }

        #endregion

        private void DisposeModem()
        {
            if (_modem != null)
                _modem.Dispose();
            _modem = null;
            _answering = false;
        }

        public void Dispose()
        {
            lock (this)
            {
                _disposed = true;
                DisposeModem();
            }
        }
    }
}
