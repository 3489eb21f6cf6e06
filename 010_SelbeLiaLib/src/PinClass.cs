/*
 * Wraps a COM coclass, identified by the Guid below, as a .NET class in which every member is
 * extern. Creating a PinClass creates the COM object, and every call then runs inside that object
 * through COM interop, which converts strings to and from BSTR, VARIANTs to and from object, and
 * connection enumerators through a custom marshaler. No managed state is kept here, so each read
 * goes to the COM object. Public virtual members answer calls on a PinClass reference, while the
 * explicit ITreePin and ITreeObject members answer calls made through those interface references.
 * The members cover tree-object queries and edits, pin and parser connections, named and numbered
 * properties, and read-only runtime values.
 */
namespace SelbeLiaLib
{
  using System;
  using System.Runtime.CompilerServices;
  using System.Runtime.InteropServices;
  using System.Collections;
  using System.Runtime.InteropServices.CustomMarshalers;

  /// <summary>
  /// ComImport with this Guid makes new PinClass() create the COM object whose class ID is that
  /// Guid. ClassInterfaceType.None means no class interface is generated, so COM clients reach the
  /// object only through the interfaces listed. FCanCreate marks the class as creatable.
  /// </summary>
  [Guid("6BC30AA0-D003-11D3-BBB2-00C0DFF13AEA")]
  [ComImport]
  [ClassInterface(ClassInterfaceType.None)]
  [TypeLibType(TypeLibTypeFlags.FCanCreate)]
  [ComConversionLoss]
  public class PinClass : ITreePin, Pin, ITreeObject, IPin, IPinConnect, IConnect, IProperties, INumProperties
  {
    /// <summary>
    /// Extern with InternalCall and MethodCodeType.Runtime means there is no managed body: the
    /// runtime's COM interop invokes the matching member on the wrapped object. dwParentTypeMask
    /// crosses as an unsigned 32-bit U4, and the BSTR result becomes a managed string. Each of the
    /// twelve public members with DispIds 1004 to 1025 has an explicit ITreeObject twin further
    /// down, and a call through an ITreeObject reference runs that twin instead.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [DispId(1004)]
    [return: MarshalAs(UnmanagedType.BStr)]
    public virtual extern string get_RelativeName([MarshalAs(UnmanagedType.U4), In] uint dwParentTypeMask);

    /// <summary>
    /// Takes and returns nothing, so any effect it has stays inside the COM object and shows up
    /// only through later reads.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [DispId(1008)]
    public virtual extern void SetModifiedFlag();

    /// <summary>
    /// iDelta is a signed I4, so negative values such as -1 cross unchanged.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [DispId(1009)]
    public virtual extern void ChangeVersion([MarshalAs(UnmanagedType.I4), In] int iDelta);

    /// <summary>
    /// The capture string crosses as a BSTR, and a null string reaches the COM side as a null BSTR.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [DispId(1010)]
    public virtual extern void ApplyChange([MarshalAs(UnmanagedType.BStr), In] string bstrCapture);

    /// <summary>
    /// The EParentType argument is sent as U4. The result is an interface pointer wrapped as
    /// TreeItem, and a null pointer from the COM side comes back as null.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [DispId(1011)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern TreeItem get_Parent([MarshalAs(UnmanagedType.U4), In] EParentType ptType);

    /// <summary>
    /// bCreateScript is an int sent as I4, not a bool, and the new name crosses as a BSTR.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [DispId(1015)]
    public virtual extern void Rename([MarshalAs(UnmanagedType.BStr), In] string bstrNewName, [MarshalAs(UnmanagedType.I4), In] int bCreateScript);

    /// <summary>
    /// The window handle is taken as an int and sent as U4, which is a 32-bit value. The explicit
    /// twin tags the same parameter as stdole.OLE_HANDLE.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [DispId(1018)]
    public virtual extern void ShowPassportWnd([MarshalAs(UnmanagedType.U4), In] int hWndMnemo);

    /// <summary>
    /// Both enum arguments go over as unsigned 32-bit values, and the BSTR result is converted to a
    /// managed string.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [DispId(1020)]
    [return: MarshalAs(UnmanagedType.BStr)]
    public virtual extern string get_KKSOrName([MarshalAs(UnmanagedType.U4), In] EKKSUsing kksUsing, [MarshalAs(UnmanagedType.U4), In] EItemNameFormat format);

