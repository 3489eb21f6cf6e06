/*
 * Presents one item of a function-block object as a pin in the project tree, addressed by a group
 * index and an item ID captured at construction. Every read goes back to the block through
 * IFBControl or IBrowseFB. The definition supplies the name, design type and initial value, and
 * the item source holds the path of the single connected pin. Because put_ItemDef writes the whole
 * definition, each setter re-reads the other parts and writes them back unchanged.
 */
using System;
using AlvaVio.Library;
using AlvaVio.Library.Interop;
using SelbeLiaLib;
using SelbeLia.Interfaces;

namespace SelbeLia.Hlp
{
    public class InnerPinHlp : ITreePinHlp
    {
        /// <summary>
        /// Packs group and index into one pin number: group 2, index 5 gives 2 * 65536 + 5 =
        /// 131077.
        /// </summary>
        const int GroupMultiplier = 65536;
        public readonly ITreeObjectHlp HostItem;
        readonly int _pnID;
        readonly object _hostFB;
        readonly int _groupIndex;
        public InnerPinHlp(ITreeObjectHlp hostItem, object hostFB, int groupIndex, int index)
            : base(null)
        {
            HostItem = hostItem;
            _hostFB = hostFB;
            _groupIndex = groupIndex;

            ushort w_Direction;
            string Name;
            object _object;

            // Only the item ID is kept from the definition; the other out values are discarded and
            // re-read when needed.
            FBControl.get_ItemDef(_groupIndex, index, out _pnID, out Name, out w_Direction, out _object);
        }

        /// <summary>
        /// The host pin must also be an ITreeObjectHlp, or the cast throws; its runtime block
        /// becomes the function-block object.
        /// </summary>
        public InnerPinHlp(ITreePinHlp hostItem, int groupIndex, int index)
            : this((ITreeObjectHlp)hostItem, hostItem.TreePin.RTBlock, groupIndex, index)
        { }

        int Index
        {
            // The index is recomputed from the stored ID on every access rather than kept from the
            // constructor, so reads follow wherever the block now places that item.
            get { return FBControl.get_ItemIndex(_pnID); }
        }

        public override PinTypes PinType
        {
            get { return PinTypes.ptCommon; }
        }

        public override EObjectType ObjectType
        {
            get { return EObjectType.otPInner; }
        }

        public override ITreePinHlp PoutForPin
        {
            get
            {
                // The output is found through the first generic connection, and the result is null
                // when there is no connection.
                var linked = GetConnections(EConnectionTypeMask.ctGeneric);
                return linked.Length == 0 ? null : linked[0].PoutForPin;
            }
        }

        public override ITreeItemHlp HostTreeItem { get { return HostItem.HostTreeItem; } }

        IFBControl FBControl
        {
            get { return (IFBControl)_hostFB; }
        }

        IBrowseFB BrowseFB
        {
            get { return (IBrowseFB)_hostFB; }
        }

        public override RTPinHlp GetRTPin(PinTypes pinType)
        {
            ushort w_Direction;
            object value;
            int dw_Index;
            string Name;
            // The pinType argument is ignored. The definition's first out value is used to fetch
            // the item's current value from the block, which is then wrapped for the host item.
            FBControl.get_ItemDef(_groupIndex, Index, out dw_Index, out Name, out w_Direction, out value);
            NativePinTypes Type;
            object val;
            BrowseFB.GetItem(dw_Index, out Type, out val);
            return new RTPinHlp(val, HostItem, false);
        }

        public override PinIDInItem GetPinIDInItem()
        {
            return new PinIDInItem(HostItem.ID, Index + _groupIndex * GroupMultiplier, PinTypes.ptCommon, ItemPinType.Direct);
        }

        public override PinIDInItem GetPinIDInItem(PinTypes pinType)
        {
            return GetPinIDInItem();
        }

        public override string Name
        {
            get
            {
                ushort w_Direction;
                object value;
                int dw_Index;
                string Name;
                FBControl.get_ItemDef(_groupIndex, Index, out dw_Index, out Name, out w_Direction, out value);
                return Name;
            }
            set
            {
                // put_ItemDef replaces the name, type and initial value together, so the current
                // type and initial value are read first to keep them.
                ushort direction = (ushort)(int)COM.GetVarTypeFromTypeWithNull(DesignType);
                object oValue = DesignInitialValue;
                string name = value;
                FBControl.put_ItemDef(_groupIndex, Index, ref name, ref direction, ref oValue);
            }
        }

