using System;
using System.Collections.Generic;
using AlvaVio.Library;
using Controllers.Configuration;
using Controllers.RT.Commands;
using FB;
using SelbeLia.Common.Logging;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Pins;
using SelbeLia.Interfaces;

namespace Controllers.RT.Archive
{
	/// <summary>
	/// A block is an 8-byte archive time, a 2-byte item count, then that many items that all share
	/// the block time.
	/// </summary>
	public class ArchiveBlock
	{
		/// <summary>
		/// инициализация объекта по данным архивного блока
		/// </summary>
		public ArchiveBlock(byte[] bytes, ref int startIndex, ReadArchiveFlags flags, LoggerHlp logger, ControllerDriver driver)
		{
			_archiveLogger = logger;
			_driver = driver;
			_time = ArchiveTime.ArchiveTimeToDateTime(bytes, startIndex);
			// Offsets advance through the caller's index, so the next block or item starts exactly
			// where this one ended.
			startIndex += 8;
			var itemsCount = BitConverter.ToUInt16(bytes, startIndex);
			startIndex += 2;

			// начитываем все записи блока
			_items = new ArchiveItem[itemsCount];
			for (int i = 0; i < itemsCount; ++i)
				_items[i] = new ArchiveItem(bytes, ref startIndex, _time, flags);
		}

		/// <summary>
		/// метка времени блоков
		/// </summary>
		public DateTime Time
		{
			get { return _time; }
		}

		/// <summary>
		/// An archive value is passed on only if it is more than this interval newer than the last
		/// one sent for the pin.
		/// </summary>
		private static readonly TimeSpan MinValuesInterval = TimeSpan.FromMilliseconds(4);
		
		/// <summary>
		/// Values differ when quality differs, when only one is null, or when the numbers differ by
		/// more than the deadband. For example, with deadband 0.5, the values 10.0 and 10.4 are
		/// equal, and 10.0 and 10.6 are not.
		/// </summary>
		public static bool EqualsWithDeadband(double deadband, PinValue value1, PinValue value2)
		{
			if (value1.Quality != value2.Quality)
			{
				return false;
			}
			if ((value1.Value == null) && (value2.Value != null))
			{
				return false;
			}
			if ((value2.Value == null) && (value1.Value != null))
			{
				return false;
			}

			// Both values are non-null here unless both are null, and then the conversion runs on
			// null.
			var v1 = value1.Value.Convert<double>();
			var v2 = value2.Value.Convert<double>();
			if (Math.Abs(v1 - v2) > deadband)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// передача значений архивного блока пинам глобальной группы
		/// </summary>
		public void WorkUp(List<ItemDef> pins, ControllerConfig config, bool checkDeadband)
		{
			// Unless archive values are used as current values, the pin gets the
			// ArchiveAndDeadband flag.
			var senderFlag = _driver.Instance.ArchiveUseAsCurrentValues ? default(ReceiveValueFlags) : ReceiveValueFlags.ArchiveAndDeadband;
			foreach (ArchiveItem item in _items)
			{
				if (!item.ResolveReference(config))
				{
					if (_archiveLogger.CachedEnabled)
						_archiveLogger.Trace("ArchiveBlock.WorkUp", "Not found archive pin MSId = {0}", new PinIDInItem(item.UniqueId8));
					continue;
				}

				// GlobalId indexes the pins list; an index past its end is logged and the item is
				// skipped.
				if (item.GlobalId >= pins.Count)
				{
					if (_archiveLogger.CachedEnabled)
						_archiveLogger.Trace("ArchiveBlock.WorkUp", "(!item.GlobalId >= pins.Count) GlobalId = {0}", item.GlobalId);
					continue;
				}

				var pin = (ControllerPin) pins[item.GlobalId];

				var pinName = pin.Name ?? string.Empty;
				try
				{
					var treePinHlp = pin.TreePinHlp;
					// Only Out pins and pins of user objects take archive values; other pins are
					// skipped without a log line.
					if (pin.Type == PinType.Pout || (treePinHlp != null && treePinHlp.ObjectType == SelbeLiaLib.EObjectType.User))
					{
						// Контроллер запишет в SelbeLia записи из архива не только с отметками времени позже, чем последние посланные в SelbeLia, но и даже с 
						// совпадающими отметками времени. При этом новое значение контроллер передает даже, если оно не отличается от предыдущего (используя архивный
						// дедедбэнд для определения необходимости передачи. Если контроллер записал запись с не превышающим архивный дедбэнд FR по отношению к последней 
						// записанному значению, то ожидается, что контроллер не будет передавать такое значение, однако из-за округлений это не всегда так.
						item.Value.CorrectValue(pin.ValueType, false, _driver.Instance);
						var val = item.Value.ToPinValue();
						// A first value always passes. After that, it must be newer than the last
						// by more than MinValuesInterval, and also outside the deadband when
						// checkDeadband is set.
						if ((pin.LastArchiveValue == null) || (pin.LastArchiveValue.Time + MinValuesInterval < item.Value.Time) &&
							(!checkDeadband || !EqualsWithDeadband(pin.Deadband, val, pin.LastArchiveValue)))
						{
							pin.SetNativeValue(item.Value, senderFlag, _driver);
							// LastArchiveValue is updated only for values actually sent, so the
							// time and deadband checks compare against the last sent value.
							pin.LastArchiveValue = val;
							if (_archiveLogger.CachedEnabled)
								_archiveLogger.Trace("ArchiveBlock.WorkUp", "Set value[{0}] pin[Name='{1}' ID='{2}']", item.Value, pinName, item.GlobalId);
						}
						else if (_archiveLogger.CachedEnabled)
						{
							_archiveLogger.Trace("ArchiveBlock.WorkUp", "Error writing value 'cause it's time less then last archive time [{1}]-[{2}]=[{3}] pin[Name='{0}']", pinName, pin.LastArchiveValue.Time, item.Value.Time, pin.LastArchiveValue.Time - item.Value.Time);
						}
					}
				}
				catch (Exception exception)
				{
					// A failure on one pin marks only that pin with Device quality; the other
					// items are still processed.
					TimedTrace.WriteException(false, exception);
					pin.SetQuality(OpcQualityBits.DeviceFailure);
				}
			}
		}

		private LoggerHlp _archiveLogger;

		private readonly ControllerDriver _driver;


		private DateTime _time;
		private ArchiveItem[] _items;
	}
}
