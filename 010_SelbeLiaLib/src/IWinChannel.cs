/*
 * Declares a vtable-only COM interface for a native channel object. The channel is attached to a
 * host window and handed category and alarm-manager objects, and it exposes a name, a settings
 * string and a host item.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using SelbeLiaLib;
namespace SelbeLiaLib
{
  [
      ComImport,
      Guid("AF9F7AC2-38A9-4F6B-9056-CE48B5EFE85F"),
      ComConversionLoss,
      InterfaceType(ComInterfaceType.InterfaceIsIUnknown)
  ]
  public interface IWinChannel
  {
      [DispId(1610678272)]
      [MethodImpl(MethodImplOptions.InternalCall)]
      void set_HostWnd([In, ComAliasName("SelbeLiaLib.wireHWND")] ref _RemotableHandle pHostWnd);
      [DispId(1610678273)]
      string Name { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
      /// <summary>
      /// Categories and AlarmManager declare setters but no getters, so .NET code can assign them
      /// but never read them back.
      /// </summary>
      [DispId(1610678274)]
      object Categories { [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.IUnknown)] set; }
      [DispId(1610678275)]
      object AlarmManager { [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.IUnknown)] set; }
      [DispId(1610678276)]
      string Settings { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
      [DispId(1610678278)]
      object HostItem { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.IUnknown)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.IUnknown)] set; }
  }
}