        public int InnerID
        {
            get
            {
                ushort w_Direction;
                object value;
                int dw_Index;
                string oldName;
                FBControl.get_ItemDef(_groupIndex, Index, out dw_Index, out oldName, out w_Direction, out value);
                // Returns the definition's first out value, the same field the constructor keeps
                // as the item ID.
                return dw_Index;
            }
        }

        public override object DesignInitialValue
        {
            get
            {
                ushort w_Direction;
                object value;
                int dw_Index;
                string Name;
                FBControl.get_ItemDef(_groupIndex, Index, out dw_Index, out Name, out w_Direction, out value);
                return value;
            }
            set
            {
                // The current name is re-read so that only the initial value changes.
                ushort direction = (ushort)(int)COM.GetVarTypeFromTypeWithNull(DesignType);
                object o_value = value;
                string name = Name;
                FBControl.put_ItemDef(_groupIndex, Index, ref name, ref direction, ref o_value);
            }
        }

        public override string DisplayName
        {
            get { return HostItem.DisplayName + "." + Name; }
        }

        public override ITreePinHlp[] GetConnections(EConnectionTypeMask mask)
        {
            // These pins have only generic connections, and at most one: the path stored as the
            // item source.
            if ((mask & EConnectionTypeMask.ctGeneric) == 0)
                return new ITreePinHlp[0];

            string stChildPath;
            FBControl.get_ItemSource(_groupIndex, Index, out stChildPath);
            if (!Utils.IsEmpty(stChildPath))
            {
                // An unresolved path is traced with the host's full name and the path, and the pin
                // then reports no connection.
                ITreePinHlp linkedPin = HostTreeItem.GetChild(stChildPath, false) as ITreePinHlp;
                if (linkedPin == null)
                    TimedTrace.WriteTimed(HostItem.FullName, stChildPath);
                if (linkedPin != null) return new[] { linkedPin };
            }
            return new ITreePinHlp[0];
        }

        public override bool CanConnect(ITreePinHlp connectedPin)
        {
            if (connectedPin == this) return false;

            // A filter pin may attach when this pin has no source yet, or when this pin is of an
            // output type and the filter has no output. Otherwise only an output-type pin may feed
            // this common pin, and only while this pin has no source.
            if (connectedPin.ObjectType == EObjectType.otPFilter)
            {
                if ((ObjectType == EObjectType.otPInner && PoutForPin == null)
                    || (IsPout(PinType) && connectedPin.PoutForPin == null))
                    return true;
            }

            if (IsPout(connectedPin.PinType) && PinType == PinTypes.ptCommon && PoutForPin == null)
                return true;

            return false;
        }

        public override void Connect(ITreePinHlp pin)
        {
            // Stores the target as a name relative to the host tree item, replacing any previous
            // source; the overload that takes a connection type ignores it.
            var relName = HostTreeItem.Project.GetRelativeName(HostTreeItem, pin, false);
            string Path = relName;
            FBControl.put_ItemSource(_groupIndex, Index, ref Path);
        }

        public override void Connect(ITreePinHlp pin, EConnectionType connectionType)
        {
            Connect(pin);
        }

        public override void Disconnect(ITreePinHlp pin)
        {
            // Writing a null source removes the one connection, whatever pin is passed.
            string Path = null;
            FBControl.put_ItemSource(_groupIndex, Index, ref Path);
        }

        public override Type DesignType
        {
            get
            {
                ushort w_Direction;
                object value;
                int dw_Index;
                string Name;
                FBControl.get_ItemDef(_groupIndex, Index, out dw_Index, out Name, out w_Direction, out value);
                return COM.GetTypeFromVarType(w_Direction);
            }
            set
            {
                // The initial value is read before the new type is written, so it is kept as it
                // was stored under the old type.
                ushort direction = (ushort)(int)COM.GetVarTypeFromTypeWithNull(value);
                object o_value = DesignInitialValue;
                string name = Name;
                FBControl.put_ItemDef(_groupIndex, Index, ref name, ref direction, ref o_value);
            }
        }

        public override bool ReceiveDataFrom(ITreePinHlp sourcePin)
        {
            // Accepts data from any source pin without checking it.
            return true;
        }
    }
}
