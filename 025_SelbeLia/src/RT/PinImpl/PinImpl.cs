/*
 * Declares a COM-visible dual event interface with a fixed GUID whose single method, dispatch id
 * 1, passes a pin value, a timestamp and a validity word, plus a delegate of the same signature.
 */
using System;
using System.Runtime.InteropServices;

namespace SelbeLia.RT.PinImpl
{
    [Guid("05BABE27-E646-11D3-AC35-C9E3C011F80B")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface My_IPinDataEvents
    {
      [DispId(1)]
      void PinDataChanged([In, MarshalAs(UnmanagedType.Struct)] ref object pvarVal, [In] SelbeLiaLib._FILETIME ftTimeStamp, [In] uint dwValidity);
    }

    [ComVisible(true)]
    public delegate void My_IPinDataEvents_PinDataChangedEventHandler([In, MarshalAs(UnmanagedType.Struct)] ref object pvarVal, [In] SelbeLiaLib._FILETIME ftTimeStamp, [In] uint dwValidity);
}
