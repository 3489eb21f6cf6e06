/*
 * Implements an output pin that sends its value on to a lock-guarded list of connected inputs. It
 * checks each value against optional limit, deadband and rate settings and reports quality changes
 * to an alarm receiver. In OnReceiveValue, CheckEvent compares the new quality with the previous
 * one and may raise a timed alarm event, SendNewValue is called, and in synchronous mode Push
 * sends value, UTC FILETIME time and quality code to every connected input. CorrectQuality runs
 * CheckValue and stamps the interval index into the quality. SetValidity also packs that index
 * into the upper half of the validity word.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using AlvaVio.Library;
using AlvaVio.Library.Types;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Pins;
using SelbeLia.Interfaces;
using SelbeLiaLib;
using IPinDataTransfer = SelbeLia.Interfaces.IPinDataTransfer;
using PinQuality = SelbeLia.Hlp.Pins.PinQuality;

namespace SelbeLia.RT.PinImpl
{
	/// <summary>
	/// Internal implementation of <see cref="Pout"/>.
	/// </summary>
	[ComVisible(true)]
	[Guid("4C7CB9BD-BC99-47a3-9C9D-7AF458E78E2C")]
	public class PoutInternal : PinInternalBase, IPoutConnect, IPoutControl
	{
		/// <summary>
		/// Guarded by locking the list itself. ConnectedPins returns an array snapshot, so callers
		/// iterate without holding the lock.
		/// </summary>
		readonly List<IPinDataTransfer> _connections = new List<IPinDataTransfer>();
		/// <summary>
		/// Created lazily by ControlData when a limit is first set. ReInit and ObjectStateId clear
		/// it, and CheckValue skips all limit checks while it is null.
		/// </summary>
		ControlDataClass _controlData;
		int _intervalIndex = 0;
		IAlarmReceiver _alarmReceiver;
		uint _alarmID;
		uint _prevQuality;
		int _objectStateId;
		bool _poutEventCalled;

		public PoutInternal()
		{
			_transferMode = TMode.tmSynch;
			_prevQuality = _value.Quality;
		}

		public override void ReInit()
		{
			base.ReInit();

			_transferMode = TMode.tmSynch;
			_prevQuality = _value.Quality;

			_objectStateId = 0;
			_poutEventCalled = false;

			_alarmID = 0;
			_alarmReceiver = null;
			_intervalIndex = 0;
			_controlData = null;
		}

		#region IPoutConnect Members

		void IPoutConnect.CanConnect(object pDispIn, out int pbCan, out int pbSafe)
		{
			pbCan = 1;
			pbSafe = 1;
		}

		/// <summary>
		/// Uses IPinConnect when the input supports it and casts to IMultiPinConnect otherwise; an
		/// input that supports neither throws InvalidCastException. The return value is the new
		/// entry's index in the list.
		/// </summary>
		short IPoutConnect.Connect(object pDispIn)
		{
			IPinDataTransfer pin = (IPinDataTransfer) pDispIn;

			SelbeLiaLib.IPinConnect pPin = pin as IPinConnect;
			if (pPin == null)
			{
				short temp;
				((IMultiPinConnect) pin).Connect(this, out temp);
			}
			else
			{
				pPin.Connect(this);
			}

			lock (_connections)
			{
				_connections.Add(pin);
				return (short) (_connections.Count - 1);
			}
		}

		void IPoutConnect.Disconnect(object pDispPin)
		{
			lock (_connections)
			{
				// The entry is removed before any disconnect call, so an unknown input throws
				// ArgumentException and nothing is disconnected.
				if (!_connections.Remove((IPinDataTransfer) pDispPin))
					throw new ArgumentException(this + ": Не найден вход " + pDispPin);
			}

			SelbeLiaLib.IPinConnect pPin = pDispPin as IPinConnect;
			if (pPin == null)
			{
				((IMultiPinConnect) pDispPin).Disconnect(this);
			}
			else
			{
				pPin.Disconnect();
			}
		}

		void IPoutConnect.ConnectByString(string bstrPin)
		{
			throw new NotImplementedException();
		}

		void IPoutConnect.DisconnectByString(string bstrPin)
		{
			throw new NotImplementedException();
		}

		short IPoutConnect.ConnectionCount
		{
			get
			{
				lock (_connections)
					return (short) _connections.Count;
			}
		}

		object IPoutConnect.get_Connection(short iConIdx)
		{
			lock (_connections)
				return _connections[iConIdx];
		}

		#endregion

		public override void RemoveConnections()
		{
			// Works on a snapshot, so the lock is not held while calling into the inputs; the list
			// is cleared only afterwards.
			foreach (IPinDataTransfer pin in ConnectedPins)
			{
				SelbeLiaLib.IPinConnect pinConnect = pin as IPinConnect;

				if (pinConnect == null)
				{
					((IMultiPinConnect) pin).Disconnect(this);
				}
				else
				{
					pinConnect.Disconnect();
				}
			}

			lock (_connections)
				_connections.Clear();

			base.RemoveConnections();
		}

		IPinDataTransfer[] ConnectedPins
		{
			get
			{
				lock (_connections)
				{
					// An empty array rather than null, so callers can always iterate the result.
					if (_connections.Count == 0)
						return new IPinDataTransfer[0];
					return _connections.ToArray();
				}
			}
		}

		#region control data

		/// <summary>
		/// Per-pin limit settings, plus the state CheckValue carries from one value to the next:
		/// the last limit bits for the deadband test, and the last value and receive time for the
		/// rate test.
		/// </summary>
		class ControlDataClass
		{
			public PinOrValueHolder<double> MaxError = new PinOrValueHolder<double>();
			public DateTime ReceiveTime;
			public PinOrValueHolder<double> MinWarning = new PinOrValueHolder<double>();
			public PinOrValueHolder<double> MaxWarning = new PinOrValueHolder<double>();
			public PinOrValueHolder<double> MinError = new PinOrValueHolder<double>();
			public PinOrValueHolder<double> MaxSpeed = new PinOrValueHolder<double>();
			public PinOrValueHolder<double> Deadband = new PinOrValueHolder<double>();
			public double PrevVal;
			public MSQualityBits OldLimits;

			public ControlDataClass()
			{
				// A deadband of 0 means an active limit clears as soon as the value is back inside
				// it.
				Deadband.Value = 0;
			}
		}

		#endregion

		#region IPoutControl Members

		void IPoutControl.SetAlarmManager(object newVal, uint dwAlarmID)
		{
			_alarmReceiver = (IAlarmReceiver) newVal;
			_alarmID = dwAlarmID;
		}

		object IPoutControl.MaxError
		{
			get { return ControlData.MaxError.OriginValue; }
			set { ControlData.MaxError.Init(value, value is string ? HostTreePin : null); }
		}

		object IPoutControl.MinWarning
		{
			get { return ControlData.MinWarning.OriginValue; }
			set { ControlData.MinWarning.Init(value, value is string ? HostTreePin : null); }
		}

		object IPoutControl.MaxWarning
		{
			get { return ControlData.MaxWarning.OriginValue; }
			set { ControlData.MaxWarning.Init(value, value is string ? HostTreePin : null); }
		}

		object IPoutControl.MinError
		{
			get { return ControlData.MinError.OriginValue; }
			set { ControlData.MinError.Init(value, value is string ? HostTreePin : null); }
		}

		object IPoutControl.MaxSpeed
		{
			get { return ControlData.MaxSpeed.OriginValue; }
			set { ControlData.MaxSpeed.Init(value, value is string ? HostTreePin : null); }
		}

		object IPoutControl.Deadband
		{
			get { return ControlData.Deadband.OriginValue; }
			set { ControlData.Deadband.Init(value, value is string ? HostTreePin : null); }
		}

		int IPoutControl.IntervalIndex
		{
			get { return _intervalIndex; }
			set
			{
				// Applies the current quality again through SetValidity, so the new index is
				// packed into it right away.
				_intervalIndex = value;
				SetValidity(_value.Quality.AllQualityBits);
			}
		}

		uint IPoutControl.AlarmID
		{
			get { return _alarmID; }
		}

		public int ObjectStateId
		{
			set
			{
				// A new object state drops the limit settings and resets the event flag.
				// CheckEvent then reports the next value once if the previous quality was good,
				// even without a masked change.
				_objectStateId = value;
				_poutEventCalled = false;
				_controlData = null;
			}
		}

		#endregion

		public override PinTypes Type
		{
			get { return PinTypes.PT_POUT; }
		}

		ControlDataClass ControlData
		{
			get
			{
				if (_controlData == null)
					_controlData = new ControlDataClass();
				return _controlData;
			}
		}

		/// <summary>
		/// Packs the interval into the high 16 bits and the validity into the low 16, with -1
		/// treated as 0. For example, interval 3 and validity 0x00C0 give 0x000300C0.
		/// </summary>
		private static uint ComposeValidity(int nInterval, ushort wValidity)
		{
			if (nInterval == -1) nInterval = 0;
			return (uint) ((ushort) nInterval << 16 | wValidity);
		}

		private static ushort GetValidity(uint dwValidity)
		{
			return (ushort) (dwValidity & 0xffff);
		}

		public override void SetValidity(uint dwValidity)
		{
			// Whatever was in the upper half of dwValidity is replaced by the current interval
			// index.
			base.SetValidity(ComposeValidity(_intervalIndex, GetValidity(dwValidity)));
		}

		public override int Request(int lWave)
		{
			bool temp = false;
			// Each input is asked with Request(0). The result is 0 if at least one input returns 0
			// and 1 otherwise, which includes the case of no connections.
			foreach (IPinDataTransfer pin in ConnectedPins)
			{
				if (pin.Request(0) == 0)
					temp = true;
			}

			return temp ? 0 : 1;
		}

		public override int TransferRequest(int lWave)
		{
			// Without an owning block there is nothing to ask, so 0 is returned.
			if (_fb == null)
				return 0;
			return _fb.FastRequestData(_id, FastRequestDataType.UPDATE_ENABLE);
		}

		protected override void CorrectQuality(object value, ref PinQuality quality)
		{
			if (value != null)
				CheckValue(value, ref quality);
			quality.IntervalIndex = (ushort) _intervalIndex;
		}

		protected override void OnReceiveValue(PinValue value, bool valueChanged, ReceiveValueFlags flags)
		{
			// With rvfNotFireEvents the quality is only stored, so the next value is compared
			// against it and no event is raised now.
			if ((flags & ReceiveValueFlags.rvfNotFireEvents) != 0)
				_prevQuality = value.Quality.Code;
			else
				CheckEvent(value);

			SendNewValue(value, true);

			// Only synchronous mode pushes right away, and rvfNotPush stops even that. The receive
			// flags are passed to Push as its lFlags bit pattern.
			if (_transferMode == TMode.tmSynch)
			{
				if ((flags & ReceiveValueFlags.rvfNotPush) == 0)
					Push((int) (uint) flags);
			}
		}

		public override void Push(int lFlags)
		{
			base.Push(lFlags);

			// The connection snapshot and _value are each read once before the loop, so all inputs
			// in this pass are fed from the same read.
			var cp = ConnectedPins;
			var value = _value;
			var val = value.Value;
			foreach (var pin in cp)
				pin.Receive(ref val, SelbeLiaConversions.DateTimeUtcToFILETIME(value.Time), value.Quality.Code, lFlags);
		}

		void CheckEvent(PinValue value)
		{
			uint curq = value.Quality.Code;
			// Only bits inside 0xff80 and outside 0xE000 count as a change. For example, previous
			// 0x00C0 and current 0x0018 differ in 0x00D8; masking leaves 0x0080, which counts.
			uint dwDif = (_prevQuality ^ curq) & ~0xE000u;
			dwDif &= 0xff80;
			if (_alarmReceiver != null)
			{
				// An event fires on such a change, or once after start or a state change if the
				// previous quality was good. A value time of DateTime.MinValue suppresses the
				// event and leaves the flag unset.
				if (dwDif != 0
				    || (!_poutEventCalled && ((PinQuality) _prevQuality).IsGood))
				{
					if (value.Time != DateTime.MinValue)
					{
						_alarmReceiver.OnPoutEventTimed(_alarmID, curq, SelbeLiaConversions.DateTimeUtcToFILETIME(value.Time), 0,
							_objectStateId);
						_poutEventCalled = true;
					}
				}
			}

			// The quality is stored even when no receiver is set or no event fired.
			_prevQuality = curq;
		}

		void CheckValue(object value, ref PinQuality quality)
		{
			if (ValueTypeGroup == ValueTypeGroup.Float)
			{
				// A non-finite float or double changes only a good quality, to DeviceFailure; a
				// quality that is already bad keeps its bits.
				if ((_valueType == typeof(float) && (float.IsInfinity((float) value) || float.IsNaN((float) value)))
				    ||
				    (_valueType == typeof(double) && (double.IsInfinity((double) value) || double.IsNaN((double) value))))
				{
					if (quality.IsGood)
						quality.OpcQualityBits = OpcQualityBits.DeviceFailure;
				}
			}

			var cd = _controlData;
			// The limit checks need control data, an existing value and a numeric type group.
			if (cd == null || !quality.ValueExists
			               || (ValueTypeGroup != ValueTypeGroup.Float && ValueTypeGroup != ValueTypeGroup.Integer))
				return;
			double val = value.Convert<double>();
			// The limits are tested in the order max error, min error, max warning, min warning,
			// and the first hit sets the limit bits. An active limit stays set while the value is
			// within Deadband of it. With MaxError 100 and Deadband 5, a value of 101 sets
			// PcMaxError; a following 97 keeps it because 100 - 97 = 3 < 5, while 94 clears it
			// unless another limit applies.
			if (cd.MaxError.Defined
			    && (val >= cd.MaxError.Value
			        || ((cd.OldLimits & MSQualityBits.PcMaxError) != 0
			            && cd.MaxError.Value - val < cd.Deadband.Value)))
			{
				quality.MSLimitsBits = MSQualityBits.PcMaxError;
			}
			else if (cd.MinError.Defined && (val <= cd.MinError.Value
			                                 || ((cd.OldLimits & MSQualityBits.PcMinError) != 0
			                                     && val - cd.MinError.Value < cd.Deadband.Value)))
			{
				quality.MSLimitsBits = MSQualityBits.PcMinError;
			}
			else if (cd.MaxWarning.Defined && (val >= cd.MaxWarning.Value
			                                   || ((cd.OldLimits & MSQualityBits.PcMaxWarning) != 0
			                                       && cd.MaxWarning.Value - val < cd.Deadband.Value)))
			{
				quality.MSLimitsBits = MSQualityBits.PcMaxWarning;
			}
			else if (cd.MinWarning.Defined && (val <= cd.MinWarning.Value
			                                   || ((cd.OldLimits & MSQualityBits.PcMinWarning) != 0
			                                       && val - cd.MinWarning.Value < cd.Deadband.Value)))
			{
				quality.MSLimitsBits = MSQualityBits.PcMinWarning;
			}
			else
			{
				quality.MSLimitsBits = 0;
			}

			if (cd.MaxSpeed.Defined)
			{
				DateTime cur = DateTime.UtcNow;
				// The first sample only records time and value. After that, speed is the absolute
				// change divided by the seconds since the previous sample, with the interval
				// floored at 1 ms. For example, 10 to 16 over 2 s gives 3 per second, which
				// exceeds a MaxSpeed of 2 and adds PcMaxSpeed.
				if (cd.ReceiveTime != DateTime.MinValue)
				{
					TimeSpan ts = cur - cd.ReceiveTime;
					if (ts < TimeSpan.FromMilliseconds(1))
						ts = TimeSpan.FromMilliseconds(1);
					double speed = Math.Abs(val - cd.PrevVal) / ts.TotalSeconds;
					if (cd.MaxSpeed.Value < speed)
						quality.MSLimitsBits |= MSQualityBits.PcMaxSpeed;
				}

				cd.ReceiveTime = cur;
				cd.PrevVal = val;
			}

			// Stored for the deadband test on the next value; this includes PcMaxSpeed when it was
			// set.
			cd.OldLimits = quality.MSLimitsBits;
		}
	}
}
