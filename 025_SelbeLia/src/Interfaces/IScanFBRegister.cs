/*
 * Declares a COM interface, bound by the GUID below and called through IUnknown, so the runtime
 * reaches each member by its position in the vtable and not by its name. Its members register
 * function blocks, pins, connections, scans and cycles and hand out ids. Each connect call has a
 * disconnect call that takes the same cycle, index, count and target arguments. Several calls have
 * State variants that take TARGET_PIN_ID_STATE arrays in place of TARGET_PIN_ID arrays, and some
 * calls return unmanaged data through IntPtr out parameters.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;


#region Disable StyleChecker for this file
// ReSharper disable InconsistentNaming
#endregion


namespace SelbeLia.Interfaces
{
    /// <summary>
    /// With InterfaceIsIUnknown, the order of declaration is the vtable order. Inserting, removing
    /// or reordering any member, property accessors included, shifts every later slot, so calls
    /// would land on the wrong native method.
    /// </summary>
    [ComImport, Guid("11745565-E34D-11d3-AC35-A46B4AA6D40B"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IScanFBRegister
    {
        /// <summary>
        /// Native objects cross as raw IUnknown. bWriteLog is declared uint, so it crosses as a
        /// plain 32-bit integer and is not marshalled as a bool.
        /// </summary>
        void RegisterFB([MarshalAs(UnmanagedType.IUnknown)] object piDispFB, string bstrLongName, uint bWriteLog);

        void RegisterPin([MarshalAs(UnmanagedType.IUnknown)] object piDispPin, [MarshalAs(UnmanagedType.IUnknown)] object piDispFB);

        void RegisterConnection([MarshalAs(UnmanagedType.IUnknown)] object piDispPin, [MarshalAs(UnmanagedType.IUnknown)] object piDispPout);

        /// <summary>
        /// PreserveSig is not set on this interface, so a failing HRESULT from the native side is
        /// thrown as an exception, and the declared return value is the native [out, retval]
        /// result.
        /// </summary>
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object RegisterScan([MarshalAs(UnmanagedType.IUnknown)] object piDispSMIn);

        void CreateRTStructures();

        void SetErrorTracer([MarshalAs(UnmanagedType.IUnknown)] object newVal);

        void SetLogFile(string bstrLogFile);

        /// <summary>
        /// RegisterCycle, get_Cycle and get_CycleCount are plain methods here, not properties, and
        /// each takes one vtable slot of its own.
        /// </summary>
        int RegisterCycle([MarshalAs(UnmanagedType.IUnknown)] object pUnkCycle);

        [return: MarshalAs(UnmanagedType.IUnknown)]
        object get_Cycle(int nCycle);

        int get_CycleCount();

        int get_NewID();

        /// <summary>
        /// pt uses SelbeLiaLib.PinTypes, not the NativePinTypes enum declared in this namespace.
        /// ppUnkPin comes back as a raw IUnknown object.
        /// </summary>
        void ConnectToProxyFB([In] int nCycle, [In] int nID, [In] SelbeLiaLib.PinTypes pt, [In] int nSourceCycle,
            [In] int nIndexInSourceCycle, [In] int nSourceID, [MarshalAs(UnmanagedType.IUnknown)] out object ppUnkPin);

        void DisconnectProxyFB([In] int nCycle, [In] int nID, [In] int nSourceCycle, [In] int nIndexInSourceCycle, [In] int nSourceID);

        /// <summary>
        /// dwCount travels apart from pnAttrIDs and pnTargetIDs, and these arrays have no
        /// SizeParamIndex, so they are marshalled at their managed length and nothing in this
        /// signature ties them to dwCount. ppTargetDefs comes back as a bare IntPtr, so the data it
        /// points at is not marshalled here.
        /// </summary>
        void ConnectToOtherComp([In] int lAttrID, [In] int nAttrCycle, [In] int nIndexInAttrCycle, [In] uint dwCount,
            [MarshalAs(UnmanagedType.LPArray)] int[] pnAttrIDs,
            [MarshalAs(UnmanagedType.LPArray)] TARGET_PIN_ID[] pnTargetIDs,
            [In] int nTargetCompIndex, out IntPtr ppTargetDefs);

        void DisconnectToOtherComp([In] int nAttrCycle, [In] int nIndexInAttrCycle, [In] uint dwCount,
            [MarshalAs(UnmanagedType.LPArray)] int[] pnAttrIDs,
            [MarshalAs(UnmanagedType.LPArray)] TARGET_PIN_ID[] pnTargetIDs,
            [In] int nTargetCompIndex);

        /// <summary>
        /// A property takes two vtable slots in a row, getter first and then setter, as declared,
        /// so swapping the accessors shifts every later slot.
        /// </summary>
        int ShowTrace
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        /// <summary>
        /// Returns two unmanaged pointers, ppTargetDefs and prgpUnkProxy. ComAliasName only records
        /// that the first points at TARGET_PIN_DEF data and does not change how it is marshalled.
        /// </summary>
        void ConnectForeignSourcesToCycle([In] int nLocalCycle, [In] uint dwCount,
            [MarshalAs(UnmanagedType.LPArray)] int[] pnLocalIDs,
            [MarshalAs(UnmanagedType.LPArray)] TARGET_PIN_ID[] pnTargetIDs,
            [In] int nTargetCompIndex,
            [ComAliasName("SelbeLiaLib.TARGET_PIN_DEF")] out IntPtr ppTargetDefs,
            out IntPtr prgpUnkProxy);

        void DisconnectForeignSources([In] int nLocalCycle, [In] uint dwCount,
            [MarshalAs(UnmanagedType.LPArray)] int[] pnLocalIDs,
            [MarshalAs(UnmanagedType.LPArray)] TARGET_PIN_ID[] pnTargetIDs,
            [In] int nTargetCompIndex);

        void ConnectExternalItems([In] int lSourceCycle, [In] int lSourceID,
            [In, ComAliasName("SelbeLiaLib.PinTypes")] SelbeLiaLib.PinTypes ptSource,
            [In, MarshalAs(UnmanagedType.IUnknown)] object pUnkSourcePin,
            [In] int lTargetCycle, [In] int lTargetID,
            [In, MarshalAs(UnmanagedType.IUnknown)] object pUnkTargetPin);

        void ConnectToProxyFBEx([In] int lAttrID, [In] int nCycle, [In] int nID,
            [In, ComAliasName("SelbeLiaLib.PinTypes")] SelbeLiaLib.PinTypes pt,
            [In] int nSourceCycle, [In] int nIndexInSourceCycle, [In] int nSourceID,
            [MarshalAs(UnmanagedType.IUnknown)] out object ppUnkPin);

        /// <summary>
        /// This property is get-only, so it takes a single vtable slot.
        /// </summary>
        object DataArchiveCycle
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IUnknown)]
            get;
        }

        void AddConnectionToOtherComp([In] int nLocalCycle, [In, MarshalAs(UnmanagedType.IUnknown)] object pUnkLocalPin,
            [In] int nTargetCompIndex, [In] int nTargetID);

        int get_NewRemoteIDRange([In] int nTargetCompIndex, [In] int nCount);

        /// <summary>
        /// Asynchronous form of ConnectToOtherComp. pCallback is passed as IUnknown, and the
        /// counterpart of pnConnectionHandle is the nConnectionHandle parameter of
        /// DisconnectToOtherCompAsync.
        /// </summary>
        void ConnectToOtherCompAsync([In] int lAttrID, [In] int nAttrCycle, [In] int nIndexInAttrCycle, [In] uint dwCount,
            [MarshalAs(UnmanagedType.LPArray)] int[] pnAttrIDs,
            [MarshalAs(UnmanagedType.LPArray)] TARGET_PIN_ID[] pnTargetIDs,
            [In] int nTargetCompIndex,
            [MarshalAs(UnmanagedType.IUnknown)] SelbeLiaLib.IConnectToOtherCompCallback pCallback,
            out int pnConnectionHandle);

        void DisconnectToOtherCompAsync([In] int nTargetCompIndex, [In] int nConnectionHandle);

        /// <summary>
        /// Differs from DisconnectForeignSources only by the extra pnTargetPinIDs array, which also
        /// has no size attribute.
        /// </summary>
        void DisconnectForeignSourcesEx([In] int nLocalCycle, [In] uint dwCount,
            [MarshalAs(UnmanagedType.LPArray)] int[] pnLocalIDs,
            [MarshalAs(UnmanagedType.LPArray)] TARGET_PIN_ID[] pnTargetIDs,
            [MarshalAs(UnmanagedType.LPArray)] int[] pnTargetPinIDs,
            [In] int nTargetCompIndex);

        /// <summary>
        /// State variant of ConnectForeignSourcesToCycle, with the same arguments in the same order
        /// but TARGET_PIN_ID_STATE entries.
        /// </summary>
        void ConnectForeignSourcesToCycleState([In] int nLocalCycle, [In] uint dwCount,
            [MarshalAs(UnmanagedType.LPArray)] int[] pnLocalIDs,
            [MarshalAs(UnmanagedType.LPArray)] TARGET_PIN_ID_STATE[] pnTargetIDs,
            [In] int nTargetCompIndex,
            [ComAliasName("SelbeLiaLib.TARGET_PIN_DEF")] out IntPtr ppTargetDefs,
            out IntPtr prgpUnkProxy);

        void DisconnectForeignSourcesState([In] int nLocalCycle, [In] uint dwCount,
            [MarshalAs(UnmanagedType.LPArray)] int[] pnLocalIDs,
            [MarshalAs(UnmanagedType.LPArray)] TARGET_PIN_ID_STATE[] pnTargetIDs,
            [In] int nTargetCompIndex);

        void DisconnectForeignSourcesExState([In] int nLocalCycle, [In] uint dwCount,
            [MarshalAs(UnmanagedType.LPArray)] int[] pnLocalIDs,
            [MarshalAs(UnmanagedType.LPArray)] TARGET_PIN_ID_STATE[] pnTargetIDs,
            [MarshalAs(UnmanagedType.LPArray)] int[] pnTargetPinIDs,
            [In] int nTargetCompIndex);

        void ConnectToOtherCompState([In] int lAttrID, [In] int nAttrCycle, [In] int nIndexInAttrCycle, [In] uint dwCount,
            [MarshalAs(UnmanagedType.LPArray)] int[] pnAttrIDs,
            [MarshalAs(UnmanagedType.LPArray)] TARGET_PIN_ID_STATE[] pnTargetIDs,
            [In] int nTargetCompIndex, out IntPtr ppTargetDefs);

        void DisconnectToOtherCompState([In] int nAttrCycle, [In] int nIndexInAttrCycle, [In] uint dwCount,
            [MarshalAs(UnmanagedType.LPArray)] int[] pnAttrIDs,
            [MarshalAs(UnmanagedType.LPArray)] TARGET_PIN_ID_STATE[] pnTargetIDs,
            [In] int nTargetCompIndex);
    }
}
