/*
 * An input pin that can take several outputs at once, kept in a list that every member locks.
 * Connect appends an output and returns its position, and Disconnect removes it by reference.
 * Incoming values either push the owning block straight away (request-transfer mode) or go through
 * SendNewValue and then notify _fb and _netFb. ConnectedPouts hands out a copy of the list, so
 * RemoveConnections and TransferRequest call the outputs without holding the lock.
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

namespace SelbeLia.RT.PinImpl
{
    [ComVisible(true), Guid("3248689C-CB5B-43ad-8677-EB36512306C8")]
    public class MultiPinInternal : PinInternalBase, IMultiPinConnect
    {
        /// <summary>
        /// Connected outputs, in the order they were connected; the indices given out by Connect
        /// and read by get_Connection are positions in this list.
        /// </summary>
        readonly List<IPinDataTransfer> _connections = new List<IPinDataTransfer>();

        #region IMultiPinConnect
        void IMultiPinConnect.Connect(object pDispOut, out short pIdx)
        {
            var p = (IPinDataTransfer)pDispOut;
            // RemoveConnections later casts every entry to IPoutConnect, so an object lacking that
            // interface is rejected here.
            if (p is IPoutConnect == false) throw new ArgumentException();
            lock (_connections)
            {
                _connections.Add(p);
                // The index is the last position after the add, e.g. the third output gets 2;
                // removing an earlier output shifts the ones after it down.
                pIdx = (short)(_connections.Count - 1);
            }
        }

        void IMultiPinConnect.Disconnect(object pDispPout)
        {
            lock (_connections)
            {
                // An output that is not in the list gives an ArgumentException naming this pin and
                // the output; with duplicates only the first match goes.
                if (_connections.Remove((IPinDataTransfer)pDispPout) == false) throw new ArgumentException(ToString() + ": Не найден выход " + pDispPout);
            }
        }

        short IMultiPinConnect.ConnectionCount
        {
            get { lock (_connections) return (short)_connections.Count; }
        }

        object IMultiPinConnect.get_Connection(short iConIdx)
        {
            // An index outside the list throws from the List indexer.
            lock (_connections) return _connections[iConIdx];
        }
        #endregion IMultiPinConnect

        public override void RemoveConnections()
        {
            // Each output is told to disconnect, as PinInternal does; it calls back Disconnect,
            // which takes it out of the list.
            foreach (var pout in ConnectedPouts)
            {
                try
                {
                    ((IPoutConnect)pout).Disconnect(this);
                }
                catch (Exception ex)
                {
                    // A failing output is traced and the loop goes on to the rest.
                    TimedTrace.WriteException(false, ex);
                }
            }
            // Cleared after the loop, so the list ends empty even when some output's Disconnect
            // threw.
            lock (_connections) _connections.Clear();
            base.RemoveConnections();
        }

        private IPinDataTransfer[] ConnectedPouts
        {
            get
            {
                lock (_connections)
                {
                    // Returns a copy, so callers can loop over it without the lock while other
                    // threads change the list.
                    if (_connections.Count == 0) return new IPinDataTransfer[0];
                    return _connections.ToArray();
                }
            }
        }

        public override PinTypes Type
        {
            get { return PinTypes.PT_PIN; }
        }

        protected override void OnReceiveValue(PinValue value, bool valueChanged, ReceiveValueFlags flags)
        {
            // In request-transfer mode the value is not passed on here; the block is pushed with
            // the same flags.
            if (_transferMode == TMode.tmByRequestTransferData)
            {
                Push((int)flags);
            }
            else
            {
                var newVal = SendNewValue(value, true);

                if (newVal || _onlyScanByChange == false)
                {
                    // OnPinReceive needs a non-negative id, a block, and rvfNotCallPinReceive
                    // clear, on top of the value being new or _onlyScanByChange being off.
                    if ((_id >= 0) && _fb != null && ((flags & ReceiveValueFlags.rvfNotCallPinReceive) == 0))
                    {
                        _fb.OnPinReceive(_id, valueChanged);
                    }
                }

                // _netFb is told of any change, whatever the conditions above.
                if (valueChanged && _netFb != null)
                {
                    _netFb.OnPinValueChanged(_id);
                }
            }

        }

        protected override void CorrectQuality(object value, ref PinQuality quality)
        {
            // Limit bits are cleared for every value group other than integer, float and boolean.
            if (ValueTypeGroup != ValueTypeGroup.Integer && ValueTypeGroup != ValueTypeGroup.Float &&
                ValueTypeGroup != ValueTypeGroup.Boolean)
                quality.MSLimitsBits = MSQualityBits.MSBitsZero;
            // An interval index that cannot be carried over to the current group is reset to 0.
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

            // Each connected output gets the request; their results are dropped and 0 is returned.
            foreach (var pout in ConnectedPouts)
                pout.TransferRequest(lWave);
            return 0;
        }
        #endregion INativePinInternal
    }
}