    /// <summary>
    /// The EIDType is sent as U4, and the int result comes back with no conversion.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [DispId(1021)]
    public virtual extern int get_IDByType([MarshalAs(UnmanagedType.U4), In] EIDType idType);

    /// <summary>
    /// nParentID has the same int type that ITreeObject.Id and get_IDByType return, so a value read
    /// from either can be passed here directly.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [DispId(1023)]
    public virtual extern bool HasParent([MarshalAs(UnmanagedType.I4), In] int nParentID);

    /// <summary>
    /// Has no parameters and no result, and is bound to DispId 1024. Reserved6 below has the same
    /// shape with DispId 1025.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [DispId(1024)]
    public virtual extern void Reserved5();

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [DispId(1025)]
    public virtual extern void Reserved6();

    /// <summary>
    /// The pin name is a BSTR, and bCreateScript and bPart are int flags sent as I4. From here on,
    /// the DispIds restart at low numbers, apart from the 1004 to 1025 range above.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [DispId(2)]
    public virtual extern void ConnectByName([MarshalAs(UnmanagedType.BStr), In] string bstrPin, [MarshalAs(UnmanagedType.I4), In] int bCreateScript, [MarshalAs(UnmanagedType.I4), In] int bPart);

    /// <summary>
    /// Takes the same three arguments, in the same order and with the same types, as ConnectByName.
    /// </summary>
    [DispId(3)]
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    public virtual extern void DisconnectByName([MarshalAs(UnmanagedType.BStr), In] string bstrPin, [MarshalAs(UnmanagedType.I4), In] int bCreateScript, [MarshalAs(UnmanagedType.I4), In] int bPart);

    /// <summary>
    /// The PinTypes argument crosses as U4, so PinTypes.PT_POUT arrives as 1. The result is an
    /// IDispatch object with no static type, so a caller needs a cast to a known interface, or late
    /// binding, to use it.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [DispId(12)]
    [return: MarshalAs(UnmanagedType.IDispatch)]
    public virtual extern object get_RTPin([MarshalAs(UnmanagedType.U4), In] PinTypes pt);

    /// <summary>
    /// Differs from ConnectByString(string, int, int) further down both in name and in taking no
    /// flags. A caller that needs bDual or bCreateUndo must use that method.
    /// </summary>
    [DispId(13)]
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    public virtual extern void IConnect_ConnectByString([MarshalAs(UnmanagedType.BStr), In] string bstrItem);

    /// <summary>
    /// The one-argument counterpart of DisconnectByString(string, int, int). Like
    /// IConnect_ConnectByString, it passes no flags.
    /// </summary>
    [DispId(14)]
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    public virtual extern void IConnect_DisconnectByString([MarshalAs(UnmanagedType.BStr), In] string bstrItem);

    /// <summary>
    /// nGroup and nIndex cross as I4 and bstrSource as a BSTR.
    /// </summary>
    [DispId(20)]
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    public virtual extern void ConnectParserSource([MarshalAs(UnmanagedType.I4), In] int nGroup, [MarshalAs(UnmanagedType.I4), In] int nIndex, [MarshalAs(UnmanagedType.BStr), In] string bstrSource);

    /// <summary>
    /// Has exactly the same parameter list as ConnectParserSource; on this side the two differ only
    /// in name and in DispId (21 against 20).
    /// </summary>
    [DispId(21)]
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    public virtual extern void AddParserConnection([MarshalAs(UnmanagedType.I4), In] int nGroup, [MarshalAs(UnmanagedType.I4), In] int nIndex, [MarshalAs(UnmanagedType.BStr), In] string bstrSource);

    /// <summary>
    /// EnumeratorToEnumVariantMarshaler turns the COM IEnumVARIANT returned by the call into a
    /// managed IEnumerator, so MoveNext and Current, or a foreach loop, work directly. Each Current
    /// is an object converted from a VARIANT. The mask is sent as an unsigned 32-bit U4.
    /// </summary>
    [DispId(28)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof (EnumeratorToEnumVariantMarshaler))]
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    public virtual extern IEnumerator EnumConnections([MarshalAs(UnmanagedType.U4), In] uint dwConnectionTypeMask);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [DispId(32)]
    public virtual extern void SetWritingArchiveAttribute();

