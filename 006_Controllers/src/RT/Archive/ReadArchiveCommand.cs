/*
 * Requests one archive packet from the controller and applies it to the pins. InitCommand sends
 * the next-context label and the maximum context size. ProcessResult reads the flags, the
 * following label and a context from the reply. It lets ArchiveContext split the context into
 * blocks and push their values to the global group pins. It then reports success or failure to the
 * reading manager.
 */
using System;
using AlvaVio.Library;
using Controllers.RT.Commands;
using SelbeLia.Common.Logging;

namespace Controllers.RT.Archive
{
	/// <summary>
	/// команда чтения архивов
	/// </summary>
	public class ReadArchiveCommand : ControllerCommand
	{
		/// <summary>
		/// Newest block time of the last parsed context; it stays unchanged when the reply carries
		/// no context.
		/// </summary>
		protected DateTime _lastTimeMark;
		/// <summary>
		/// Holds the label to send, and is then overwritten with the label the reply returns.
		/// </summary>
		protected int _nextContextLabel;
		protected bool _emptyArchive;
		protected bool _archiveTaskAbsent;
	    protected bool _zeroSize;
	    protected short _maxContextSize;

        /// <summary>
        /// создание экземпляра команды
        /// </summary>
        /// <param name="nextContextLabel">метка контекста следующего архивного пакета</param>
        /// <param name="driver">драйвер контроллера</param>
        public ReadArchiveCommand(int nextContextLabel, ControllerDriver driver) : 
            base((byte)Const.ModbusExtensionFunctions.ReadArchive, driver)
		{
			_nextContextLabel = nextContextLabel;
			_commandLogger.Category = LogCategories.Archive;
            _maxContextSize = (short)_driver.Manager.Ability.MaxContextSize;
        }

		/// <summary>
		/// формирование запроса команды
		/// </summary>
		public override void InitCommand()
		{
			InitRequest();

			AddStartSignature((byte)Const.ModbusExtensionFunctions.ReadArchive);
			// The expected reply size mirrors the offsets parsed in ProcessResult: 4 leading bytes
			// with flags at index 3, a 4-byte label, a 2-byte context size, the context itself and
			// 2 trailing bytes; e.g. a maximum context of 256 gives 268.
			_replyMessageLength = 2 + 1 + 1 + 4 + 2 + _maxContextSize + 2; 
			
			// обязательные параметры команды
			AddBytesToCommand(BitConverter.GetBytes(_nextContextLabel));
            AddBytesToCommand(BitConverter.GetBytes(_maxContextSize));

			AddCrcToMessage();
		}


        /// <summary>
        /// Размер пришедшего контекста равен нулю
        /// </summary>
		public bool ZeroSize
		{
            get { return _zeroSize; }
		}

        /// <summary>
        /// Все архивы пустые
        /// </summary>
        public bool EmptyArchive
        {
            get { return _emptyArchive; }
        }

        /// <summary>
        /// Отсутствует задача чтения архивов
        /// </summary>
        public bool ArchiveTaskAbsent
        {
            get { return _archiveTaskAbsent; }
        }

		/// <summary>
		/// метка времени последнего блока архива
		/// </summary>
		public DateTime LastTimeMark
		{
			get { return _lastTimeMark; }
		}

		/// <summary>
		/// метка контекста следующего пакета
		/// </summary>
		public int NextContextLabel
		{
			get { return _nextContextLabel; }
		}

		/// <summary>
		/// обработка байтового массива ответа контроллера
		/// </summary>
		protected override bool ProcessResult()
		{
			// Twelve bytes is a reply with an empty context: 10 leading bytes plus the 2 trailing
			// bytes.
			if (ReplyMessage.Length < 12)
			    return ProcessError("ReplyMessage.Length < 12");

		    // The same flags byte also sets the address and value widths that ArchiveItem uses
		    // when the context is decoded.
		    var flags = (ReadArchiveFlags) ReplyMessage[3];
			_emptyArchive = (flags & ReadArchiveFlags.EmptyArchive) != 0;
            _archiveTaskAbsent = (flags & ReadArchiveFlags.ArchiveTaskAbsent) != 0;
			
            _nextContextLabel = BitConverter.ToInt32(ReplyMessage, 4);

			int contextSize = (ushort) BitConverter.ToUInt16(ReplyMessage, 8);
            if (contextSize == 0)
            {
                _zeroSize = true;
            }
            else
            {
                var context = new byte[contextSize];
                Array.Copy(ReplyMessage, 10, context, 0, contextSize);

                var archiveContext = new ArchiveContext(_commandLogger, flags, _driver);
                try
                {
                    archiveContext.FillUp(context);
                    // Deadband checking is off here, so only the minimum-interval time test in
                    // ArchiveBlock filters repeated values.
                    archiveContext.WorkUp(_driver.ProxyFB.GlobalGroup.Items, _driver.Config, false);
                }
                catch (Exception exception)
                {
                    TimedTrace.WriteException(false, exception);
                    return ProcessError(exception.Message);
                }
                _lastTimeMark = archiveContext.LastTimeMark;
            }

		    _driver.Manager.ReadingManager.OnReadArchiveCommandSucceed(this);
		    
			return true;
		}

        /// <summary>
        /// обработка ошибки
        /// </summary>
        protected override bool ProcessError(string message)
        {
            // Notifies the manager before the base handling; this also runs when ProcessResult
            // fails on a short reply or a parse error.
            _driver.Manager.ReadingManager.OnReadArchiveCommandError(this);

            return base.ProcessError(message);
        }
    }
}
