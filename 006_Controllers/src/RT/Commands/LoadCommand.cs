/*
 * Abstract base for multi-step transfers of a byte stream to a controller. It runs as a state
 * machine through Start, SendPacket, EndLoad, Restart and WaitUntilRestarted. Each reply enters
 * ProcessResult: ProcessCommandResult first interprets it for the current state; if it neither
 * completes the command nor waits, ChangeStateAndSend advances the state and SendRequest builds
 * the next frame. Subclasses supply SendStart and LoadingItem and may override SendRestart,
 * LoadConfigSuccess and ChangeStateAndSend. Replies of merged commands re-enter the machine
 * through ProcessMergedCommand. The driver's "loading" event is raised and cleared in pairs,
 * guarded by _startedLodingConfig.
 */
using System;
using System.IO;
using System.Threading;
using AlvaVio.Library;
using SelbeLia.Common.Events;

namespace Controllers.RT.Commands
{
    public abstract class LoadCommand : RerunnableControllerCommand
    {
        #region Protected state

        protected ConfigLoadingStatus _status;
        /// <summary>
        /// Time the command entered WaitUntilRestarted. It starts the 120-second window during
        /// which non-zero replies and errors only cause another wait.
        /// </summary>
        DateTime _startWaitintUntilRestarted;
        protected Stream _stream;
        /// <summary>
        /// Stream offset of the next byte to send. SendPacket advances it, and the SendPacket state
        /// ends once it equals StreamSize.
        /// </summary>
        int _nextPos;
        /// <summary>
        /// Maximum stream size the controller accepts, read from bytes 4..7 of the Start reply.
        /// </summary>
        int _maxSize;
        /// <summary>
        /// Bytes per data packet, read from bytes 8..9 of the Start reply and capped by
        /// MaxContextSize.
        /// </summary>
        int _packetSize;
        protected State _state;
        /// <summary>
        /// State at which ChangeStateAndSend declares the load finished. A Start reply with code
        /// 201 switches it to EndLoad. It is read through FinishState, which can adjust it.
        /// </summary>
        State _finishState;
        /// <summary>
        /// True between raising and clearing the loading event. It keeps the event from being
        /// raised twice, and keeps it from being cleared when it was never raised.
        /// </summary>
        bool _startedLodingConfig;

        #endregion

        #region Public state - этот state должен сохраняться в том числе и при сериализации

        /// <summary>
        /// Restart flag bits sent as a single byte in the restart request. DisableHotRestart and
        /// RestartFlags expose them.
        /// </summary>
        ControllerRestartFlags _restartFlags;

        #endregion

        /// <summary>
        /// Declared in the order the machine normally advances. An empty stream skips from Start
        /// straight to Restart.
        /// </summary>
        public enum State
        {
            Start = 0,
            SendPacket = 1,
            EndLoad = 2,
            Restart = 3,
            WaitUntilRestarted = 4
        }

        /// <summary>
        /// Признак необходимости выполнения рестарта
        /// </summary>
        public bool DisableHotRestart
        {
            get
            {
                if (0 != (_restartFlags & ControllerRestartFlags.DisableHotRestart))
                    return true;
                return false;
            }
            set
            {
                if (value)
                    _restartFlags |= ControllerRestartFlags.DisableHotRestart;
                else
                    _restartFlags &= ~ControllerRestartFlags.DisableHotRestart;
            }
        }

        /// <summary>
        /// Конструктор для сериализации
        /// </summary>
        protected LoadCommand()
        {}

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="functionCode">Код команды</param>
        /// <param name="driver">Драйвер контроллера</param>
        /// <param name="status">Причина загрузки</param>
        /// <param name="finishState">Состояние по завершение загрузки (не для всех команд)</param>
        public LoadCommand(byte functionCode, ControllerDriver driver, ConfigLoadingStatus status, State finishState)
            : base(functionCode, driver)
        {
            // Every new command begins at Start, so InitCommand first sends the start request.
            _state = State.Start;
            _status = status;
            _finishState = finishState;
        }

        protected int StreamSize
        {
            get { return (int)_stream.Length; }
        }

        /// <summary>
        /// Отправка команды начала загрузки
        /// </summary>
        public abstract void SendStart();
        