    /// <summary>
    /// pUnkTask is marshaled as IUnknown, so any COM-visible object can be passed. bPermanent is a
    /// plain bool, unlike the int flags used elsewhere in this class.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [DispId(33)]
    public virtual extern void AddTask([MarshalAs(UnmanagedType.IUnknown), In] object pUnkTask, [In] bool bPermanent);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [DispId(35)]
    public virtual extern void OnPinSpaceChanged();

    /// <summary>
    /// EPinDataMode has no MarshalAs, so the enum crosses with default marshalling as its
    /// underlying integer value.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [DispId(37)]
    public virtual extern void SetPinDataMode(EPinDataMode dataMode);

    /// <summary>
    /// The ITreeObject members that ITreePin repeats and no public member above covers, reached
    /// through an ITreePin reference.
    /// </summary>
    extern string ITreePin.FullName
    {
      // There is no setter, so a full name can't be assigned through ITreePin. The BSTR is
      // converted to a managed string.
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
      [return: MarshalAs(UnmanagedType.BStr)]
      get;
    }

    extern string ITreePin.DisplayName
    {
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
      [return: MarshalAs(UnmanagedType.BStr)]
      get;
    }

    extern string ITreePin.FolderPath
    {
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
      [return: MarshalAs(UnmanagedType.BStr)]
      get;
    }

    /// <summary>
    /// A 16-bit short, unlike the int-typed Id, so only values from -32768 to 32767 can come back.
    /// </summary>
    extern short ITreePin.ItemType
    {
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
      get;
    }

    extern EObjectType ITreePin.ObjectType
    {
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
      get;
    }

    /// <summary>
    /// Returned as an interface pointer wrapped as ClassInfoObject, and a null pointer from the COM
    /// side becomes null.
    /// </summary>
    extern ClassInfoObject ITreePin.ClassInfoObject
    {
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
      [return: MarshalAs(UnmanagedType.Interface)]
      get;
    }

    /// <summary>
    /// Typed only as object and marshaled from IUnknown, so the caller must cast it to an interface
    /// the object supports. A cast the object does not support fails with InvalidCastException.
    /// </summary>
    extern object ITreePin.Project
    {
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
      [return: MarshalAs(UnmanagedType.IUnknown)]
      get;
    }

    extern IStream ITreePin.MasterLogicStream
    {
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
      [return: MarshalAs(UnmanagedType.Interface)]
      get;
    }

    extern IRTPermissions ITreePin.Permissions
    {
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
      [return: MarshalAs(UnmanagedType.Interface)]
      get;
    }

    extern int ITreePin.CompIndex
    {
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
      get;
    }

    /// <summary>
    /// This is the only member in the ITreePin group that has a setter. Both directions marshal as
    /// IUnknown, so any COM-visible object can be stored, and what comes back is a plain object to
    /// be cast. ITreeObject.ItemWrapper further down is a separate accessor pair for ITreeObject
    /// references.
    /// </summary>
    extern object ITreePin.ItemWrapper
    {
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
      [return: MarshalAs(UnmanagedType.IUnknown)]
      get;
      // [param: In] marks the value as passed only into the COM object; nothing is copied back.
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
      [param: In]
      [param: MarshalAs(UnmanagedType.IUnknown)]
      set;
    }

    /// <summary>
    /// This is a separate accessor from the public Id near the end of the class. A call through an
    /// ITreeObject reference runs this one, and a call on a PinClass reference runs the public one.
    /// </summary>
    extern int ITreeObject.Id
    {
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
      get;
    }

    /// <summary>
    /// Kept apart from the public Name property in the same way: the reference type at the call
    /// site chooses which accessor runs.
    /// </summary>
    extern string ITreeObject.Name
    {
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
      [return: MarshalAs(UnmanagedType.BStr)]
      get;
    }

    extern string ITreeObject.FullName
    {
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
      [return: MarshalAs(UnmanagedType.BStr)]
      get;
    }

    extern string ITreeObject.DisplayName
    {
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
      [return: MarshalAs(UnmanagedType.BStr)]
      get;
    }

