/*
 * Asks the controller to open a new subscription, identifying this host by its first local IP
 * address padded with zeros to 16 bytes. The reply byte at offset 3 is either 0xff, reported as an
 * error, or the new subscribe id stored on the driver.
 */
using System.Linq;
using AlvaVio.Framework.Core.Properties;

namespace SelbeLia.Controllers.RT.Commands
{
    public class CreateSubscribeCommand : SubscribeControlCommand
	{
		public CreateSubscribeCommand(ControllerSession session, global::Controllers.RT.ControllerDriver driver) : base(session, driver, CommandNumbers.SubscribeControlFunc.CreateSubscribe)
		{
			var addressBytes = AlvaVio.Library.Network.IPAddressHlp.LocalAddresses.First().GetAddressBytes();
			AddBytesToCommand(addressBytes);
			// A 4-byte IPv4 address gets 12 zero bytes; a 16-byte IPv6 address gets none.
			AddBytesToCommand(new byte[16 - addressBytes.Length]);
			AddCrcToMessage();
			_replyMessageLength = 6;
		}
		
		protected override bool ProcessResult()
		{
			var reply = ReplyMessage[3];
			if (reply == 0xff)
			{
				return ProcessError(
					string.Format(AlvaVio.Framework.Core.Properties.Resources.CreateSubscribeCommand_ProcessResult_Ошибка_создания_подписки));
			}

			_session.SubscribeControlDriver.SubscribeId = reply;
			return true;
		}
	}
}
