/*
 * Wraps a second COM coclass, identified by the Guid below, with the same extern pattern: creating
 * the class creates the COM object, and each property or method call runs in that object through
 * COM interop, with no managed state kept here. The members read and set a name, report a count
 * and an item type, return enumerators as untyped IUnknown objects, fetch an item by name as an
 * IDispatch object and expose the hosting object.
 */
namespace SelbeLiaLib
{
  using System;
  using System.Runtime.CompilerServices;
  using System.Runtime.InteropServices;

  [Guid("2B08CF41-B956-11D3-BBB2-00C0DFF13AEA")]
  [ComImport]
  [ClassInterface(ClassInterfaceType.None)]
  [TypeLibType(TypeLibTypeFlags.FCanCreate)]
  public class PinGroupClass : IPinGroup, PinGroup
  {
    /// <summary>
    /// The only settable member; both accessors carry DispId 1 and cross as a BSTR.
    /// </summary>
    [DispId(1)]
    public virtual extern string NamePinGrp
    {
      [DispId(1)]
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
      [return: MarshalAs(UnmanagedType.BStr)]
      get;
      [DispId(1)]
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
      [param: In]
      [param: MarshalAs(UnmanagedType.BStr)]
      set;
    }

    [DispId(2)]
    public virtual extern int CountPinGrp
    {
      [DispId(2)]
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
      get;
    }

    /// <summary>
    /// Returns IUnknown rather than IEnumerator, so a foreach loop needs a cast first.
    /// </summary>
    [DispId(3)]
    [return: MarshalAs(UnmanagedType.IUnknown)]
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    public virtual extern object _NewEnumPinGrp();

    [DispId(4)]
    [return: MarshalAs(UnmanagedType.IUnknown)]
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    public virtual extern object EnumNamesPinGrp([MarshalAs(UnmanagedType.I2), In] short nItemType);

    [DispId(5)]
    [return: MarshalAs(UnmanagedType.IDispatch)]
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    public virtual extern object ItemPinGrp([MarshalAs(UnmanagedType.BStr), In] string bstrName);

    [DispId(6)]
    public virtual extern int ItemTypePinGrp
    {
      [DispId(6)]
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
      get;
    }

    [DispId(7)]
    public virtual extern object Host
    {
      [DispId(7)]
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
      [return: MarshalAs(UnmanagedType.IDispatch)]
      get;
    }
  }
}
