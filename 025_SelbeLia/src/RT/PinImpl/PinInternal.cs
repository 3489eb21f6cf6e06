/*
 * An input pin with at most one output, held in a single volatile field. Connect overwrites any
 * earlier output and only traces the clash, and Disconnect just clears the field. Incoming values
 * go the same way as in the multi-output pin: a push in request-transfer mode, otherwise
 * SendNewValue and then notify the blocks. TransferRequest flags stored data as changed and then
 * forwards the request to the output.
 */
using System;
using System.Runtime.InteropServices;
using AlvaVio.Library;
using AlvaVio.Library.Types;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Pins;
using SelbeLia.Interfaces;
using SelbeLiaLib;
using IPinDataTransfer = SelbeLia.Interfaces.IPinDataTransfer;
using IPinDataInfo = SelbeLia.Interfaces.IPinDataInfo;

namespace SelbeLia.RT.PinImpl
{
	[ComVisible(true), Guid("1A108122-D527-43bb-AC93-9AFCC7BD628E")]
	public class PinInternal : PinInternalBase, IPinConnect
	{
		/// <summary>
		/// Volatile, and readers copy it to a local first, so a concurrent Disconnect cannot null
		/// it between the check and the call.
		/// </summary>
		private volatile IPinDataTransfer _connection;

		private string ConnectionName
		{
			get
			{
				var c = _connection;
				// An unconnected pin gives an empty name.
				if (c == null) return "";
				string name;
				((IPinDataInfo)c).get_FullName(out name);
				return name;
			}
		}

		#region IPinConnect
		void IPinConnect.CanConnectPout(object pDispOut, out int pbCan, out int pbSafe)
		{
			// Every output is accepted and reported as safe.
			pbCan = 1;
			pbSafe = 1;
		}

		void IPinConnect.Connect(object pDispOut)
		{
			if (_connection != null)
			{
				// The old output is only named in the trace; it is replaced without being told to
				// disconnect.
				TimedTrace.WriteTimed("Вход " + FullName + " уже связан с выходом " + ConnectionName);
			}

			_connection = (IPinDataTransfer)pDispOut;
		}

		void IPinConnect.Disconnect()
		{
			_connection = null;
		}

		void IPinConnect.ConnectPoutByString(string bstrPout)
		{
			throw new NotImplementedException();
		}

		int IPinConnect.IsConnected
		{
			get
			{
				return _connection != null ? (int)PinConnectionState.csConnected : (int)PinConnectionState.csDisconnected;
			}
		}

		object IPinConnect.Connection
		{
			get { return _connection; }
		}
		#endregion IPinConnect



		public override PinTypes Type
		{
			get { return PinTypes.PT_PIN; }
		}

		public override void RemoveConnections()
		{
			// Only an output that implements IPoutConnect is told to drop this pin; any exception
			// is traced, and the field is cleared either way.
			var pc = _connection as IPoutConnect;
			try
			{
				if (pc != null) pc.Disconnect(this);
			}
			catch (Exception ex)
			{
				TimedTrace.WriteException(false, ex);
			}
			_connection = null;

			base.RemoveConnections();
		}

		protected override void OnReceiveValue(PinValue value, bool valueChanged, ReceiveValueFlags flags)
        {
            if (_transferMode == TMode.tmByRequestTransferData)
			{
				// In request-transfer mode the block is pushed with the flags instead of the value
				// being forwarded.
				Push((int)flags);
			}
			else
			{
				var newVal = SendNewValue(value, true);                

				if (newVal || _onlyScanByChange == false)
				{
					if ((_id >= 0) && _fb != null && ((flags & ReceiveValueFlags.rvfNotCallPinReceive) == 0))
					{
						_fb.OnPinReceive(_id, valueChanged);
					}
				}

				if (valueChanged && _netFb != null)
				{
					_netFb.OnPinValueChanged(_id);
				}
			}

		}

		protected override void CorrectQuality(object value, ref PinQuality quality)
		{
            if (ValueTypeGroup != ValueTypeGroup.Integer && ValueTypeGroup != ValueTypeGroup.Float &&
				ValueTypeGroup != ValueTypeGroup.Boolean)
				quality.MSLimitsBits = MSQualityBits.MSBitsZero;
			if (quality.IntervalIndex != 0 && !CanConvertIntervalToNewType(quality.IntervalIndex, ValueTypeGroup))
				quality.IntervalIndex = 0;
		}


		#region INativePinInternal
		public override void Push(int lFlags)
		{
			if (_fb != null)
				_fb.FastUpdateData(_id, lFlags);
		}

		public override int Request(int lWave)
		{
			if (_fb != null)
				return _fb.FastRequestData(_id, FastRequestDataType.TEST_ENABLE);

			return 0;
		}

		public override int TransferRequest(int lWave)
		{
            // A stored value whose quality says it exists is marked as changed before the request
            // goes on.
            if (_dataChanged == false && _value.Value != null)
            {
                if (_value.Quality.ValueExists)
                    _dataChanged = true;
            }
            
			var pOut = _connection;
			// With no output the result is 0; otherwise the output's own result is returned.
			if (pOut == null) return 0;

			return pOut.TransferRequest(lWave);
		}
		#endregion INativePinInternal
	}
}
