// Stand-in for the native runtime's scan manager (continued): the registration side that the runtime
// support layer reads: the calculation cycles, the data archive cycle (the runtime's own cycle that
// writes archives; here a cycle without blocks) and the trace switch (off).
using System;
using SelbeLia.Interfaces;
using SelbeLiaLib;

namespace RuntimeHost.StandIn
{
    public partial class HostScanManager : IScanFBRegister
    {
        public HostCycle DataArchiveCycle { get; } = new HostCycle("Архив данных", 50);

        public int ShowTrace { get; set; }

        object IScanFBRegister.DataArchiveCycle => DataArchiveCycle;
        int IScanFBRegister.get_CycleCount() => _cycles.Length;
        object IScanFBRegister.get_Cycle(int nCycle) => _cycles[nCycle];
        int IScanFBRegister.ShowTrace { get => ShowTrace; set => ShowTrace = value; }

        #region Not called on the host's paths
        void IScanFBRegister.RegisterFB(object piDispFB, string bstrLongName, uint bWriteLog) => throw StandIn.NotCalled();
        void IScanFBRegister.RegisterPin(object piDispPin, object piDispFB) => throw StandIn.NotCalled();
        void IScanFBRegister.RegisterConnection(object piDispPin, object piDispPout) => throw StandIn.NotCalled();
        object IScanFBRegister.RegisterScan(object piDispSMIn) => throw StandIn.NotCalled();
        void IScanFBRegister.CreateRTStructures() => throw StandIn.NotCalled();
        void IScanFBRegister.SetErrorTracer(object newVal) => throw StandIn.NotCalled();
        void IScanFBRegister.SetLogFile(string bstrLogFile) => throw StandIn.NotCalled();
        int IScanFBRegister.RegisterCycle(object pUnkCycle) => throw StandIn.NotCalled();
        int IScanFBRegister.get_NewID() => throw StandIn.NotCalled();
        void IScanFBRegister.ConnectToProxyFB(int nCycle, int nID, PinTypes pt, int nSourceCycle, int nIndexInSourceCycle, int nSourceID, out object ppUnkPin) => throw StandIn.NotCalled();
        void IScanFBRegister.DisconnectProxyFB(int nCycle, int nID, int nSourceCycle, int nIndexInSourceCycle, int nSourceID) => throw StandIn.NotCalled();
        void IScanFBRegister.ConnectToOtherComp(int lAttrID, int nAttrCycle, int nIndexInAttrCycle, uint dwCount, int[] pnAttrIDs, SelbeLia.Interfaces.TARGET_PIN_ID[] pnTargetIDs, int nTargetCompIndex, out IntPtr ppTargetDefs) => throw StandIn.NotCalled();
        void IScanFBRegister.DisconnectToOtherComp(int nAttrCycle, int nIndexInAttrCycle, uint dwCount, int[] pnAttrIDs, SelbeLia.Interfaces.TARGET_PIN_ID[] pnTargetIDs, int nTargetCompIndex) => throw StandIn.NotCalled();
        void IScanFBRegister.ConnectForeignSourcesToCycle(int nLocalCycle, uint dwCount, int[] pnLocalIDs, SelbeLia.Interfaces.TARGET_PIN_ID[] pnTargetIDs, int nTargetCompIndex, out IntPtr ppTargetDefs, out IntPtr prgpUnkProxy) => throw StandIn.NotCalled();
        void IScanFBRegister.DisconnectForeignSources(int nLocalCycle, uint dwCount, int[] pnLocalIDs, SelbeLia.Interfaces.TARGET_PIN_ID[] pnTargetIDs, int nTargetCompIndex) => throw StandIn.NotCalled();
        void IScanFBRegister.ConnectExternalItems(int lSourceCycle, int lSourceID, PinTypes ptSource, object pUnkSourcePin, int lTargetCycle, int lTargetID, object pUnkTargetPin) => throw StandIn.NotCalled();
        void IScanFBRegister.ConnectToProxyFBEx(int lAttrID, int nCycle, int nID, PinTypes pt, int nSourceCycle, int nIndexInSourceCycle, int nSourceID, out object ppUnkPin) => throw StandIn.NotCalled();
        void IScanFBRegister.AddConnectionToOtherComp(int nLocalCycle, object pUnkLocalPin, int nTargetCompIndex, int nTargetID) => throw StandIn.NotCalled();
        int IScanFBRegister.get_NewRemoteIDRange(int nTargetCompIndex, int nCount) => throw StandIn.NotCalled();
        void IScanFBRegister.ConnectToOtherCompAsync(int lAttrID, int nAttrCycle, int nIndexInAttrCycle, uint dwCount, int[] pnAttrIDs, SelbeLia.Interfaces.TARGET_PIN_ID[] pnTargetIDs, int nTargetCompIndex, IConnectToOtherCompCallback pCallback, out int pnConnectionHandle) => throw StandIn.NotCalled();
        void IScanFBRegister.DisconnectToOtherCompAsync(int nTargetCompIndex, int nConnectionHandle) => throw StandIn.NotCalled();
        void IScanFBRegister.DisconnectForeignSourcesEx(int nLocalCycle, uint dwCount, int[] pnLocalIDs, SelbeLia.Interfaces.TARGET_PIN_ID[] pnTargetIDs, int[] pnTargetPinIDs, int nTargetCompIndex) => throw StandIn.NotCalled();
        void IScanFBRegister.ConnectForeignSourcesToCycleState(int nLocalCycle, uint dwCount, int[] pnLocalIDs, SelbeLia.Interfaces.TARGET_PIN_ID_STATE[] pnTargetIDs, int nTargetCompIndex, out IntPtr ppTargetDefs, out IntPtr prgpUnkProxy) => throw StandIn.NotCalled();
        void IScanFBRegister.DisconnectForeignSourcesState(int nLocalCycle, uint dwCount, int[] pnLocalIDs, SelbeLia.Interfaces.TARGET_PIN_ID_STATE[] pnTargetIDs, int nTargetCompIndex) => throw StandIn.NotCalled();
        void IScanFBRegister.DisconnectForeignSourcesExState(int nLocalCycle, uint dwCount, int[] pnLocalIDs, SelbeLia.Interfaces.TARGET_PIN_ID_STATE[] pnTargetIDs, int[] pnTargetPinIDs, int nTargetCompIndex) => throw StandIn.NotCalled();
        void IScanFBRegister.ConnectToOtherCompState(int lAttrID, int nAttrCycle, int nIndexInAttrCycle, uint dwCount, int[] pnAttrIDs, SelbeLia.Interfaces.TARGET_PIN_ID_STATE[] pnTargetIDs, int nTargetCompIndex, out IntPtr ppTargetDefs) => throw StandIn.NotCalled();
        void IScanFBRegister.DisconnectToOtherCompState(int nAttrCycle, int nIndexInAttrCycle, uint dwCount, int[] pnAttrIDs, SelbeLia.Interfaces.TARGET_PIN_ID_STATE[] pnTargetIDs, int nTargetCompIndex) => throw StandIn.NotCalled();
        #endregion
    }
}