        /// <summary>
        /// Marks the driver as needing a new-config check unless the load stopped at EndLoad. When
        /// finishing from WaitUntilRestarted, it also records the current UTC time as the last
        /// manual restart.
        /// </summary>
        protected virtual void LoadConfigSuccess(bool same)
        {
            if (_state != State.EndLoad)
                _driver.State.LoadingState = ControllerLoadingState.NeedCheckNewConfig;
            if (_state == State.WaitUntilRestarted)
                _driver.State.LastManualRestart = DateTime.UtcNow;
        }

        /// <summary>
        /// Raises the config-loading-error event on the driver with the loading item and the error
        /// text, logs it, and optionally throws so the caller's operation is aborted.
        /// </summary>
        protected void ShowError(string error, bool throwException)
        {
            _driver.SetEventState(ESysConditions.scControllerConfigLoadingError,
                string.Format("Ошибка загрузки {0} узла: {1}", LoadingItem, error), EventStatus.EventOn);
            if (_commandLogger.CachedEnabled)
                _commandLogger.Trace("LoadConfigCommand.ShowError " + LoadingItem, error);
            if (throwException)
                throw new Exception(error);
        }

        /// <summary>
        /// Throws through ShowError when the stream exceeds the controller's limit. For example,
        /// with _maxSize 1000 and a 1200-byte stream, the load stops before any packet is sent. A
        /// size equal to the limit passes.
        /// </summary>
        protected void CheckForConfigSize()
        {
            if (StreamSize <= _maxSize)
                return;

            var error = string.Format("Размер {0} не должен превышать {1} байт. Размер текущей {0}: {2}",
                LoadingItem, _maxSize, StreamSize);
            ShowError(error, true);
        }

        /// <summary>
        /// Returns true when the command is complete. If the reply was already handled for the
        /// current state, its verdict is used; otherwise the machine moves to the next state and
        /// sends.
        /// </summary>
        protected override bool ProcessResult()
        {
            bool requestCompleted;
            bool processed = ProcessCommandResult(out requestCompleted);
            if (processed)
                return requestCompleted;

            return ChangeStateAndSend(null);
        }

        /// <summary>
        /// A merged command's completion continues this command's state machine, with that command
        /// available to overrides.
        /// </summary>
        protected override bool ProcessMergedCommand(ControllerCommand mergedCommand)
        {
            return ChangeStateAndSend(mergedCommand);
        }

        /// <summary>
        /// If the current state already equals FinishState, or is WaitUntilRestarted, the load is
        /// reported successful, the loading event is cleared and the command completes. Otherwise
        /// each case moves to its successor and jumps to the WaitUntilRestarted case, which sends
        /// the new state's request and returns false to keep waiting. FinishState is evaluated on
        /// each call and may consult the driver.
        /// </summary>
        protected virtual bool ChangeStateAndSend(ControllerCommand mergedCommand)
        {
            if (_state == FinishState || _state == State.WaitUntilRestarted)
            {
                LoadConfigSuccess(false);
                SetEventStateEndLoadingConfig();
                return true;
            }
            switch (_state)
            {
                case State.Start:
                    // An empty stream has nothing to transfer, so packets and end-load are skipped
                    // and a restart is requested directly.
                    if (StreamSize == 0)
                    {
                        _state = State.Restart;
                        goto case State.WaitUntilRestarted;
                    }
                    _state = State.SendPacket;
                    goto case State.WaitUntilRestarted;
                case State.SendPacket:
                    // Stays in SendPacket while data remains. For example, a 2500-byte stream with
                    // 1024-byte packets sends at offsets 0, 1024 and 2048 (476 bytes), then moves
                    // to EndLoad.
                    if (_nextPos != StreamSize)
                        goto case State.WaitUntilRestarted;
                    _state = State.EndLoad;
                    goto case State.WaitUntilRestarted;
                case State.EndLoad:
                    _state = State.Restart;
                    goto case State.WaitUntilRestarted;
                case State.Restart:
                    // Starts the 120-second restart window before the first poll request is sent.
                    _startWaitintUntilRestarted = DateTime.UtcNow;
                    _state = State.WaitUntilRestarted;
                    goto case State.WaitUntilRestarted;
                case State.WaitUntilRestarted:
                    SendRequest();
                    return false;
            }
            // Reached only for a value outside the five named states, since every named one either
            // completed above or returned in the switch.
            throw new InvalidOperationException("Недопустимое состояние : " + _state);
        }