    /// <summary>
    /// dwParentTypeMask has no MarshalAs, but a uint defaults to a 4-byte unsigned value, which has
    /// the same width as the public twin's U4.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [return: MarshalAs(UnmanagedType.BStr)]
    extern string ITreeObject.get_RelativeName([In] uint dwParentTypeMask);

    extern string ITreeObject.FolderPath
    {
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
      [return: MarshalAs(UnmanagedType.BStr)]
      get;
    }

    extern short ITreeObject.ItemType
    {
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
      get;
    }

    extern EObjectType ITreeObject.ObjectType
    {
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
      get;
    }

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    extern void ITreeObject.SetModifiedFlag();

    /// <summary>
    /// An int without MarshalAs defaults to I4, which matches the public ChangeVersion.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    extern void ITreeObject.ChangeVersion([In] int iDelta);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    extern void ITreeObject.ApplyChange([MarshalAs(UnmanagedType.BStr), In] string bstrCapture);

    /// <summary>
    /// ComAliasName only records the COM type name of the parameter and does not change how the
    /// enum is marshaled.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [return: MarshalAs(UnmanagedType.Interface)]
    extern TreeItem ITreeObject.get_Parent([ComAliasName("SelbeLiaLib.EParentType"), In] EParentType ptType);

    extern ClassInfoObject ITreeObject.ClassInfoObject
    {
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
      [return: MarshalAs(UnmanagedType.Interface)]
      get;
    }

    extern object ITreeObject.Project
    {
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
      [return: MarshalAs(UnmanagedType.IUnknown)]
      get;
    }

    extern IStream ITreeObject.MasterLogicStream
    {
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
      [return: MarshalAs(UnmanagedType.Interface)]
      get;
    }

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    extern void ITreeObject.Rename([MarshalAs(UnmanagedType.BStr), In] string bstrNewName, [In] int bCreateScript);

    extern IRTPermissions ITreeObject.Permissions
    {
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
      [return: MarshalAs(UnmanagedType.Interface)]
      get;
    }

    extern int ITreeObject.CompIndex
    {
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
      get;
    }

    /// <summary>
    /// stdole.OLE_HANDLE names the COM type of this 32-bit handle argument. The value itself
    /// crosses as the int given.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    extern void ITreeObject.ShowPassportWnd([ComAliasName("stdole.OLE_HANDLE"), In] int hWndMnemo);

    /// <summary>
    /// This is the ITreeObject counterpart of ITreePin.ItemWrapper above, with the same IUnknown
    /// marshalling in both directions.
    /// </summary>
    extern object ITreeObject.ItemWrapper
    {
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
      [return: MarshalAs(UnmanagedType.IUnknown)]
      get;
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
      [param: In]
      [param: MarshalAs(UnmanagedType.IUnknown)]
      set;
    }

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [return: MarshalAs(UnmanagedType.BStr)]
    extern string ITreeObject.get_KKSOrName([In] EKKSUsing kksUsing, [In] EItemNameFormat format);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    extern int ITreeObject.get_IDByType([In] EIDType idType);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    extern bool ITreeObject.HasParent([In] int nParentID);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    extern void ITreeObject.Reserved5();

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    extern void ITreeObject.Reserved6();

    /// <summary>
    /// Reports through two out ints instead of a return value, so one call yields both pbCan and
    /// pbSafe. pDispOut is marshaled as IDispatch.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    public virtual extern void CanConnectPout([MarshalAs(UnmanagedType.IDispatch), In] object pDispOut, [Out] out int pbCan, [Out] out int pbSafe);

    /// <summary>
    /// This overload takes one IDispatch argument. Connect(object, int, int) below takes an
    /// IUnknown and two int flags, and C# picks between them by argument count, so Connect(p) runs
    /// this one.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    public virtual extern void Connect([MarshalAs(UnmanagedType.IDispatch), In] object pDispOut);

    /// <summary>
    /// This is the parameterless overload. Disconnect(short, int, int) below takes a 16-bit index
    /// and two int flags.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    public virtual extern void Disconnect();

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    public virtual extern void ConnectPoutByString([MarshalAs(UnmanagedType.BStr), In] string bstrPout);

