/*
 * Base type for request/reply exchanges with a controller over a shared framing: device number,
 * 0x41, a subcommand code, a payload and a 2-byte CRC. The constructor writes the start signature
 * into bh, and subclasses rebuild the frame in InitCommand, usually via InitRequest,
 * AddStartSignature, AddBytesToCommand and, last, AddCrcToMessage. RequestMessage returns the
 * frame. SetReply stores the answer, and WorkUpCommand validates it and dispatches to
 * ProcessResult or ProcessError, which subclasses override. Statistics, the completion callback
 * and the reply status are kept per command instance; error descriptions are shared statically
 * across all commands.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using SelbeLia.Common.Logging;
using AlvaVio.Library;

using Controllers.ControllerTypes;
using Controllers.RT.Statistics;
using SelbeLia.Hlp;


namespace Controllers.RT.Commands
{
    /// <summary>
    /// Класс, описывающий команду, посылаемую контроллеру
    /// </summary>
    public abstract class ControllerCommand
    {

        /// <summary>
        /// Taken from the proxy block's ModbusDeviceNum in the constructor. It is written as byte 0
        /// of each request and must match byte 0 of the reply.
        /// </summary>
        protected byte _deviceNum;
        /// <summary>
        /// Written as byte 2 of the request, and the reply's byte 2 must equal it.
        /// </summary>
        protected byte _subCommandCode;
        /// <summary>
        /// Exact reply size expected. 0 means any length of at least 3 bytes is accepted.
        /// </summary>
        protected int _replyMessageLength;
        protected ControllerDriver _driver;        
        protected CommandStatistics _statistics;
        protected byte[] _reply;
        protected LoggerHlp _commandLogger;
        /// <summary>
        /// Set by WorkUpCommand from validation, then possibly overwritten by ProcessError or
        /// SetCustomError.
        /// </summary>
        protected ReplyStatus _replyStatus;
        int _errorCode;
        CommandState _commandState;

        /// <summary>
        /// When set, the next WorkUpCommand consumes it instead of validating this command's own
        /// reply.
        /// </summary>
        protected ControllerCommand _mergedCommand;
        public CommandState CommandState
        {
            get
            {
                return _commandState;
            }
            set
            {
                _commandState = value;
            }
        }



        /// <summary>
        /// Filled on first use by the ErrorsDescriptions property and then reused by all commands.
        /// </summary>
        static ErrorsDescriptions s_ErrorsDescriptions = null;

        /// <summary>
        /// Request bytes accumulated as boxed bytes; RequestMessage copies them out into a byte
        /// array.
        /// </summary>
        protected ArrayList bh = new ArrayList();

        protected ControllerCommand()
        {

        }

        /// <summary>
        /// Uses the parameterless constructor, which may be non-public because of the true
        /// argument, so no driver is needed. The instance is marked Completed so it is not treated
        /// as ready to run.
        /// </summary>
        public static ControllerCommand CreateNotUsedInstance(Type typeCommand)
        {
            //создать экземпляр конкретной команды через конструктор без параметров,
            // для того что бы получить атрибуты новой команды.
            ControllerCommand notUsedInstanceCommand = (ControllerCommand)Activator.CreateInstance(typeCommand, true);
            notUsedInstanceCommand.CommandState = CommandState.Completed;
            return notUsedInstanceCommand;
        }

        /// <summary>
        /// Requires a driver with a proxy block config, because the device number and logger name
        /// come from it before the start signature is written.
        /// </summary>
        public ControllerCommand(byte subCommandCode, ControllerDriver driver)
        {

            _commandState = CommandState.ReadyForStart;
            _driver = driver;
            _deviceNum = (byte)_driver.ProxyFB.Config.ModbusDeviceNum;
            _commandLogger = new LoggerHlp(_driver.FullName, LogCategories.Communication);
            AddStartSignature(subCommandCode);
           
        }
        public ControllerDriver Driver
        {
            get { return _driver; }
        }
        public CommandStatistics CommandStatistics
        {
            get { return _statistics; }
        }
        protected virtual CommandStatistics CreateCommandStatistics()
        {
            return new Controllers.RT.Statistics.CommandStatistics();
        }
        /// <summary>
        /// Starts a fresh statistics record. Calling it again replaces the previous unfinished
        /// record.
        /// </summary>
        public void AddToStatisticsRequest()
        {
            _statistics = CreateCommandStatistics();
            _statistics.CommandStart();
        }
        /// <summary>
        /// Does nothing unless AddToStatisticsRequest ran first. Clearing the field afterwards
        /// makes a second call a no-op, so a command is counted once per request.
        /// </summary>
        public void AddToStatisticsReplay()
        {
            if (_statistics == null)
            {
                return;
            }
            _statistics.CommandEnd(_replyStatus == ReplyStatus.OK);
            _driver.ControllerStatistics.AddCommandStatistics(this);
            _statistics = null;
        }

        /// Очищаем массив запросов и обнуляем значения длин
        public void InitRequest()
        {
            // Resets the buffer, reply and expected length. Subclasses call this at the start of
            // InitCommand so the constructor's start signature is not left in front of the rebuilt
            // frame.
            bh = new ArrayList();
            _reply = new byte[0];
            _replyMessageLength = 0;
        }

        /// <summary>
        /// Also updates _subCommandCode, so the reply check follows the last signature written.
        /// </summary>
        protected void AddStartSignature(byte subCommandCode)
        {
            _subCommandCode = subCommandCode;
            AddBytesToCommand(_deviceNum);
            AddBytesToCommand((byte)0x41);
            AddBytesToCommand(_subCommandCode);
        }

        protected void AddBytesToCommand(byte[] bytes)
        {
            bh.AddRange(bytes);

        }
        protected void AddBytesToCommand(byte bt)
        {
            bh.Add(bt);

        }
        protected void AddBytesToCommand(long value)
        {
            bh.AddRange(BitConverter.GetBytes(value));
        }
        protected void AddBytesToCommand(int value)
        {
            bh.AddRange(BitConverter.GetBytes(value));
        }
        protected void AddBytesToCommand(short value)
        {
            bh.AddRange(BitConverter.GetBytes(value));
        }

        public int ReplyMesAdjustedLength
        {
            get
            {
                return _replyMessageLength;
            }


        }

        /// <summary>
        /// Copies the buffer each time, so callers get a snapshot that later edits to bh do not
        /// change.
        /// </summary>
        public virtual byte[] RequestMessage
        {
            get
            {
                byte[] message = new byte[bh.Count];
                bh.CopyTo(message);
                return message;
            }
        }

        public byte[] ReplyMessage
        {
            get
            {
                return _reply;
            }
        }

        public ReplyStatus StatusOfCurrentReplay
        {
            get
            {
                return _replyStatus;
            }
        }

        /// <summary>
        /// Keeps only the first replyLength bytes. Array.Copy throws if replyLength exceeds the
        /// source array's length.
        /// </summary>
        public void SetReply(byte[] reply, int replyLength)
        {
            _reply = new byte[replyLength];
            Array.Copy(reply, 0, _reply, 0, replyLength);
        }





        /// <summary> Добавляет CRC к сообщению запроса.</summary>
        protected void AddCrcToMessage()
        {

            // The CRC covers every byte added so far, so this must be the last append in
            // InitCommand.
            byte[] crc = BitConverter.GetBytes(CRC.Calculate(RequestMessage));
            AddBytesToCommand(crc[0]);
            AddBytesToCommand(crc[1]);

        }

        /// <summary> Возвращает статус сообщения </summary>
        private ReplyStatus IsReplyCorrect()
        {
            return IsReplyCorrect(ReplyMessage, ReplyMesAdjustedLength, _deviceNum, _subCommandCode);
        }
        /// <summary>
        /// Checks run in order, and the first failure decides the status: empty, length, device
        /// number, command byte 0x41, subcommand, then CRC. For example, a 2-byte reply with an
        /// expected length of 0 gives WrongLength before the device number is looked at.
        /// </summary>
        public static ReplyStatus IsReplyCorrect(byte[] replyMessage, int replyMesAdjustedLength, byte deviceNum,byte subCommandCode)
        {
            if (replyMessage.Length == 0)
            {               
                return ReplyStatus.ZeroLength;
            }
            // A zero expected length turns the exact length check off for commands whose replies
            // vary in size; a reply shorter than its three header bytes is refused either way.
            if ((replyMesAdjustedLength != 0 && replyMessage.Length != replyMesAdjustedLength) || replyMessage.Length < 3)
            {
                return ReplyStatus.WrongLength;
            }
            if (replyMessage[0] != deviceNum)
            {
                return ReplyStatus.WrongDeviceNum;
            }
            if (replyMessage[1] != 0x41)
            {
                return ReplyStatus.WrongCommand;
            }
            if (replyMessage[2] != subCommandCode)
            {
                return ReplyStatus.WrongSubCommand;
            }
            if (!CRC.CheckCrc(replyMessage))
            {
                return ReplyStatus.WrongCRC;
            }
            return ReplyStatus.OK;
        }
        /// <summary>
        /// Корректирует таймаут команды.
        /// </summary>
        /// <param name="timeout">время таймаута в миллисекундах</param>
        public virtual double CorrectTimeout(double timeout)
        {
            return timeout;
        }

        /// <summary> Метод обработки ответного сообщения. </summary> 
        protected virtual bool ProcessResult()
        {
            return true;
        }


        /// <summary> Метод обработки ответного сообщения в поле Reply.ReplyMessage в случае, если сообщение
        /// некорректное.
        /// На вход:
        ///  message текст ошибки
        /// На выходе: bool, надо или нет ставить параметр CommandStatusError в true
        /// при анализе параметра informCommandManager в методе ProcessError класса ControllerDriver
        /// возвращает false, если вызван из нестандартного класса. </summary> 

        protected virtual bool ProcessError(string message)
        {
            // A status that passed validation is changed to CustomError, so an error raised from
            // ProcessResult is not reported as OK. An existing failure status is kept.
            if (_replyStatus == ReplyStatus.OK)
            {
                _replyStatus = ReplyStatus.CustomError;
            }


            _replyErrorMessage = message;
            string logMessage = string.Format("Error '{0}' in command {1}", message, GetType().Name);
            if (_commandLogger.CachedEnabled)
            {
                _commandLogger.Trace("ProcessError", logMessage);
            }
            //Добавление команд проверки соединения при любой ошибке в командах RT

            if (!(this is LoadConfigCommand || this is CheckConnectionCommand || this is UploadCommand || this is DeleteFileCommand))
            {
                // Any error in other command types queues a connection check. The four excluded
                // types do not, so a failing connection check does not queue another one.
                _driver.PutCheckConnectionCommandToCommandsQueue();
                TimedTrace.WriteTimed(string.Format("{0}: {1}", _driver.FullName, logMessage));
            }
            return true;

        }


        /// <summary> Обработка ответного сообщения драйвером контроллера</summary>
        public bool WorkUpCommand()
        {
            // The merged command is cleared before it is processed, so it is handled once, and
            // this path skips reply validation.
            if (_mergedCommand != null)
            {
                ControllerCommand subCommand = _mergedCommand;
                _mergedCommand = null;
                return ProcessMergedCommand(subCommand);
            }
            // The status is stored on the command, so statistics and ReplyErrorMessage see the
            // same result.
            _replyStatus = IsReplyCorrect();
            if (_commandLogger.CachedEnabled)
            {
                _commandLogger.Trace("WorkUp command", string.Format("{0} command {1} reply: {2}", _driver.FullName, GetType(), _replyStatus));
            }
            if (_replyStatus == ReplyStatus.OK)
            {
                _driver.OnCommandNoError();
                // The completion handler runs only when ProcessResult returns true. Failures
                // reported through ProcessError do not call it.
                bool res= ProcessResult();
                if(res && _completed!=null)
                {
                    _completed(this);

                }
                return res;

            }
            else
            {
                // The driver is told about the error before the subclass's ProcessError runs,
                // which receives the status name as its message.
                _driver.OnCommandError();
                return ProcessError(_replyStatus.ToString());
            }

        }


        /// <summary> Обработка ответного сообщения драйвером контроллера, если мы приняли слитную команду.
        /// На вход:
        ///  ControllerCommand mergedCommand - слитная команда.
        ///  return bool - true, если смогли обработать успешно.
        /// false - если нет. </summary>
        protected virtual bool ProcessMergedCommand(ControllerCommand mergedCommand)
        {
            return true;
        }

        /// <summary>
        /// By default the whole frame is rebuilt, so a resent command gets fresh values from
        /// InitCommand.
        /// </summary>
        public virtual void RefreshCommand()
        {
            InitCommand();
        }

        public virtual string CommandID
        {
            get { return ""; }
        }

        public ControllerCommand MergedCommand
        {
            get { return _mergedCommand; }
        }

        public int ErrorCode
        {
            get { return _errorCode; }

        }


        /// <summary>
        /// Loaded from ErrorsDescriptions.xml through ErrorsDescriptions.Load, using
        /// LoadConfigCommand's type, and then cached in the static field.
        /// </summary>
        private static ErrorsDescriptions ErrorsDescriptions
        {
            get
            {
                if (s_ErrorsDescriptions == null)
                {
                    s_ErrorsDescriptions = ErrorsDescriptions.Load(typeof(LoadConfigCommand), "ErrorsDescriptions.xml");
                }
                return s_ErrorsDescriptions;
            }

        }

        string _replyErrorMessage;

        /// <summary>
        /// Prefers the text passed to ProcessError. Otherwise it returns the status name, for
        /// example "WrongCRC".
        /// </summary>
        public string ReplyErrorMessage
        {
            get
            {
                if (!string.IsNullOrEmpty(_replyErrorMessage))
                {
                    return _replyErrorMessage;
                }
                return _replyStatus.ToString();
            }
        }

        public virtual void InitCommand()
        {
        }
        /// <summary>
        /// Loads the shared descriptions on first call.
        /// </summary>
        public static string GetErrorDescription(int errorCode)
        {
            ErrorsDescriptions errorsDescriptions = ErrorsDescriptions;
            return errorsDescriptions.GetDescriptionByCode(errorCode);
        }

        /// <summary>
        /// Sets the code and CustomError together. The status is no longer OK, so the ProcessError
        /// call that usually follows keeps CustomError.
        /// </summary>
        protected void SetCustomError(int errorCode)
        {
            _errorCode = errorCode;
            _replyStatus = ReplyStatus.CustomError;
        }

        Action<ControllerCommand> _completed;

        /// <summary>
        /// Only one handler is allowed per command; a second call throws rather than replacing or
        /// chaining.
        /// </summary>
        public void SetCompletedHandler(Action<ControllerCommand> completed)
        {
            if(_completed!=null)
            {
                throw new InvalidOperationException("Completed уже установлен");
            }
            _completed = completed;

        }
    }
}
