/*
 * Declares a vtable-only COM interface over a set of named work times, each with an integer ID and
 * begin and end times. The set can be enumerated from .NET and looked up by name or by ID.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Collections;
using SelbeLiaLib;
namespace SelbeLiaLib
{
  [
      ComImport,
      Guid("71892648-DF95-4A4D-990E-4BCE7510D89A"),
      InterfaceType(ComInterfaceType.InterfaceIsIUnknown)
  ]
  public interface IWorktimesCOM
  {
      /// <summary>
      /// The custom marshaler wraps the native enumerator as an IEnumerator. Because the interface
      /// has GetEnumerator, foreach works over it directly.
      /// </summary>
      [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
      [MethodImpl(MethodImplOptions.InternalCall)]
      IEnumerator GetEnumerator();
      /// <summary>
      /// The two DateTime out parameters are converted from OLE Automation DATE values.
      /// </summary>
      [MethodImpl(MethodImplOptions.InternalCall)]
      void GetWorktime([In, MarshalAs(UnmanagedType.BStr)] string bstrName, out int plID, out DateTime pdtBegin, out DateTime pdtEnd);
      [MethodImpl(MethodImplOptions.InternalCall)]
      [return: MarshalAs(UnmanagedType.BStr)]
      string GetWorktimeByID([In] int nID);
  }
}