    /// <summary>
    /// A short, the same 16-bit type that GetConnection and Disconnect take for nIndex.
    /// </summary>
    public virtual extern short Count { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }

    /// <summary>
    /// nIndex is sent as I2, a signed 16-bit value, and the result is an untyped IDispatch object.
    /// </summary>
    [return: MarshalAs(UnmanagedType.IDispatch)]
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    public virtual extern object GetConnection([MarshalAs(UnmanagedType.I2), In] short nIndex);

    /// <summary>
    /// pDispIn is marshaled as IUnknown, not IDispatch, so any COM-visible object passes
    /// marshalling. bDual and bCreateUndo are int flags sent as I4.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    public virtual extern void Connect([MarshalAs(UnmanagedType.IUnknown), In] object pDispIn, [MarshalAs(UnmanagedType.I4), In] int bDual, [MarshalAs(UnmanagedType.I4), In] int bCreateUndo);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    public virtual extern void Disconnect([MarshalAs(UnmanagedType.I2), In] short nIndex, [MarshalAs(UnmanagedType.I4), In] int bDual, [MarshalAs(UnmanagedType.I4), In] int bCreateUndo);

    /// <summary>
    /// Takes the same two int flags as Connect(object, int, int), with a BSTR in place of the
    /// object.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    public virtual extern void ConnectByString([MarshalAs(UnmanagedType.BStr), In] string bstrItem, [MarshalAs(UnmanagedType.I4), In] int bDual, [MarshalAs(UnmanagedType.I4), In] int bCreateUndo);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    public virtual extern void DisconnectByString([MarshalAs(UnmanagedType.BStr), In] string bstrItem, [MarshalAs(UnmanagedType.I4), In] int bDual, [MarshalAs(UnmanagedType.I4), In] int bCreateUndo);

    /// <summary>
    /// This is the named form: category and property name go over as BSTRs, and the value comes
    /// back through an out VARIANT converted to object, which is null for an empty VARIANT.
    /// GetProperty(int, int, out object) below is the numbered overload, and C# picks between them
    /// by argument types.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    public virtual extern void GetProperty([MarshalAs(UnmanagedType.BStr), In] string bstrCategory, [MarshalAs(UnmanagedType.BStr), In] string bstrPropertyName, [MarshalAs(UnmanagedType.Struct), Out] out object pVar);

    /// <summary>
    /// var is marshaled as a VARIANT, so a boxed int arrives as VT_I4 and a string as VT_BSTR.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    public virtual extern void PutProperty([MarshalAs(UnmanagedType.BStr), In] string bstrCategory, [MarshalAs(UnmanagedType.BStr), In] string bstrPropertyName, [MarshalAs(UnmanagedType.Struct), In] object var);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    public virtual extern void DeleteProperty([MarshalAs(UnmanagedType.BStr), In] string bstrCategory, [MarshalAs(UnmanagedType.BStr), In] string bstrPropertyName);

    /// <summary>
    /// Returns an untyped IUnknown object, unlike EnumConnections, which gets a managed IEnumerator
    /// through its custom marshaler. Here the caller must cast the result to an interface it
    /// expects.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [return: MarshalAs(UnmanagedType.IUnknown)]
    public virtual extern object EnumProperties([MarshalAs(UnmanagedType.BStr), In] string bstrCategory, [MarshalAs(UnmanagedType.I4), In] int bIncludeInherated);

    /// <summary>
    /// bOnlyInherated is an int flag, and the value arrives in pVar as a VARIANT converted to
    /// object.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    public virtual extern void GetInheratedProperty([MarshalAs(UnmanagedType.BStr), In] string bstrCategory, [MarshalAs(UnmanagedType.BStr), In] string bstrPropertyName, [MarshalAs(UnmanagedType.Struct), Out] out object pVar, [MarshalAs(UnmanagedType.I4), In] int bOnlyInherated);

