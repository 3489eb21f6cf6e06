/*
 * Reads the current values of subscribed items in chunks. Each request carries the subscribe id,
 * the task and position to resume from, and the maximum payload size. Each reply gives the next
 * task at offset 4 (0xff when finished) and the next position at offset 5. Payload from every
 * chunk is collected in _readingStream and, after the last chunk, handed whole to
 * SubscribeControlDriver.ReceiveData.
 */
using System;
using System.IO;
using SelbeLia.Controllers.RT.Drivers;
using SelbeLia.Controllers.RT.Services.ControllerManager;

namespace SelbeLia.Controllers.RT.Commands
{
	public class GetVarsForSubscribeCommand : SubscribeControlCommand
	{
		public GetVarsForSubscribeCommand(ControllerSession session, global::Controllers.RT.ControllerDriver driver, short maxSize) : base(session, driver, CommandNumbers.SubscribeControlFunc.GetVarsForSubscribe)
		{
			// A maxSize of 1024 gives a requested payload of 1015; 0 stays 0.
			_maxSize = maxSize == 0 ? 0 : maxSize - 9;
			// Without variable-length replies, 1024 expects 1026 bytes back.
			_replyMessageLength = driver.Manager.Ability.SupportVariableReplyLength ? 0 : 2 + maxSize;
		}

		public override void RefreshCommand()
		{
			InitCommand();
		}

		public override void InitCommand()
		{
			InitRequest();
			AddStartSignature((byte)CommandNumbers.SubscribeControl);
			AddBytesToCommand((byte)CommandNumbers.SubscribeControlFunc.GetVarsForSubscribe);
			AddBytesToCommand(_session.SubscribeControlDriver.SubscribeId.Value);
			AddBytesToCommand(_startTask);
			AddBytesToCommand(_startPos);
			AddBytesToCommand(_maxSize);
			AddCrcToMessage();
		}
		
		protected override bool ProcessResult()
		{
			var status = ReplyMessage[3]; // Status
			if (status != 0)
			{
				_session.SubscribeControlDriver.Resubscribe();
				return true;
			}
			byte? nextTask = ReplyMessage[4] == 0xff ? new byte?() : ReplyMessage[4];
			// Drops the 9 leading bytes and the last 2: a 100-byte reply adds 89 bytes.
			_readingStream.Write(ReplyMessage, 9, ReplyMessage.Length - 11);
			if (!nextTask.HasValue)
			{
				_session.SubscribeControlDriver.ReceiveData(_driver, _readingStream);
				return true;
			}

			_startTask = nextTask.Value;
			_startPos = BitConverter.ToInt32(ReplyMessage, 5);
			// The command stays unfinished. InitCommand writes the updated _startTask and
			// _startPos into the next request built by RefreshCommand.
			return false;
		}

		private byte _startTask;
		private int _startPos;

		private int _maxSize;
		private MemoryStream _readingStream = new MemoryStream();
	}
}
