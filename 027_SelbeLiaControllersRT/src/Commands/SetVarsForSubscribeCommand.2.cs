/*
 * Builds a command that sends a stream's bytes for the current subscription and resubscribes when
 * the reply reports an error.
 */
using System.IO;

namespace SelbeLia.Controllers.RT.Commands
{
    public class SetVarsForSubscribeCommand : SubscribeControlCommand
    {
        public SetVarsForSubscribeCommand(ControllerSession session, global::Controllers.RT.ControllerDriver driver, MemoryStream stream)
            : base(session, driver, CommandNumbers.SubscribeControlFunc.SetVarsForSubscribe)
        {
            AddBytesToCommand(session.SubscribeControlDriver.SubscribeId.Value);
            AddBytesToCommand(stream.ToArray());
            // The CRC covers everything added before it, so it must be appended last.
            AddCrcToMessage();
            _replyMessageLength = 6;
        }

        protected override bool ProcessResult()
        {
            // Byte 3 of the reply holds the error code.
            var error = ReplyMessage[3];
            if (error != 0)
                _session.SubscribeControlDriver.Resubscribe();
            // Returns true even on error, because recovery happens through Resubscribe.
            return true;
        }
    }
}