    /// <summary>
    /// This is the numbered overload: category and property are I4 ints instead of BSTR names.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    public virtual extern void PutProperty([MarshalAs(UnmanagedType.I4), In] int nCategory, [MarshalAs(UnmanagedType.I4), In] int nProp, [MarshalAs(UnmanagedType.Struct), In] object varValue);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    public virtual extern void GetProperty([MarshalAs(UnmanagedType.I4), In] int nCategory, [MarshalAs(UnmanagedType.I4), In] int nProp, [MarshalAs(UnmanagedType.Struct), Out] out object pvarValue);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    public virtual extern void GetInheratedProperty([MarshalAs(UnmanagedType.I4), In] int nCategory, [MarshalAs(UnmanagedType.I4), In] int nProp, [MarshalAs(UnmanagedType.Struct), Out] out object pvarValue, [MarshalAs(UnmanagedType.I4), In] int bOnlyInherated);

    /// <summary>
    /// The count is written to an out int rather than returned.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    public virtual extern void GetCategoryCount([MarshalAs(UnmanagedType.I4), In] int nCategory, [MarshalAs(UnmanagedType.I4), Out] out int pnCount);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    public virtual extern void Clear([MarshalAs(UnmanagedType.I4), In] int nListCategory);

    /// <summary>
    /// Arguments go in fixed order: list category, property ID, name as a BSTR, the bTopProp int
    /// flag, and the value as a VARIANT.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    public virtual extern void AddProperty([MarshalAs(UnmanagedType.I4), In] int nListCategory, [MarshalAs(UnmanagedType.I4), In] int lPropID, [MarshalAs(UnmanagedType.BStr), In] string bstrName, [MarshalAs(UnmanagedType.I4), In] int bTopProp, [MarshalAs(UnmanagedType.Struct), In] object varValue);

    /// <summary>
    /// ppEntries is a raw IntPtr, so the runtime does no ListCatEntry conversion, and the pointer
    /// value crosses as is.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    public virtual extern void GetPropertyList([MarshalAs(UnmanagedType.I4), In] int nListCategory, [MarshalAs(UnmanagedType.I4), In] int bOnlyInherated, [MarshalAs(UnmanagedType.I4), Out] out int pnCount, [ComAliasName("SelbeLiaLib.ListCatEntry"), Out] IntPtr ppEntries);

    /// <summary>
    /// dwOptions is a uint sent as a signed I4. The bit pattern is unchanged, so 0xFFFFFFFF reaches
    /// the COM side as -1. The name, the value and the top flag come back through three out
    /// parameters.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    public virtual extern void GetListProperty([MarshalAs(UnmanagedType.I4), In] int nListCategory, [MarshalAs(UnmanagedType.I4), In] uint dwOptions, [MarshalAs(UnmanagedType.I4), In] int lPropID, [MarshalAs(UnmanagedType.BStr), Out] out string pbstrName, [MarshalAs(UnmanagedType.Struct), Out] out object pvarValue, [MarshalAs(UnmanagedType.I4), Out] out int pbTop);

    /// <summary>
    /// pvarValue is a ref marked In and Out, so the VARIANT goes into the COM object and whatever
    /// it holds on return is copied back into the caller's variable.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    public virtual extern void PutRuntimeProperty([MarshalAs(UnmanagedType.U4), In] ERuntimeProperty propID, [MarshalAs(UnmanagedType.Struct), In, Out] ref object pvarValue);

    /// <summary>
    /// Uses the same ERuntimeProperty key as PutRuntimeProperty, sent as U4, but returns the value
    /// directly instead of through a ref argument.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [return: MarshalAs(UnmanagedType.Struct)]
    public virtual extern object GetRuntimeProperty([MarshalAs(UnmanagedType.U4), In] ERuntimeProperty propID);

    /// <summary>
    /// Works like GetInheratedProperty(int, int, out object, int), plus an out INumProperties
    /// ppHost that returns an interface pointer, or null when the COM side gives none.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    public virtual extern void GetInheratedPropertyEx([MarshalAs(UnmanagedType.I4), In] int nCategory, [MarshalAs(UnmanagedType.I4), In] int nProp, [MarshalAs(UnmanagedType.Struct), Out] out object pvarValue, [MarshalAs(UnmanagedType.I4), In] int bOnlyInherated, [MarshalAs(UnmanagedType.Interface), Out] out INumProperties ppHost);

