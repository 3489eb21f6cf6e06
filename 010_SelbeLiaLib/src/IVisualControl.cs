/*
 * Declares a vtable-only COM interface through which a host sets up a native visual control. The
 * host hands the control attribute and proxy-manager objects and binds it to a function block by
 * RID and connection string. It can also read the control's default size and block name and
 * trigger a drop into a host window given by handle.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using SelbeLiaLib;
namespace SelbeLiaLib
{
  [
      ComImport,
      Guid("3E0DE214-10ED-4349-8319-218E5DFA06A8"),
      InterfaceType(ComInterfaceType.InterfaceIsIUnknown)
  ]
  public interface IVisualControl
  {
      [MethodImpl(MethodImplOptions.InternalCall)]
      void put_Attribute([In, MarshalAs(UnmanagedType.IUnknown)] object pUnkAttr);
      [MethodImpl(MethodImplOptions.InternalCall)]
      void put_FunkBlockRID([In, MarshalAs(UnmanagedType.LPWStr)] string wszRID);
      [MethodImpl(MethodImplOptions.InternalCall)]
      void get_DefaultSize(out short psWidth, out short psHeight);
      [MethodImpl(MethodImplOptions.InternalCall)]
      void put_ProxyManager([In, MarshalAs(UnmanagedType.IUnknown)] object pUnkProxy);
      [MethodImpl(MethodImplOptions.InternalCall)]
      void get_FBName([MarshalAs(UnmanagedType.BStr)] out string pbstrFBName);
      [MethodImpl(MethodImplOptions.InternalCall)]
      [return: MarshalAs(UnmanagedType.IUnknown)]
      object PerformDrop([In] int bRButton, [In, ComAliasName("stdole.OLE_HANDLE")] int wndHost);
      [MethodImpl(MethodImplOptions.InternalCall)]
      void SetFBConnection([In, MarshalAs(UnmanagedType.LPWStr)] string szConnectionString, [In] uint dwFlags);
      /// <summary>
      /// Both the bReset argument and the return value are marshaled as a 2-byte VARIANT_BOOL, the
      /// COM default for bool on interface methods.
      /// </summary>
      [MethodImpl(MethodImplOptions.InternalCall)]
      bool IsPinDataChanged([In] bool bReset);
      [MethodImpl(MethodImplOptions.InternalCall)]
      [return: MarshalAs(UnmanagedType.BStr)]
      string get_FunkBlockRID();
  }
}
