/*
 * Declares a dual COM interface for an object that registers pins and function blocks, takes new
 * pin values, requests data, and is attached to a cycle and a scale; callers can use it through
 * its vtable or through IDispatch by the DispIds shown.
 */
using System;
using System.Runtime.InteropServices;


#region Disable StyleChecker for this file
// ReSharper disable InconsistentNaming
#endregion


namespace SelbeLia.Interfaces
{
    /// <summary>
    /// A ComImport interface with no InterfaceType attribute defaults to dual, so both the member
    /// order and the DispIds must stay as declared.
    /// </summary>
    [ComImport, Guid("AF942BA0-A836-11D3-A045-8268C865C1E5"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IScanMethod
    {
        [ComAliasName("SelbeLiaLib.ssScanPos")]
        [DispId(5)]
        SelbeLiaLib.ssScanPos Pos
        {
            [DispId(5)]
            [return: ComAliasName("SelbeLiaLib.ssScanPos")]
            get;
        }

        [ComAliasName("SelbeLiaLib.ssScanOrient")]
        [DispId(6)]
        SelbeLiaLib.ssScanOrient Orient
        {
            [DispId(6)]
            [return: ComAliasName("SelbeLiaLib.ssScanOrient")]
            get;
        }

        [DispId(7)]
        void RegisterPin([In, MarshalAs(UnmanagedType.IDispatch)] object piDispPin, [In] int nFB, out int plPinIdx);

        /// <summary>
        /// PreserveSig returns the native HRESULT as the int result and does not throw. pvarVal
        /// crosses by reference as a VARIANT.
        /// </summary>
        [PreserveSig]
        [DispId(8)]
        int NewValue([In] int lPinIdx, [In, MarshalAs(UnmanagedType.Struct)] ref object pvarVal, [In] uint dwValidity, [In] int bNewRequest);

        [DispId(9)]
        void RequestData([In] int lPinIdx, [In] int lWave);

        [DispId(10)]
        void SetCycle([In, MarshalAs(UnmanagedType.IUnknown)] object pUnkCycle);

        [DispId(11)]
        int IsEqual([In, MarshalAs(UnmanagedType.IDispatch)] object piDispSMOther);

        [DispId(13)]
        void RegisterFB([In, MarshalAs(UnmanagedType.IDispatch)] object pDispFB);

        [DispId(14)]
        object Scale
        {
            [DispId(14)]
            [param: In, MarshalAs(UnmanagedType.IUnknown)]
            set;
        }

        [DispId(15)]
        long ObjectStateId
        {
            get;
            [param: In]
            set;
        }
    }
}
