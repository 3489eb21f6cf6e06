/*
 * Builds the subscribe-control request that registers items on the controller's subscription.
 * Items are grouped by task index. Each group is written as a task byte and a two-byte item count,
 * followed by each item's subscription id and definition bytes, and the whole request is capped at
 * the controller's MaxContextSize. When the reply's status byte is zero, the items actually sent
 * go to the exchange protocol; a non-zero status triggers Resubscribe instead.
 */
using System.Collections.Generic;
using System.Linq;
using SelbeLia.Controllers.RT.Drivers;
using SelbeLia.Controllers.RT.Services.ControllerManager;
using SelbeLia.Controllers.Services.ConfigurationService;

namespace SelbeLia.Controllers.RT.Commands
{
	public class AddVarToSubscribeCommand : SubscribeControlCommand
	{
		private readonly List<ItemSubscribtionEntry> _entries;
		public AddVarToSubscribeCommand(ControllerSession session, global::Controllers.RT.ControllerDriver driver, List<ItemSubscribtionEntry> entries) : base(session, driver, CommandNumbers.SubscribeControlFunc.AddVarToSubscribe)
		{
			_entries = new List<ItemSubscribtionEntry>();
			AddBytesToCommand(session.SubscribeControlDriver.SubscribeId.Value);
			var maxLen = driver.Manager.Ability.MaxContextSize;

			var itemsByTask = entries.GroupBy(def => def.ItemDef.TaskIndex).ToArray();
			// Three bytes of each task header are kept until that header is written.
			maxLen -= 3 * itemsByTask.Length;
			AddBytesToCommand((byte)itemsByTask.Length);
			foreach (var items in itemsByTask)
			{
				AddBytesToCommand((byte)items.Key);
				// pos marks the count placeholder, which is patched once the group's loop knows
				// how many items fit.
				int pos = bh.Count;
				AddBytesToCommand((short)0);
				maxLen += 3;
				short i = 0;
				foreach (var entry in items)
				{
					var def = entry.ItemDef;
					var defBytes = _session.SubscribeControlDriver.ComplexDataExchangeProtocol.GetItemDefCommandBytes(def, entry.Hash);
					// Items whose id and definition would go past the context size (4 bytes left
					// for the CRC) are left out; Entries shows the ones actually sent.
					if (bh.Count + 4 + defBytes.Length + 4 > maxLen)
					{
						// break only ends this task's group; later groups are still tried against
						// the remaining space.
						break;
					}
					AddBytesToCommand(entry.ItemSubscribtionId);
					AddBytesToCommand(defBytes);
					_entries.Add(entry);
					i++;
				}
				// The count is stored low byte first: 300 items gives 0x2C, then 0x01.
				bh[pos] = (byte)i;
				bh[pos + 1] = (byte) (i / 256);
			}
			AddCrcToMessage();
			_replyMessageLength = 6;
		}

		public List<ItemSubscribtionEntry> Entries => _entries;

		protected override bool ProcessResult()
		{
			var status = ReplyMessage[3]; // Status
			if (status != 0)
			{
				_session.SubscribeControlDriver.Resubscribe();
				return true;
			}

			// Only the items that fit are handed over. The driver puts the rest back in its queue
			// after comparing Entries with its input.
			_session.SubscribeControlDriver.ComplexDataExchangeProtocol.AddSubscribedItems(_entries);

			return true;
		}
	}
}