        /// <summary>
        /// Builds the outgoing frame for the current state. Callers must set _state first.
        /// </summary>
        void SendRequest()
        {
            switch (_state)
            {
                case State.Start:
                    SendStart();
                    break;
                case State.SendPacket:
                    SendPacket();
                    break;
                case State.EndLoad:
                    SendEndLoad();
                    break;
                case State.Restart:
                    SendRestart();
                    break;
                case State.WaitUntilRestarted:
                    SendWaitUntilRestarted();
                    break;
                default:
                    throw new InvalidOperationException("Недопустимое состояние : " + _state);
            }
        }

        /// <summary>
        /// Returns true when this reply settles the outcome without advancing, with isEnd telling
        /// whether the command is finished. Returns false when the reply is accepted and
        /// ChangeStateAndSend should advance. A code of 127, whether received or set here, means
        /// keep waiting in the same state.
        /// </summary>
        private bool ProcessCommandResult(out bool isEnd)
        {
            int errorCode = 0;
            switch (_state)
            {
                case State.Start:
                    errorCode = ReplyMessage[3];
                    // Code 101 means the controller already holds this data, as the trace below
                    // says. The load is reported successful without transferring anything.
                    if (errorCode == 101)
                    {
                        LoadConfigSuccess(true);
                        if (LoadingStatus == ConfigLoadingStatus.UserLoading)
                        {
                            SetEventStateStartLoadingConfig(string.Format("{0} {1}", ConfigLoadingReason,
                                                                          GetErrorDescription(errorCode)));
                        }
                        SetEventStateEndLoadingConfig();
                        if (_commandLogger.CachedEnabled)
                            _commandLogger.Trace("LoadConfigCommand.ProcessResult " + LoadingItem, "This configuration already loaded");
                        // If the driver has pending load options that it does not handle itself
                        // for RestartLoadOptions, this command sends the restart and keeps
                        // running; otherwise it completes here.
                        if (_driver.ControllerLoadOptions != 0 && !_driver.RequestLoadCommandRestartAction(RestartLoadOptions))
                        {
                            _state = State.Restart;
                            SendRestart();
                            isEnd = false;
                            return true;
                        }
                        isEnd = true;
                        return true;
                    }
                    // Code 201 is accepted as success but makes the load finish after EndLoad
                    // instead of the default finish state. FinishState may still turn that into
                    // Restart.
                    if (errorCode == 201)
                    {
                        _finishState = State.EndLoad;
                        errorCode = 0;
                    }
                    if (LoadingStatus != ConfigLoadingStatus.CheckConfig)
                        SetEventStateStartLoadingConfig(ConfigLoadingReason);
                    // The size check runs only on a clean start. Code 201 was reset to 0 above, so
                    // it is checked too, while other codes skip it and go to error handling below.
                    _maxSize = BitConverter.ToInt32(ReplyMessage, 4);
                    if (errorCode == 0)
                        CheckForConfigSize();
                    // Read as a signed short and capped when the controller declares a context
                    // size. For example, a reply of 1024 with MaxContextSize 512 gives 512
                    // packets; MaxContextSize 0 means no cap.
                    _packetSize = BitConverter.ToInt16(ReplyMessage, 8);
                    if (_driver.Manager.Ability.MaxContextSize != 0 && _packetSize > _driver.Manager.Ability.MaxContextSize)
                        _packetSize = _driver.Manager.Ability.MaxContextSize;
                    break;
                case State.SendPacket:
                    // The packet acknowledgement carries its status at byte 9 of the 12-byte
                    // reply.
                    errorCode = ReplyMessage[9];
                    break;
                case State.EndLoad:
                    errorCode = ReplyMessage[3];
                    break;
                case State.Restart:
                    // The restart reply is not inspected. The one-second pause gives the
                    // controller time before polling starts.
                    Thread.Sleep(1000);
                    break;
                case State.WaitUntilRestarted:
                    errorCode = ReplyMessage[3];
                    // A non-zero poll reply within 120 seconds of the restart is turned into 127,
                    // after a one-second pause, so the command keeps waiting. After that it
                    // becomes an ordinary error.
                    if (errorCode != 0)
                    {
                        if ((DateTime.UtcNow - _startWaitintUntilRestarted).TotalSeconds < 120)
                        {
                            Thread.Sleep(1000);
                            errorCode = 127;
                        }
                    }
                    break;
                default:
                    throw new InvalidOperationException("Недопустимое состояние : " + _state);
            }
            if (errorCode == 127)
            {
                isEnd = false;
                return true;
            }
            if (errorCode != 0)
            {
                // Any other non-zero code is recorded and described, and ProcessError decides
                // whether the command ends.
                SetCustomError(errorCode);
                string message = GetErrorDescription(errorCode);
                isEnd = ProcessError(message);
                return true;
            }
            if (_commandLogger.CachedEnabled)
                _commandLogger.Trace("LoadConfigCommand.ProcessResult " + LoadingItem, "PacketSize={0} NextPos={1} State={2}", _packetSize, _nextPos, _state);
            // A successful reply resets the inherited error counter, so failures from earlier
            // steps do not count against later ones.
            _errorsCount = 0;
            isEnd = false;
            return false;
        }

