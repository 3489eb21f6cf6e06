// Stand-in for the native runtime's pin items (ITreePin, IPinScale): a tree item of the Pin/Pout kind
// under an object or function block, with the value type the host program gives it; the host's pins
// have no scale (interval 0). Only what the archives ask of a pin is answered; the rest is not called
// on the host's paths.
using System.Collections;
using SelbeLiaLib;

namespace RuntimeHost.StandIn
{
    public partial class HostTreeItem : ITreePin, IPinScale
    {
        /// <summary>The pin's value type (a VARENUM code: 5 for double), for pin items.</summary>
        public int ValueType { get; set; }

        public HostTreeItem AddPin(string name, int valueType)
        {
            var pin = AddChild(name, TreeItemType.Pin, ObjectType);
            pin.ValueType = valueType;
            return pin;
        }

        // the members ITreePin repeats from ITreeObject
        TreeItem ITreePin.get_Parent(EParentType ptType) => GetParent(ptType);
        int ITreePin.get_IDByType(EIDType idType) => GetIDByType(idType);
        void ITreePin.ApplyChange(string bstrCapture) => ApplyChange(bstrCapture);
        void ITreePin.SetModifiedFlag() => Project.SetModified();
        bool ITreePin.HasParent(int nParentID) => HasParent(nParentID);
        string ITreePin.DisplayName => Name;
        short ITreePin.ItemType => (short)ItemType;
        object ITreePin.Project => Project;
        int ITreePin.CompIndex => CompIndex;
        ClassInfoObject ITreePin.ClassInfoObject => new HostClassInfo(this);

        int ITreePin.ValueType => ValueType;

        void IPinScale.get_IntervalID(out int plID, out EScaleType psType)
        {
            plID = 0;
            psType = EScaleType.ST_UNDEFINED;
        }

        #region Not called on the host's paths
        string ITreePin.get_RelativeName(uint dwParentTypeMask) => throw StandIn.NotCalled();
        string ITreePin.FolderPath => throw StandIn.NotCalled();
        IStream ITreePin.MasterLogicStream => throw StandIn.NotCalled();
        IRTPermissions ITreePin.Permissions => throw StandIn.NotCalled();
        void ITreePin.ChangeVersion(int iDelta) => throw StandIn.NotCalled();
        void ITreePin.Rename(string bstrNewName, int bCreateScript) => throw StandIn.NotCalled();
        void ITreePin.ShowPassportWnd(int hWndMnemo) => throw StandIn.NotCalled();
        string ITreePin.get_KKSOrName(EKKSUsing kksUsing, EItemNameFormat format) => throw StandIn.NotCalled();
        void ITreePin.Reserved5() => throw StandIn.NotCalled();
        void ITreePin.Reserved6() => throw StandIn.NotCalled();
        void ITreePin.ConnectByName(string bstrPin, int bCreateScript, int bPart) => throw StandIn.NotCalled();
        void ITreePin.DisconnectByName(string bstrPin, int bCreateScript, int bPart) => throw StandIn.NotCalled();
        object ITreePin.get_RTPin(PinTypes pt) => throw StandIn.NotCalled();
        void ITreePin.IConnect_ConnectByString(string bstrItem) => throw StandIn.NotCalled();
        void ITreePin.IConnect_DisconnectByString(string bstrItem) => throw StandIn.NotCalled();
        void ITreePin.ConnectParserSource(int nGroup, int nIndex, string bstrSource) => throw StandIn.NotCalled();
        void ITreePin.AddParserConnection(int nGroup, int nIndex, string bstrSource) => throw StandIn.NotCalled();
        IEnumerator ITreePin.EnumConnections(uint dwConnectionTypeMask) => throw StandIn.NotCalled();
        void ITreePin.SetWritingArchiveAttribute() => throw StandIn.NotCalled();
        void ITreePin.AddTask(object pUnkTask, bool bPermanent) => throw StandIn.NotCalled();
        void ITreePin.OnPinSpaceChanged() => throw StandIn.NotCalled();
        void ITreePin.SetPinDataMode(EPinDataMode dataMode) => throw StandIn.NotCalled();
        object ITreePin.RTBlock => throw StandIn.NotCalled();
        int ITreePin.RTBlockIndex => throw StandIn.NotCalled();
        string ITreePin.LongName => throw StandIn.NotCalled();
        short ITreePin.hostType => throw StandIn.NotCalled();
        PinTypes ITreePin.Type => throw StandIn.NotCalled();
        object ITreePin.Host => throw StandIn.NotCalled();
        object ITreePin.Same => throw StandIn.NotCalled();
        string ITreePin.OrderedKey => throw StandIn.NotCalled();
        uint ITreePin.StateFlags { get => throw StandIn.NotCalled(); set => throw StandIn.NotCalled(); }
        int IPinScale.UnitsID => throw StandIn.NotCalled();
        int IPinScale.ValueType => throw StandIn.NotCalled();
        void IPinScale.GetWarning(out object pvarMin, out object pvarMax) => throw StandIn.NotCalled();
        void IPinScale.GetError(out object pvarMin, out object pvarMax) => throw StandIn.NotCalled();
        object IPinScale.GetMaxSpeed() => throw StandIn.NotCalled();
        object IPinScale.SourcePout => throw StandIn.NotCalled();
        object IPinScale.FirstConnectedItem => throw StandIn.NotCalled();
        object IPinScale.ControlDeadband => throw StandIn.NotCalled();
        #endregion
    }
}
