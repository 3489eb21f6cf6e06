/*
 * Sends a universal-protocol request of type JSON and deserializes the reply into TResponse. The
 * payload is the method name, the line test and the request JSON, joined by newlines. A non-zero
 * 32-bit status at offset 3 becomes an 8-digit hex error; otherwise the body is read from offset
 * 7.
 */
using System;
using Controllers.RT;
using Controllers.RT.Commands;
using AlvaVio.Library.Persistence;

namespace SelbeLia.Controllers.RT.Commands
{
	public class JsonControllerCommand<TResponse> : ControllerCommand
	{
		private TResponse _response;

		public JsonControllerCommand(ControllerDriver driver, string method, object request) : base(CommandNumbers.UniversalProtocol, driver)
		{
			AddBytesToCommand((int) CommandNumbers.UniversalProtocolRequestType.JSON);
			// A string request is taken as ready-made JSON; any other object is serialized first.
			var json = request as string;
			if (json == null)
			{
				json = JsonSerializerHlp.WriteToString(request);
			}
			
			var requestBytes = JsonSerializerHlp.WriteToArray(method + "\ntest\n" + json);
			AddBytesToCommand(requestBytes);
			AddCrcToMessage();
			_replyMessageLength = 0;
		}

		public TResponse Response => _response;

		protected override bool ProcessResult()
		{
			var status = BitConverter.ToInt32(ReplyMessage, 3); // Status
			if (status != 0)
			{
				return ProcessError($@"Ошибка {status:x8}");
			}
			
			_response = JsonSerializerHlp.ReadFromArray<TResponse>(ReplyMessage, 7);
			return true;
		}
	}
}