        protected override bool ProcessError(string message)
        {
            // Во время перезагрузки не должно быть критических ошибок
            if (_state == State.WaitUntilRestarted)
            {
                // Errors during the first 120 seconds of waiting for the restart are not passed
                // on. The method returns false after a one-second pause, and only afterwards does
                // the base handling apply.
                if ((DateTime.UtcNow - _startWaitintUntilRestarted).TotalSeconds < 120)
                {
                    // нужно избавиться от старого клиента и создать нового, так как иначе
                    // они оба будут получать данные
                    var driver = _driver as Controllers.RT.UDP.UDPControllerDriver;
                    if (driver != null)
                        driver.ResetUDPClient();
                    Thread.Sleep(1000);
                    return false;
                }
            }
            return base.ProcessError(message);
        }

        private string ConfigLoadingReason
        {
            // Localized display text of the loading reason, used in the loading event messages.
            get { return LocalizedEnumConverter.GetDisplayValue(typeof (ConfigLoadingStatus), LoadingStatus); }
        }

        void SetEventStateStartLoadingConfig(string message)
        {
            var sending = string.Format("Загрузка {0} узла: {1}", LoadingItem, message);
            if (_commandLogger.CachedEnabled)
                _commandLogger.Trace("LoadConfigCommand.SetEventStateStartLoadingConfig " + LoadingItem, "message={0}, _startedLodingConfig={1}", sending, _startedLodingConfig);
            // The message is still built and traced when the event is already raised, but the
            // event is sent only once until SetEventStateEndLoadingConfig clears the flag.
            if (_startedLodingConfig)
                return;
            _startedLodingConfig = true;
            _driver.SetEventState(ESysConditions.scControllerConfigLoading, sending, EventStatus.EventOn);
        }

        void SetEventStateEndLoadingConfig()
        {
            if (_commandLogger.CachedEnabled)
                _commandLogger.Trace("LoadConfigCommand.SetEventStateEndLoadingConfig " + LoadingItem, "_startedLodingConfig={0}", _startedLodingConfig);
            if (_startedLodingConfig)
            {
                _startedLodingConfig = false;
                _driver.SetEventState(ESysConditions.scControllerConfigLoading, null, EventStatus.EventOff);
            }
        }

        /// <summary>
        /// Errors are reported without throwing, and any raised loading event is cleared so it does
        /// not stay on after a failed load.
        /// </summary>
        protected override bool OnError(string message)
        {
            ShowError(message, false);
            SetEventStateEndLoadingConfig();
            return true;
        }

        /// <summary>
        /// While waiting for a restart, each poll gets a fixed 1000 ms. Otherwise the timeout is
        /// tripled with a 1000 ms floor: 200 gives 1000, and 500 gives 1500.
        /// </summary>
        public override double CorrectTimeout(double timeout)
        {
            if (_state == State.WaitUntilRestarted)
                return 1000;
            
            if (timeout * 3 < 1000)
                return 1000;
            return timeout * 3;
        }

        /// <summary>
        /// Only the start request is re-sent on refresh; later steps depend on replies already
        /// received.
        /// </summary>
        public override void RefreshCommand()
        {
            if (_state == State.Start)
                SendRequest();
        }

        public override void InitCommand()
        {
            SendRequest();
        }

