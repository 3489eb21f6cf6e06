/*
 * Sends the extended archive read, which carries request flags, a minimum timestamp, an archive id
 * and a task number along with the label and the maximum context size. The reply is parsed by the
 * inherited ProcessResult, which takes item widths from the reply's flags byte.
 */
using System;
using Controllers.Configuration;
using Controllers.RT.Commands;

namespace Controllers.RT.Archive
{
    public class ReadArchiveExCommand : ReadArchiveCommand
    {
        private readonly GlobalPinAddressType _addressType;
        private readonly DateTime _minTime;
        private readonly int _archiveTask;

        /// <summary>
        /// создание экземпляра команды
        /// </summary>
        /// <param name="nextContextLabel">метка контекста следующего архивного пакета</param>
        /// <param name="driver">драйвер контроллера</param>
        /// <param name="addressType">тип адресации пинов контроллера</param>
        /// <param name="minTime">минимальный метка времени архива</param>
        /// <param name="archiveTask">номер задачи для расширенного чтения архива</param>
        public ReadArchiveExCommand(int nextContextLabel, ControllerDriver driver, GlobalPinAddressType addressType, DateTime minTime, int archiveTask) : 
            base(nextContextLabel, driver)
        {
            _addressType = addressType;
            _minTime = minTime;
            _archiveTask = archiveTask;
        }

        public override void InitCommand()
        {
            InitRequest();

            AddStartSignature((byte) Const.ModbusExtensionFunctions.ReadArchiveEx);

            // ParamAddressId8 asks for 8-byte unique pin ids instead of 2-byte indexes, which is
            // how ArchiveItem decodes each record when the flag is set.
            ReadArchiveFlags flags = ReadArchiveFlags.Ok;
            if (_addressType == GlobalPinAddressType.UniqueId8)
            {
                flags |= ReadArchiveFlags.ParamAddressId8;
            }
            if (_driver.SuppportVariableResponseLen)
                flags |= ReadArchiveFlags.ArchiveTrimResponse;

            // чтение архива всех задач
            flags |= ReadArchiveFlags.ArchiveFromMultiple;

            // The request body goes in this order: flags byte, 8-byte minimum time, context label,
            // maximum context size, archive id of zero, then the task number.
            AddBytesToCommand((byte)flags);
            AddBytesToCommand(ArchiveTime.DateTimeToArchiveTime(_minTime));
            AddBytesToCommand(_nextContextLabel);
            AddBytesToCommand(_maxContextSize);
            AddBytesToCommand((short)0); // идентификатор архива
            AddBytesToCommand((short)_archiveTask);

            AddCrcToMessage();

            // A fixed expected reply length, computed as in the base command, is set only when a
            // trimmed response was not requested; otherwise this method sets none.
            if ((flags & ReadArchiveFlags.ArchiveTrimResponse) == 0)
            {
                _replyMessageLength = 2 + 1 + 1 + 4 + 2 + _maxContextSize + 2;
            }
        }
    }
}
