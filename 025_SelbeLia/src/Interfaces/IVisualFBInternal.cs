/*
 * Declares an IUnknown-based COM interface, whose members are reached by vtable position, for a
 * visual function block. It exposes a pin space and a control CLSID, connects and disconnects
 * lists of ids, reads block data and saves session state.
 */
using System;
using System.Runtime.InteropServices;


#region Disable StyleChecker for this file
// ReSharper disable InconsistentNaming
#endregion


namespace SelbeLia.Interfaces
{
    [ComImport, Guid("32765C42-5F3F-45AF-9D7D-58D142787F0D"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVisualFBInternal
    {
        void GetVisualPinSpace([MarshalAs(UnmanagedType.IUnknown)] out object ppUnkPinSpace);

        void GetControlCLSID(out string pbstrCLSID);

        void OnDataChanged(int lIndex);

        /// <summary>
        /// SizeParamIndex counts from zero, so index 3 is dwCount and pnIDs takes its length from
        /// it. ppnFBIDs has no size attribute.
        /// </summary>
        void Connect(int nCompIndex, int nCycle, int nIndexInCycle, uint dwCount,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] int[] pnIDs,
            out int pnFBCompIndex,
            [MarshalAs(UnmanagedType.LPArray)] out int[] ppnFBIDs);

        void Disconnect(int nCompIndex, int nCycle, int nIndexInCycle, uint dwCount,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] int[] pnIDs);

        /// <summary>
        /// The out array prgValues takes its length from dwCount through SizeParamIndex = 0, so the
        /// marshaller knows its length from this signature.
        /// </summary>
        void GetFBData(uint dwCount,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] int[] pnFBIDs,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] out TARGET_PIN_DEF[] prgValues);

        void CalcConnections(int lMethod, out int plCount);

        void SaveSessionState([MarshalAs(UnmanagedType.IUnknown)] object pUnkXMLNode, int bIntermediate);

        /// <summary>
        /// Both results come back through out parameters, not as a return value.
        /// </summary>
        void get_SessionParams(out int pbSupported, out uint pdwFlags);
    }
}