    /// <summary>
    /// The accessors from here on carry InternalCall without MethodCodeType.Runtime or DispIds, and
    /// like the rest they run in the wrapped COM object. RTBlock is an untyped IDispatch object.
    /// </summary>
    public virtual extern object RTBlock
    {
      [MethodImpl(MethodImplOptions.InternalCall)]
      [return: MarshalAs(UnmanagedType.IDispatch)]
      get;
    }

    public virtual extern int RTBlockIndex
    {
      [MethodImpl(MethodImplOptions.InternalCall)]
      get;
    }

    public virtual extern string LongName
    {
      [MethodImpl(MethodImplOptions.InternalCall)]
      [return: MarshalAs(UnmanagedType.BStr)]
      get;
    }

    public virtual extern int ValueType
    {
      [MethodImpl(MethodImplOptions.InternalCall)]
      get;
    }

    /// <summary>
    /// A 16-bit short, unlike the int-typed ValueType above.
    /// </summary>
    public virtual extern short hostType
    {
      [MethodImpl(MethodImplOptions.InternalCall)]
      get;
    }

    /// <summary>
    /// PinTypes has no MarshalAs, so the value is read as the enum's underlying integer. A raw 2
    /// reads as PT_PINGROUP, and a number outside the declared members still comes back as an
    /// unnamed PinTypes value.
    /// </summary>
    public virtual extern PinTypes Type
    {
      [MethodImpl(MethodImplOptions.InternalCall)]
      get;
    }

    public virtual extern object Host
    {
      [MethodImpl(MethodImplOptions.InternalCall)]
      [return: MarshalAs(UnmanagedType.IDispatch)]
      get;
    }

    public virtual extern object Same
    {
      [MethodImpl(MethodImplOptions.InternalCall)]
      [return: MarshalAs(UnmanagedType.IDispatch)]
      get;
    }

    public virtual extern string Name
    {
      [MethodImpl(MethodImplOptions.InternalCall)]
      [return: MarshalAs(UnmanagedType.BStr)]
      get;
    }

    /// <summary>
    /// A VARIANT converted to object, so its runtime type follows what the COM side stores: VT_R8
    /// gives a boxed double and VT_EMPTY gives null.
    /// </summary>
    public virtual extern object Value
    {
      [MethodImpl(MethodImplOptions.InternalCall)]
      [return: MarshalAs(UnmanagedType.Struct)]
      get;
    }

    /// <summary>
    /// The COM side hands over an OLE Automation DATE, which the runtime converts into a DateTime.
    /// </summary>
    public virtual extern DateTime TimeStamp
    {
      [MethodImpl(MethodImplOptions.InternalCall)]
      get;
    }

    public virtual extern uint Validity
    {
      [MethodImpl(MethodImplOptions.InternalCall)]
      get;
    }

    public virtual extern string InvalidityReason
    {
      [MethodImpl(MethodImplOptions.InternalCall)]
      [return: MarshalAs(UnmanagedType.BStr)]
      get;
    }

    public virtual extern int Id
    {
      [MethodImpl(MethodImplOptions.InternalCall)]
      get;
    }

    /// <summary>
    /// The BSTR is converted to a managed string on each read, with nothing cached on this side.
    /// </summary>
    public virtual extern string OrderedKey
    {
      [MethodImpl(MethodImplOptions.InternalCall)]
      [return: MarshalAs(UnmanagedType.BStr)]
      get;
    }

    /// <summary>
    /// This is the only read-write property in this block. The setter passes a uint into the COM
    /// object, and a later read returns what that object holds, not a managed copy.
    /// </summary>
    public virtual extern uint StateFlags
    {
      [MethodImpl(MethodImplOptions.InternalCall)]
      get;
      [MethodImpl(MethodImplOptions.InternalCall)]
      [param: In]
      set;
    }

    /// <summary>
    /// An int rather than a bool, read directly from the COM side.
    /// </summary>
    public virtual extern int IsConnected
    {
      [MethodImpl(MethodImplOptions.InternalCall)]
      get;
    }

    /// <summary>
    /// Another untyped IDispatch object, so a caller must cast it or use late binding.
    /// </summary>
    public virtual extern object Connection
    {
      [MethodImpl(MethodImplOptions.InternalCall)]
      [return: MarshalAs(UnmanagedType.IDispatch)]
      get;
    }
  }
}
