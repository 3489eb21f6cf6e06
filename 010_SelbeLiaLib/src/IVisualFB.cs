/*
 * Declares a vtable-only COM interface to a native function block as a visual layer sees it. The
 * block supplies a pin-space object and a control CLSID, and connects or disconnects lists of IDs
 * at a component index, cycle and position within the cycle. It also reads values for IDs,
 * computes connections and saves session state into an XML node.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using SelbeLiaLib;
namespace SelbeLiaLib
{
  [
      ComImport,
      InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
      ComConversionLoss,
      Guid("32765C42-5F3F-45AF-9D7D-58D142787F0D")
  ]
  public interface IVisualFB
  {
      [MethodImpl(MethodImplOptions.InternalCall)]
      void GetVisualPinSpace([MarshalAs(UnmanagedType.IUnknown)] out object ppUnkPinSpace);
      [MethodImpl(MethodImplOptions.InternalCall)]
      void GetControlCLSID([MarshalAs(UnmanagedType.BStr)] out string pbstrCLSID);
      [MethodImpl(MethodImplOptions.InternalCall)]
      void OnDataChanged([In] int lIndex);
      /// <summary>
      /// pnIDs is passed by reference to a single int, so the native side receives its address
      /// together with dwCount. ppnFBIDs travels as a raw pointer by value, so the marshaler copies
      /// nothing back through it.
      /// </summary>
      [MethodImpl(MethodImplOptions.InternalCall)]
      void Connect([In] int nCompIndex, [In] int nCycle, [In] int nIndexInCycle, [In] uint dwCount, [In] ref int pnIDs, out int pnFBCompIndex, [Out] IntPtr ppnFBIDs);
      [MethodImpl(MethodImplOptions.InternalCall)]
      void Disconnect([In] int nCompIndex, [In] int nCycle, [In] int nIndexInCycle, [In] uint dwCount, [In] ref int pnIDs);
      [MethodImpl(MethodImplOptions.InternalCall)]
      void GetFBData([In] uint dwCount, [In] ref int pnFBIDs, [Out] IntPtr prgValues);
      [MethodImpl(MethodImplOptions.InternalCall)]
      int CalcConnections([In] int lMethod);
      [MethodImpl(MethodImplOptions.InternalCall)]
      void SaveSessionState([In, MarshalAs(UnmanagedType.IUnknown)] object pUnkXMLNode, [In] int bIntermediate);
      [MethodImpl(MethodImplOptions.InternalCall)]
      void get_SessionParams(out int pbSupported, out uint pdwFlags);
  }
}
