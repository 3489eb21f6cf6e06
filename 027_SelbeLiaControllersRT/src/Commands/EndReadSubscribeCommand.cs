/*
 * Closes a completed read for the current subscription. OnEndRead runs before the status check, so
 * the driver returns to its Ready stage even when a non-zero status triggers Resubscribe.
 */
using AlvaVio.Library;

namespace SelbeLia.Controllers.RT.Commands
{
	public class EndReadSubscribeCommand : SubscribeControlCommand
	{
		public EndReadSubscribeCommand(ControllerSession session, global::Controllers.RT.ControllerDriver driver) : base(session, driver, CommandNumbers.SubscribeControlFunc.EndReadSubscribe)
		{
			AddBytesToCommand(session.SubscribeControlDriver.SubscribeId.Value);
			AddCrcToMessage();
			_replyMessageLength = 6;
		}
		
		protected override bool ProcessResult()
		{
			_session.SubscribeControlDriver.OnEndRead();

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
