/*
 * Sends the binary configuration's version ID to the controller and accepts any well-formed reply
 * without reading it.
 */
namespace Controllers.RT.Commands
{
    class SetRTConfigIdCommand : ControllerCommand
    {
        public SetRTConfigIdCommand(ControllerDriver driver)
            : base(0x44, driver)
        {
        }

        protected override bool ProcessResult()
        {
            return true;
        }

        public override void InitCommand()
        {
            // Payload: a zero byte, the ID, then 20 zero bytes; the reply is 6 bytes.
            InitRequest();
            AddStartSignature(0x44);
            AddBytesToCommand((byte)0);
            var id = _driver.Manager.BinaryConfig.ConfigVersionID;
            AddBytesToCommand(id);
            AddBytesToCommand(new byte[20]);
            AddCrcToMessage();
            _replyMessageLength = 0x6;
            if (_commandLogger.CachedEnabled)
                _commandLogger.Trace("SetRTConfigIdCommand.InitCommand","ID = {0}", id);

        }
    }
}