        /// <summary>
        /// Frame layout: signature 0x33, the 4-byte offset, the 2-byte size, the data and the CRC;
        /// a 12-byte reply is expected. The size is the smaller of the packet size and the bytes
        /// left. _nextPos moves forward when the frame is built, before the reply arrives.
        /// </summary>
        void SendPacket()
        {
            InitRequest();
            AddStartSignature(0x33);
            AddBytesToCommand(BitConverter.GetBytes(_nextPos));
            int size = Math.Min(_packetSize, StreamSize - _nextPos);
            AddBytesToCommand(BitConverter.GetBytes((ushort)(size)));
            byte[] data = new byte[size];
            _stream.Position = _nextPos;
            _stream.Read(data, 0, size);
            _nextPos += size;
            AddBytesToCommand(data);
            if (_commandLogger.CachedEnabled)
                _commandLogger.Trace("LoadConfigCommand.SendPacket " + LoadingItem, "NextPos={0} Size={1}", _nextPos, size);
            AddCrcToMessage();
            _replyMessageLength = 12;
        }

        /// <summary>
        /// End-of-transfer frame: signature 0x34 and the CRC only, with a 6-byte reply.
        /// </summary>
        void SendEndLoad()
        {
            InitRequest();
            AddStartSignature(0x34);
            AddCrcToMessage();
            _replyMessageLength = 6;
        }

        /// <summary>
        /// Restart frame: signature 0x3c, the flag byte and three zero bytes, with a 9-byte reply.
        /// Pending driver load options are used here: NeedRestartController is copied into the
        /// flags, and the driver is reset to NoNeedRestart, so later checks of
        /// ControllerLoadOptions see nothing pending.
        /// </summary>
        protected virtual void SendRestart()
        {
            InitRequest();
            AddStartSignature(0x3c);
            if (_driver.ControllerLoadOptions != ControllerLoadOptions.NoNeedRestart)
            {
                if ((_driver.ControllerLoadOptions & ControllerLoadOptions.NeedRestartController) != 0)
                    _restartFlags |= ControllerRestartFlags.NeedRestartController;
                _driver.ControllerLoadOptions = ControllerLoadOptions.NoNeedRestart;
            }
            AddBytesToCommand((byte)_restartFlags);
            AddBytesToCommand(new byte[] { 0, 0, 0 });
            AddCrcToMessage();
            _replyMessageLength = 9;
        }

        /// <summary>
        /// Poll frame sent repeatedly during WaitUntilRestarted: signature 0x3d and the CRC, with a
        /// 6-byte reply whose byte 3 is the status.
        /// </summary>
        void SendWaitUntilRestarted()
        {
            InitRequest();
            AddStartSignature(0x3d);
            AddCrcToMessage();
            _replyMessageLength = 6;
        }

        /// <summary>
        /// Название грузимой информации
        /// </summary>
        protected abstract string LoadingItem { get; }

        /// <summary>
        /// Причина загрузки
        /// </summary>
        public ConfigLoadingStatus LoadingStatus
        {
            get { return _status; }
        }

        /// <summary>
        /// Состояние драйвера после загрузки конфигурации
        /// </summary>
        public virtual ControllerLoadOptions RestartLoadOptions
        {
            // By default no driver-side restart action is requested. Subclasses override this, and
            // FinishState and the code 101 path pass it to the driver.
            get { return ControllerLoadOptions.NoNeedRestart; }
        }

        public State FinishState
        {
            // If the driver takes over the restart for RestartLoadOptions, the load ends at
            // EndLoad. Otherwise an EndLoad finish becomes Restart while the driver still has
            // pending load options, and in all other cases the stored finish state is used.
            get
            {
                // для формировани команды рестарта CanRestartDeviceAfterLoad в TCP/CP драйверах нужно, чтобы состояние в
                // команде загрузки было уже изменено состояние
                if (_driver.RequestLoadCommandRestartAction(RestartLoadOptions))
                    return State.EndLoad;
                // отказываемся от отмены рестарта, если загрузка прошла успешно например для того чтобы перезачитать полностью z архив
                if (_finishState == State.EndLoad && _driver.ControllerLoadOptions != ControllerLoadOptions.NoNeedRestart)
                    return State.Restart;
                return _finishState;
            }
        }

        /// <summary>
        /// Exposes the raw flag bits sent in the restart request.
        /// </summary>
        public ControllerRestartFlags RestartFlags
        {
            get { return _restartFlags; }
            set { _restartFlags = value; }
        }
    }
}
