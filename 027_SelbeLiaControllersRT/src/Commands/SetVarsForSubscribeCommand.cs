/*
 * Sends the values SubscribeControlDriver queued for writing, already serialized into the stream,
 * for the current subscribe id. The command finishes either way; a non-zero status byte makes the
 * driver rebuild the subscription through Resubscribe.
 */
using System.IO;
using System.Linq;
using SelbeLia.Controllers.RT.Drivers;

namespace SelbeLia.Controllers.RT.Commands
{
	public class SetVarsForSubscribeCommand : SubscribeControlCommand
	{
		public SetVarsForSubscribeCommand(ControllerSession session, global::Controllers.RT.ControllerDriver driver, MemoryStream stream) : base(session, driver, CommandNumbers.SubscribeControlFunc.SetVarsForSubscribe)
		{
			AddBytesToCommand(session.SubscribeControlDriver.SubscribeId.Value);
			AddBytesToCommand(stream.ToArray());
			AddCrcToMessage();
			_replyMessageLength = 6;
		}
		
		protected override bool ProcessResult()
		{
			var status = ReplyMessage[3]; // Status
			if (status != 0)
			{
				_session.SubscribeControlDriver.Resubscribe();
				return true;
			}
			return true;
		}
	}
}
