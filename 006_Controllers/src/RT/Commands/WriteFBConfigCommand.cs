/*
 * Writes one function block's configuration, taken from the project item with the given ID, to the
 * controller. The item is looked up when the command is built, while its user task and FBConfig
 * data are resolved only when the request is composed.
 */
using System;
using Controllers.Configuration;
using SelbeLia.Hlp;

namespace Controllers.RT.Commands
{
    class WriteFBConfigCommand : ControllerCommand
    {
        private readonly int _itemID;
        private readonly bool _writeByID;
        private ITreeObjectHlp _item;

        public WriteFBConfigCommand(ControllerDriver driver, int itemID, bool writeByID)
            : base(0x45, driver)
        {
            _itemID = itemID;
            _writeByID = writeByID;
            // Resolved once at construction; InitCommand works from this reference.
            _item = _driver.Project.ItemByID(_itemID);
        }

        protected override bool ProcessResult()
        {
            return true;
        }

        public override void InitCommand()
        {
            // An item with no user task makes the command throw instead of sending.
            var task = _driver.Config.GetUserTask(_item);
            if (task == null)
                throw new InvalidOperationException("Для элемента " + _item.DisplayName + " не найдена задача");
            var fbNumber = task.GetFbNumber(_itemID);
            var fbConfig = new FBConfig(task, _item.FBObject, _item);

            InitRequest();
            AddStartSignature(0x45);
            // Payload: the by-ID flag, the item ID, the task's NumberSameType and the block number
            // as 16-bit values, then the data size and bytes; the reply is 6 bytes.
            AddBytesToCommand((byte)(_writeByID ? 1 : 0));
            AddBytesToCommand(_itemID);

            AddBytesToCommand((short)task.NumberSameType);
            AddBytesToCommand((short)fbNumber);
            AddBytesToCommand(fbConfig.DataSize);
            AddBytesToCommand(fbConfig.DataBytes);
            AddCrcToMessage();
            _replyMessageLength = 0x6;
            if (_commandLogger.CachedEnabled)
                _commandLogger.Trace("WriteFBConfigCommand.InitCommand", "ID = {0} Name = {1}", _itemID, _item.DisplayName);

        }
    }
}
