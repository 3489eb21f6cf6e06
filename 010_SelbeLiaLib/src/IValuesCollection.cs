/*
 * Declares an IUnknown-based, automation-compatible COM interface with one lookup. GetValue sends
 * a key as a BSTR and returns the native VARIANT result, unwrapped into a .NET object.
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
      Guid("E89FFF13-798F-46EA-A83C-B6D8C619DF6F"),
      TypeLibType(TypeLibTypeFlags.FOleAutomation)
  ]
  public interface IValuesCollection
  {
      [MethodImpl(MethodImplOptions.InternalCall)]
      [return: MarshalAs(UnmanagedType.Struct)]
      object GetValue([In, MarshalAs(UnmanagedType.BStr)] string bstrKey);
  }
}
