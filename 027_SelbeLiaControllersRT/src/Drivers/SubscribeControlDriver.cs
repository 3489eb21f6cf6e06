/*
 * Keeps one session's subscription to a controller and acts as a command provider for its
 * redundancy manager, choosing which subscribe-control command to send next. Subscribe, WriteData
 * and CallPou record work in locked lists and set _needSubscribe, while the EndReadingCycle driver
 * stage sets _needRead. GetCommandPriority reports the priority of pending work and GetNextCommand
 * builds a command for it, preferring a queued external command when its key is lower. Command
 * replies call back into ReceiveData, OnEndRead and Resubscribe. These move the driver between its
 * Ready and EndReading stages or rebuild the subscription from all known entries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Controllers.Configuration;
using Controllers.RT;
using Controllers.RT.Commands;
using AlvaVio.Library;
using SelbeLia.Common.Logging;
using SelbeLia.Controllers.RT.Common;
using SelbeLia.Controllers.RT.Commands;
using SelbeLia.Controllers.RT.Services.ControllerManager;
using SelbeLia.Controllers.Services.ConfigurationService;
using TranslatorST;

namespace SelbeLia.Controllers.RT.Drivers
{
	public class SubscribeControlDriver : IDisposable, IControllerCommandProvider
	{
		private readonly ControllerSession _session;

		/// <summary>
		/// Priority values that GetInternalCommandPriority returns for each kind of pending work.
		/// </summary>
		private const int SubscribeControlAddCommandPriority = 810;

		private const int SubscribeControlWriteCommandPriority = 809;

		private const int SubscribeControlReadCommandPriority = 808;

		private const int SubscribeControlPouCallCommandPriority = 811;

		private const int SubscribeControlEndReadCommandPriority = 814;

		private readonly List<ItemSubscribtionEntry> _itemsToSubscribe = new List<ItemSubscribtionEntry>();

		/// <summary>
		/// Entries keyed by subscription id. This dictionary's lock also guards _defToItemSubId and
		/// the id counter.
		/// </summary>
		private readonly Dictionary<int, ItemSubscribtionEntry> _itemSubscribtionEntries =
			new Dictionary<int, ItemSubscribtionEntry>();

		private readonly Dictionary<SubscribeItemDef, int> _defToItemSubId = new Dictionary<SubscribeItemDef, int>();

		private readonly ComplexDataExchangeProtocol _complexDataExchangeProtocol;

		private byte? _subscribeId = null;

		public const byte InvalidSubscribeId = 0xff;

		/// <summary>
		/// Ids are handed out from 1 upwards and are not reused.
		/// </summary>
		private int _lastItemSubscribtionId = 1;

		private bool _needSubscribe;

		private bool _needRead;

		private List<ComplexData> _itemsToWrite = new List<ComplexData>();

		private List<PouCallData> _pousToCall = new List<PouCallData>();

		private short _maxSize;
		private LoggerHlp _logger;
		private DriverStage _stage;

		/// <summary>
		/// External commands keyed by priority; SortedList keeps the lowest key first.
		/// </summary>
		private readonly SortedList<int, ControllerCommand> _queuedCommands = new SortedList<int, ControllerCommand>();

		public enum DriverStage
		{
			Ready,EndReading
		}
		public SubscribeControlDriver(ControllerSession session)
		{
			_session = session;
			_complexDataExchangeProtocol = new ComplexDataExchangeProtocol(session.Config);
			session.RedundancyManager.AddCommandProvider(this);
			// Any change of current driver drops the subscribe id and re-queues every known entry,
			// so the next internal command is CreateSubscribeCommand.
			session.RedundancyManager.CurrentDriverChanged += (sender, args) => Resubscribe();
			// MaxContextSize is cast to short. The write and POU-call builders get 8 bytes less,
			// so 1024 gives 1016.
			_maxSize = (short)session.ProxyFB.Manager.Ability.MaxContextSize;
			_logger = new LoggerHlp(session.Config.ControllerName, LogCategories.SubscribeItems);
		}

        public ComplexDataExchangeProtocol ComplexDataExchangeProtocol => _complexDataExchangeProtocol;

        public byte? SubscribeId
		{
			get => _subscribeId;
			internal set => _subscribeId = value;
		}

		public void Dispose()
		{
			ComplexDataExchangeProtocol.Dispose();
		}

		public int Subscribe(SubscribeItemDef itemDef, ISubscribeValueReceiver receiver, IType dataType)
		{
			bool newItem = false;
			ItemSubscribtionEntry entry;
			lock (_itemSubscribtionEntries)
			{
				// A definition that is already known reuses its entry and id; only the receiver is
				// added, and nothing is queued for the controller.
				if (_defToItemSubId.TryGetValue(itemDef, out int itemSubId))
				{
					entry = _itemSubscribtionEntries[itemSubId];
				}
				else
				{
					entry = new ItemSubscribtionEntry
					{
						ItemSubscribtionId = _lastItemSubscribtionId++,
						ItemDef = itemDef,
						DataType = dataType,
					};
					_itemSubscribtionEntries[entry.ItemSubscribtionId] = entry;
					_defToItemSubId[itemDef] = entry.ItemSubscribtionId;
					newItem = true;
				}

				lock (entry)
				{
					entry.Receivers.Add(receiver);
				}
			}

			// Queued outside the entries lock, under the list's own lock, which Resubscribe and
			// the re-queue in GetNextCommand also take.
			if (newItem)
			{
				lock (_itemsToSubscribe)
				{
					_itemsToSubscribe.Add(entry);
					_needSubscribe = true;
				}
			}

			return entry.ItemSubscribtionId;
		}

		void IControllerCommandProvider.OnDriverStageChanged(ControllerDriver driver, EControllerDriverStage stage)
		{
			if (stage == EControllerDriverStage.EndReadingCycle)
			{
				_needRead = true;
			}
		}

		int IControllerCommandProvider.GetCommandPriority(ControllerDriver driver)
		{
			int priority = GetInternalCommandPriority();
			lock (_queuedCommands)
			{
				// With internal work at 808, a queued command at 500 gives 500 and one at 900
				// gives 808. With no internal work (0), any non-zero queued key is returned.
				if (_queuedCommands.Count > 0)
				{
					int priority2 = _queuedCommands.First().Key;
					if (priority2 != 0)
					{
						if (priority2 < priority || priority == 0)
						{
							return priority2;
						}
					}
				}
			}
			return priority;
		}

		private int GetInternalCommandPriority()
		{
			// 0 means no pending work. The order checked here is end-read, creating the
			// subscription, adding items, writes, POU calls, then a pending read.
			if (!_needSubscribe)
			{
				return 0;
			}

			if (_stage == DriverStage.EndReading)
			{
				return SubscribeControlEndReadCommandPriority;
			}
			if (SubscribeId == null)
			{
				return SubscribeControlAddCommandPriority;
			}

			lock (_itemsToSubscribe)
			{
				if (_itemsToSubscribe.Count > 0)
				{
					return SubscribeControlAddCommandPriority;
				}
			}

			lock (_itemsToWrite)
			{
				if (_itemsToWrite.Count > 0)
				{
					return SubscribeControlWriteCommandPriority;
				}
			}

			lock (_pousToCall)
			{
				if (_pousToCall.Count > 0)
				{
					return SubscribeControlPouCallCommandPriority;
				}
			}

			if (_needRead)
			{
				return SubscribeControlReadCommandPriority;
			}
			return 0;
		}


		ControllerCommand IControllerCommandProvider.GetNextCommand(ControllerDriver driver)
		{
			lock (_queuedCommands)
			{
				if (_queuedCommands.Count > 0)
				{
					int priority = GetInternalCommandPriority();
					var first = _queuedCommands.First();
					int priority2 = first.Key;
					// Same comparison as in GetCommandPriority. A winning queued command is
					// removed and returned before any internal work.
					if (priority2 != 0)
					{
						if (priority2 < priority || priority == 0)
						{
							first = _queuedCommands.First();
							var pair = first.Value;
							_queuedCommands.RemoveAt(0);
							return pair;
						}
					}
				}
			}

			if (!_needSubscribe)
			{
				return null;
			}

			// Without a subscribe id nothing else is built, since every later command here writes
			// SubscribeId.Value.
			if (SubscribeId == null)
			{
				return new CreateSubscribeCommand(_session, driver);
			}

			if (_stage == DriverStage.EndReading)
			{
				return new EndReadSubscribeCommand(_session, driver);
			}			

			lock (_pousToCall)
			{
				if (_pousToCall.Count > 0)
				{
					if (_logger.CachedEnabled)
					{
						_logger.Trace("PouCall {0}", CollectionUtils.GetArrayString(_pousToCall));
					}
					var stream = new MemoryStream();
					using (var bw = new BinaryWriter(stream))
					{
						ComplexDataExchangeProtocol.WritePouCalls(bw, _pousToCall, (short) (_maxSize - 8));
					}
					return new CallPousSubscribeCommand(_session, driver, stream);
				}
			}

			var listEntries = CollectionUtils.GetListEntries(_itemsToSubscribe, 100);
			if ((listEntries != null) && listEntries.Count > 0)
			{
				var entries = new List<ItemSubscribtionEntry>();
				foreach (var entry in listEntries)
				{
					// An entry without a cached hash gets one from the protocol, written straight
					// into entry.Hash. If the type is not described, the entry is logged and left
					// out of this batch.
					if (entry.Hash != 0 || _session.SubscribeControlDriver.ComplexDataExchangeProtocol.TryGetItemDefHash(entry.ItemDef, out entry.Hash))
					{
						entries.Add(entry);
					}
					else
					{
						TimedTrace.WriteTimedAndShow("Невозможно подписаться на {0}, так как тип не описан", entry.ItemDef);
					}
				}
				
				if (_logger.CachedEnabled)
				{
					_logger.Trace("Subscribe {0}", CollectionUtils.GetArrayString(entries));
				}
				var command = new AddVarToSubscribeCommand(_session, driver, entries);
				// Entries that did not fit into MaxContextSize are put back so a later command
				// sends them.
				if (command.Entries.Count < entries.Count)
				{
					var unsucceessedEntries = entries.Except(command.Entries);
					lock (_itemsToSubscribe)
					{
						_itemsToSubscribe.AddRange(unsucceessedEntries);
					}
				}
				return command;
			}

			lock (_itemsToWrite)
			{
				if (_itemsToWrite.Count > 0)
				{
					if (_logger.CachedEnabled)
					{
						_logger.Trace("WriteData {0}", CollectionUtils.GetArrayString(_itemsToWrite));
					}
					var stream = new MemoryStream();
					using (var bw = new BinaryWriter(stream))
					{
						ComplexDataExchangeProtocol.WriteData(bw, _itemsToWrite, (short) (_maxSize - 8));
					}
					return new SetVarsForSubscribeCommand(_session, driver, stream);
				}
			}

			if (_needRead)
			{
				// Cleared here, so at most one read command is created until the next
				// EndReadingCycle stage sets it again.
				_needRead = false;
				return new GetVarsForSubscribeCommand(_session, driver, _maxSize);
			}

			return null;
		}

		public void ReceiveData(ControllerDriver driver, MemoryStream stream)
		{
			using (var trace = new CachedLogger("ReceiveData", _logger))
			{
				// Set first so the next internal command is EndReadSubscribeCommand, whose reply
				// calls OnEndRead to return to Ready.
				_stage = DriverStage.EndReading;
				List<ComplexData> values;
				lock (_itemSubscribtionEntries)
				{
					values = ComplexDataExchangeProtocol.GetData(stream, _itemSubscribtionEntries);
				}
				foreach (var value in values)
				{
					if (value.SubscribtionEntry != null)
					{
						// Receivers are copied under the entry's lock, so callbacks run without
						// holding it and Subscribe or Unsubscribe cannot change the list mid-loop.
						var receivers = Snapshot(value.SubscribtionEntry, value.SubscribtionEntry.Receivers);
						foreach (var receiver in receivers)
						{
							receiver.OnValueReceived(_session, value.ItemDef, value.Value, value.IsBlocked);
						}
						if (trace.CachedEnabled && receivers.Length > 0)
						{
							trace.Trace("\n\t {0} - {1}{2}", value.ItemDef, value.IsBlocked ? "*" : "", receivers[0].FormattedValue);
						}
					}
				}
			}
		}

		public bool WriteData(SubscribeItemDef itemDef, object value, bool isBlocked, bool needConvertValue)
		{
			lock (_itemsToWrite)
			{
				// A pending write for the same definition takes the newer value; its isBlocked and
				// needConvertValue stay as first queued.
				var data = _itemsToWrite.FirstOrDefault(d => d.ItemDef == itemDef);
				if (data != null)
				{
					data.Value = value;
				}
				else
				{
					_itemsToWrite.Add(new ComplexData(itemDef, value, isBlocked, needConvertValue));
				}
				_needSubscribe = true;

				return true;
			}
		}

		public void CallPou(SubscribeItemDef itemDef, List<PouCallParameter> parameters = null)
		{
			lock (_pousToCall)
			{
				_pousToCall.Add(new PouCallData {ItemDef = itemDef, Params = parameters,});
				_needSubscribe = true;
			}
		}

		public void Unsubscribe(int subscriptionId, ISubscribeValueReceiver receiver)
		{
			// The lock order, _itemSubscribtionEntries then the entry, matches Subscribe. Only the
			// receiver is removed; the entry keeps its id in both maps, so a later Subscribe for
			// the same definition reuses it.
			lock (_itemSubscribtionEntries)
			{
				if (_itemSubscribtionEntries.TryGetValue(subscriptionId, out ItemSubscribtionEntry entry))
				{
					lock (entry)
					{
						entry.Receivers.Remove(receiver);
					}
				}
			}
		}

		public void OnEndRead()
		{
			_stage = DriverStage.Ready;
		}

		public void Resubscribe()
		{
			_subscribeId = null;
			// Snapshot takes the same lock as Subscribe, so the copy does not race with entries
			// being added.
			var knownEntries = Snapshot(_itemSubscribtionEntries, _itemSubscribtionEntries.Values);
			lock (_itemsToSubscribe)
			{
				_itemsToSubscribe.AddRange(knownEntries);
			}
			_needSubscribe = true;
		}

		private static T[] Snapshot<T>(object gate, IEnumerable<T> items)
		{
			lock (gate)
			{
				return items.ToArray();
			}
		}

		public void AddExternalCommand(int priority, ControllerCommand command)
		{
			lock (_queuedCommands)
			{
				// SortedList.Add throws ArgumentException when a command with the same priority is
				// already queued.
				_queuedCommands.Add(priority, command);
			}
		}
	}
}
