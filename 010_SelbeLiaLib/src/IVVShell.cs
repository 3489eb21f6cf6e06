/*
 * Declares a COM interface that the runtime binds to a native object through the IID in its Guid
 * attribute. The native object has a read-write integer run mode, an unsigned flags word, and two
 * actions that take no arguments, UpdateLinks and Next.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
namespace SelbeLiaLib
{
  /// <summary>
  /// Member order must match the native vtable. An IUnknown-only interface is called by slot
  /// position, so the DispId values below have no effect on these calls.
  /// </summary>
  [
      ComImport,
      Guid("F642592D-A426-44E9-BA74-BF4CE1E1DB58"),
      InterfaceType(ComInterfaceType.InterfaceIsIUnknown)
  ]
  public interface IVVShell
  {
      [DispId(1)]
      int RunMode { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
      [DispId(2)]
      uint ControlFlags { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
      [MethodImpl(MethodImplOptions.InternalCall)]
      void UpdateLinks();
      [MethodImpl(MethodImplOptions.InternalCall)]
      void Next();
  }
}
