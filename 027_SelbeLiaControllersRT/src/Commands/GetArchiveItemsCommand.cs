/*
 * Asks the controller for the subscription ids of archive items. The request holds a two-byte item
 * count followed, per item, by its task byte and definition bytes, and it stops adding items once
 * the next one would pass MaxContextSize. Entries keeps exactly the items sent, in order, because
 * the reply is read as one five-byte block per item in that same order.
 */
using System;
using System.Collections.Generic;
using SelbeLia.Controllers.RT.Drivers;
using SelbeLia.Controllers.Services.ConfigurationService;

namespace SelbeLia.Controllers.RT.Commands
{
	public class GetArchiveItemsCommand : SubscribeControlCommand
	{
		private readonly List<ItemSubscribtionEntry> _entries;
		public GetArchiveItemsCommand(ControllerSession session, global::Controllers.RT.ControllerDriver driver, IEnumerable<ItemSubscribtionEntry> entries) : base(session, driver, CommandNumbers.SubscribeControlFunc.GetArchiveItems)
		{
            _entries = new List<ItemSubscribtionEntry>();
            var maxLen = driver.Manager.Ability.MaxContextSize;
            // pos marks the count placeholder that is patched after the loop.
            int pos = bh.Count;
            AddBytesToCommand((short)0);
            short count = 0;
			foreach (var entry in entries)
            {
                var defBytes = _session.SubscribeControlDriver.ComplexDataExchangeProtocol.GetItemDefCommandBytes(entry.ItemDef, entry.Hash);
                // The task byte is added after the size check (which counts it), so a rejected
                // item leaves nothing in the request.
                if (bh.Count + 1 + defBytes.Length + 4 > maxLen)
                {
                    break;
                }
                AddBytesToCommand((byte)entry.ItemDef.TaskIndex);
				AddBytesToCommand(defBytes);
				_entries.Add(entry);
				count++;
			}
			// The count is stored low byte first, as in AddVarToSubscribeCommand.
			bh[pos] = (byte)count;
			bh[pos + 1] = (byte)(count / 256);
			AddCrcToMessage();
			// For 3 items the expected length is 5 + 15 = 20 bytes.
			_replyMessageLength = 5 + 5 * count;// не нулевые байты в ответе контроллера(статус + ид)
		}

		public List<ItemSubscribtionEntry> Entries => _entries;

		protected override bool ProcessResult()
		{
			for (var i = 0; i < _entries.Count; i++)
			{
				var status = ReplyMessage[3 + i * 5]; // Status
				if (status == 0)
				{
					// Block i starts at 3 + 5i and holds a status byte, then a 32-bit id. An entry
					// with a non-zero status keeps its previous ItemSubscribtionId.
					_entries[i].ItemSubscribtionId = BitConverter.ToInt32(ReplyMessage, 3 + i * 5 + 1);
				}
			}
			return true;
		}
	}
}
