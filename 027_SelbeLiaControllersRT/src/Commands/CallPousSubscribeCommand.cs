/*
 * Sends the POU-call block that SubscribeControlDriver has already serialized into the stream,
 * prefixed with the current subscribe id. The command always finishes; a non-zero status byte only
 * triggers Resubscribe, so the whole subscription is rebuilt.
 */
using System.IO;
using SelbeLia.Controllers.RT.Drivers;

namespace SelbeLia.Controllers.RT.Commands
{
	public class CallPousSubscribeCommand : SubscribeControlCommand
	{
		public CallPousSubscribeCommand(ControllerSession session, global::Controllers.RT.ControllerDriver driver, MemoryStream stream) : base(session, driver, CommandNumbers.SubscribeControlFunc.CallPous)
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
			}
			return true;
		}
	}
}
