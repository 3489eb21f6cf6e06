/*
 * Imports a creatable COM class that creates other COM objects by CLSID and IID and returns each
 * as an IUnknown-marshaled object. CoCreateInstance also takes an outer object for aggregation, a
 * class-context value and an int named bTraceErrors.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using SelbeLiaLib;
namespace SelbeLiaLib
{
  [
      ComImport,
      TypeLibType(TypeLibTypeFlags.FCanCreate),
      Guid("E0008CF7-C153-4F28-BEC4-A89ADB496E10"),
      ClassInterface(ClassInterfaceType.None)
  ]
  public class ObjectCreatorClass : IObjectCreator, ObjectCreator
  {
      [MethodImpl(MethodImplOptions.InternalCall)]
      public virtual extern void CreateInstance([In] ref Guid rclsid, [In] ref Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppv);
      [MethodImpl(MethodImplOptions.InternalCall)]
      public virtual extern void CoCreateInstance([In] ref Guid rclsid, [In, MarshalAs(UnmanagedType.IUnknown)] object pUnkOuter, [In] uint dwClsContext, [In] ref Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppv, [In] int bTraceErrors);
  }
}
