/*
 * Declares a COM interface to a native folder-like object. It holds a tree item as an IDispatch,
 * reports a numeric item ID, lists the available child types and the children of a given type, and
 * creates a named child of a given type.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using SelbeLiaLib;
namespace SelbeLiaLib
{
  /// <summary>
  /// With no InterfaceType attribute the interface is dual. Its members are reached through vtable
  /// slots that follow the IDispatch methods, and the DispIds serve late-bound callers.
  /// </summary>
  [
      ComImport,
      Guid("C974EA65-E284-11D2-95EC-000000000000"),
      TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)
  ]
  public interface IVavFolder
  {
      [DispId(1)]
      object TreeItem { [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] [return: MarshalAs(UnmanagedType.IDispatch)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] [param: In, MarshalAs(UnmanagedType.IDispatch)] set; }
      [DispId(3)]
      int ItemID { [MethodImpl(MethodImplOptions.InternalCall), DispId(3)] get; }
      [DispId(4)]
      object AvailableChildTypes { [MethodImpl(MethodImplOptions.InternalCall), DispId(4)] [return: MarshalAs(UnmanagedType.Struct)] get; }
      /// <summary>
      /// This is a method rather than a property because it takes the child type as a BSTR
      /// argument. Its result comes back as a VARIANT.
      /// </summary>
      [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
      [return: MarshalAs(UnmanagedType.Struct)]
      object get_AvailableChilds([In, MarshalAs(UnmanagedType.BStr)] string bstrChildType);
      [MethodImpl(MethodImplOptions.InternalCall), DispId(6)]
      [return: MarshalAs(UnmanagedType.IUnknown)]
      object CreateChild([In, MarshalAs(UnmanagedType.BStr)] string bstrType, [In, MarshalAs(UnmanagedType.BStr)] string bstrName);
  }
}
