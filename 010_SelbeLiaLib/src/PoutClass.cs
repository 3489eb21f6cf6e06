#pragma warning disable CS1591

namespace SelbeLiaLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// ComImport on a class whose members have no bodies means `new PoutClass()` creates the native
    /// object identified by the Guid below, and a runtime callable wrapper owns its reference
    /// count. ClassInterfaceType.None exposes no generated class interface, so COM sees only the
    /// listed interfaces. ComConversionLoss marks that some type library information could not be
    /// expressed in the managed signatures. The TypeLibType value 2 is TypeLibTypeFlags.FCanCreate.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImport()]
    [global::System.Runtime.InteropServices.ClassInterface(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    [global::System.Runtime.InteropServices.ComConversionLoss()]
    [global::System.Runtime.InteropServices.Guid("01D59EE0-D004-11D3-BBB2-00C0DFF13AEA")]
    [global::System.Runtime.InteropServices.TypeLibType(((global::System.Int16)(2)))]
    public class PoutClass : ITreePin, Pout, ITreeObject, IPin, IPoutConnect, IConnect, IProperties, INumProperties
    {
        /// <summary>
        /// The DispId values repeat the ids the members carry in the type library. They are ids,
        /// not positions, so gaps such as 1010 to 1015 are expected. dwParentTypeMask is an
        /// unsigned mask, so several parent kinds can be combined with bitwise OR in one call. The
        /// BSTR result is converted to a managed string, and the native buffer is freed by the
        /// marshaler.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(((global::System.Int32)(1004)))]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        public virtual extern string get_RelativeName([global::System.Runtime.InteropServices.In()] global::System.UInt32 dwParentTypeMask);

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(((global::System.Int32)(1008)))]
        public virtual extern void SetModifiedFlag();

        /// <summary>
        /// iDelta is a signed 32-bit value, so the signature allows both negative and positive
        /// adjustments; how the version changes is decided by the native code.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(((global::System.Int32)(1009)))]
        public virtual extern void ChangeVersion([global::System.Runtime.InteropServices.In()] global::System.Int32 iDelta);

        /// <summary>
        /// A managed string is marshaled as a BSTR for the length of the call, and a null string
        /// arrives natively as a null BSTR pointer.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(((global::System.Int32)(1010)))]
        public virtual extern void ApplyChange([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrCapture);

        /// <summary>
        /// ptType is the same EParentType enum named by the ComAliasName. The returned interface
        /// pointer is wrapped in a runtime callable wrapper, and a null pointer comes back as null.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(((global::System.Int32)(1011)))]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern global::SelbeLiaLib.TreeItem get_Parent([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.ComAliasName("SelbeLiaLib.EParentType")] global::SelbeLiaLib.EParentType ptType);

        /// <summary>
        /// bCreateScript is an Int32, not a bool, so the caller passes the numeric flag value
        /// directly and no boolean conversion happens on the way.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(((global::System.Int32)(1015)))]
        public virtual extern void Rename([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrNewName, [global::System.Runtime.InteropServices.In()] global::System.Int32 bCreateScript);

        /// <summary>
        /// The window handle travels as a 32-bit OLE_HANDLE integer, so the caller must narrow any
        /// IntPtr handle to Int32 before the call.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(((global::System.Int32)(1018)))]
        public virtual extern void ShowPassportWnd([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.ComAliasName("stdole.OLE_HANDLE")] global::System.Int32 hWndMnemo);

        /// <summary>
        /// The two enum arguments together select which form of the name is built. Both are passed
        /// by value, and the result comes back as a marshaled BSTR.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(((global::System.Int32)(1020)))]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        public virtual extern string get_KKSOrName([global::System.Runtime.InteropServices.In()] global::SelbeLiaLib.EKKSUsing kksUsing, [global::System.Runtime.InteropServices.In()] global::SelbeLiaLib.EItemNameFormat format);

        /// <summary>
        /// The id kind chosen by idType decides which 32-bit id the native object returns.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(((global::System.Int32)(1021)))]
        public virtual extern global::System.Int32 get_IDByType([global::System.Runtime.InteropServices.In()] global::SelbeLiaLib.EIDType idType);

        /// <summary>
        /// The bool result uses the runtime's default COM boolean conversion. nParentID is compared
        /// natively against the object's ancestry.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(((global::System.Int32)(1023)))]
        public virtual extern global::System.Boolean HasParent([global::System.Runtime.InteropServices.In()] global::System.Int32 nParentID);

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(((global::System.Int32)(1024)))]
        public virtual extern void Reserved5();

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(((global::System.Int32)(1025)))]
        public virtual extern void Reserved6();

        /// <summary>
        /// ConnectByName and DisconnectByName share one signature: a pin name and two Int32 flags,
        /// bCreateScript and bPart. Calls are symmetric by shape only; what each flag changes is
        /// decided natively.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(((global::System.Int32)(2)))]
        public virtual extern void ConnectByName([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrPin, [global::System.Runtime.InteropServices.In()] global::System.Int32 bCreateScript, [global::System.Runtime.InteropServices.In()] global::System.Int32 bPart);

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(((global::System.Int32)(3)))]
        public virtual extern void DisconnectByName([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrPin, [global::System.Runtime.InteropServices.In()] global::System.Int32 bCreateScript, [global::System.Runtime.InteropServices.In()] global::System.Int32 bPart);

        /// <summary>
        /// get_RTPin returns an IDispatch pointer as a plain object. Callers must cast it to a
        /// known interface or use late binding, and should check for null first. The pt argument
        /// uses the same PinTypes enum that the Type property returns.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(((global::System.Int32)(12)))]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        public virtual extern object get_RTPin([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.ComAliasName("SelbeLiaLib.PinTypes")] global::SelbeLiaLib.PinTypes pt);

        /// <summary>
        /// This member carries DispId 13 under a prefixed name. C# matches interface members by
        /// name and signature, so a call through an IConnect reference to ConnectByString binds to
        /// a member with that exact name and signature, not to this one.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(((global::System.Int32)(13)))]
        public virtual extern void IConnect_ConnectByString([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrItem);

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(((global::System.Int32)(14)))]
        public virtual extern void IConnect_DisconnectByString([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrItem);

        /// <summary>
        /// ConnectParserSource and AddParserConnection take the same (group, index, source) triple
        /// but have different DispIds, 20 and 21, so they are distinct native operations. nGroup
        /// and nIndex are both signed 32-bit values.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(((global::System.Int32)(20)))]
        public virtual extern void ConnectParserSource([global::System.Runtime.InteropServices.In()] global::System.Int32 nGroup, [global::System.Runtime.InteropServices.In()] global::System.Int32 nIndex, [global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrSource);

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(((global::System.Int32)(21)))]
        public virtual extern void AddParserConnection([global::System.Runtime.InteropServices.In()] global::System.Int32 nGroup, [global::System.Runtime.InteropServices.In()] global::System.Int32 nIndex, [global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrSource);

        /// <summary>
        /// The custom marshaler turns the native IEnumVARIANT into a managed IEnumerator. Each
        /// MoveNext therefore fetches from the native enumerator, and Current holds the converted
        /// VARIANT. dwConnectionTypeMask is an unsigned mask, so connection kinds can be combined
        /// with OR.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(((global::System.Int32)(28)))]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, Cust" +
            "omMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern global::System.Collections.IEnumerator EnumConnections([global::System.Runtime.InteropServices.In()] global::System.UInt32 dwConnectionTypeMask);

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(((global::System.Int32)(32)))]
        public virtual extern void SetWritingArchiveAttribute();

        /// <summary>
        /// pUnkTask is marshaled as IUnknown, so any COM-visible object can be passed. A runtime
        /// callable wrapper hands over its underlying pointer, and a managed object is exposed
        /// through a COM callable wrapper. bPermanent is a bool, unlike the Int32 flags elsewhere,
        /// so the runtime converts it to the COM boolean form.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(((global::System.Int32)(33)))]
        public virtual extern void AddTask([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pUnkTask, [global::System.Runtime.InteropServices.In()] bool bPermanent);

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(((global::System.Int32)(35)))]
        public virtual extern void OnPinSpaceChanged();

        /// <summary>
        /// dataMode has no In attribute, but an enum passed by value only travels inbound anyway.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(((global::System.Int32)(37)))]
        public virtual extern void SetPinDataMode(global::SelbeLiaLib.EPinDataMode dataMode);

        /// <summary>
        /// The ITreeObject members that ITreePin repeats and no public member above covers, reached
        /// through an ITreePin reference.
        /// </summary>
        extern global::System.String global::SelbeLiaLib.ITreePin.FullName
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }

        extern global::System.String global::SelbeLiaLib.ITreePin.DisplayName
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }

        extern global::System.String global::SelbeLiaLib.ITreePin.FolderPath
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// ItemType is a 16-bit value, unlike ObjectType, which is a typed EObjectType enum. Both
        /// are read-only and are reached here only through an ITreePin reference.
        /// </summary>
        extern global::System.Int16 global::SelbeLiaLib.ITreePin.ItemType
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        extern global::SelbeLiaLib.EObjectType global::SelbeLiaLib.ITreePin.ObjectType
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        extern global::SelbeLiaLib.ClassInfoObject global::SelbeLiaLib.ITreePin.ClassInfoObject
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Project is returned as a raw IUnknown object. A caller must cast it to the interface it
        /// needs, and the cast performs a QueryInterface on the native object.
        /// </summary>
        extern global::System.Object global::SelbeLiaLib.ITreePin.Project
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)]
            get;
        }

        /// <summary>
        /// MasterLogicStream returns the library's own IStream interface type from SelbeLiaLib, so
        /// it cannot be used as a System.Runtime.InteropServices.ComTypes.IStream without another
        /// cast.
        /// </summary>
        extern global::SelbeLiaLib.IStream global::SelbeLiaLib.ITreePin.MasterLogicStream
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }

        extern global::SelbeLiaLib.IRTPermissions global::SelbeLiaLib.ITreePin.Permissions
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }

        extern global::System.Int32 global::SelbeLiaLib.ITreePin.CompIndex
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// ItemWrapper is the only readable and writable property in the ITreePin group. Both
        /// directions marshal the value as IUnknown, so whatever is stored must be COM-visible.
        /// </summary>
        extern global::System.Object global::SelbeLiaLib.ITreePin.ItemWrapper
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)]
            get;
            // The setter passes the object inbound only, and the native side keeps any reference
            // it needs.
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: global::System.Runtime.InteropServices.In()]
            [param: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)]
            set;
        }

        /// <summary>
        /// This explicit ITreeObject.Id runs only for calls made through an ITreeObject reference.
        /// A call on the class type binds to the public Id property further down, so two callers
        /// holding different reference types reach different members.
        /// </summary>
        extern global::System.Int32 global::SelbeLiaLib.ITreeObject.Id
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// As with Id, ITreeObject.Name is separate from the public Name property. Which one runs
        /// depends on the static type of the reference at the call site.
        /// </summary>
        extern global::System.String global::SelbeLiaLib.ITreeObject.Name
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// ITreeObject.FullName, DisplayName and FolderPath are distinct explicit implementations
        /// from the ITreePin ones of the same name. Each interface slot is bound on its own,
        /// although both forward to the same native object.
        /// </summary>
        extern global::System.String global::SelbeLiaLib.ITreeObject.FullName
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }

        extern global::System.String global::SelbeLiaLib.ITreeObject.DisplayName
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// The public get_RelativeName above already has this signature, yet this explicit form
        /// takes precedence for calls through ITreeObject. C# prefers an explicit interface
        /// implementation over a public member with the same signature.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        extern global::System.String global::SelbeLiaLib.ITreeObject.get_RelativeName([global::System.Runtime.InteropServices.In()] global::System.UInt32 dwParentTypeMask);

        extern global::System.String global::SelbeLiaLib.ITreeObject.FolderPath
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }

        extern global::System.Int16 global::SelbeLiaLib.ITreeObject.ItemType
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        extern global::SelbeLiaLib.EObjectType global::SelbeLiaLib.ITreeObject.ObjectType
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// The explicit SetModifiedFlag, ChangeVersion, ApplyChange, get_Parent and Rename below
        /// duplicate public members. They exist so the ITreeObject interface map binds to these
        /// declarations rather than to the public ones.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern void global::SelbeLiaLib.ITreeObject.SetModifiedFlag();

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern void global::SelbeLiaLib.ITreeObject.ChangeVersion([global::System.Runtime.InteropServices.In()] global::System.Int32 iDelta);

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern void global::SelbeLiaLib.ITreeObject.ApplyChange([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrCapture);

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        extern global::SelbeLiaLib.TreeItem global::SelbeLiaLib.ITreeObject.get_Parent([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.ComAliasName("SelbeLiaLib.EParentType")] global::SelbeLiaLib.EParentType ptType);

        extern global::SelbeLiaLib.ClassInfoObject global::SelbeLiaLib.ITreeObject.ClassInfoObject
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }

        extern global::System.Object global::SelbeLiaLib.ITreeObject.Project
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)]
            get;
        }

        extern global::SelbeLiaLib.IStream global::SelbeLiaLib.ITreeObject.MasterLogicStream
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern void global::SelbeLiaLib.ITreeObject.Rename([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrNewName, [global::System.Runtime.InteropServices.In()] global::System.Int32 bCreateScript);

        extern global::SelbeLiaLib.IRTPermissions global::SelbeLiaLib.ITreeObject.Permissions
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }

        extern global::System.Int32 global::SelbeLiaLib.ITreeObject.CompIndex
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// The explicit ShowPassportWnd keeps the same 32-bit OLE_HANDLE alias as the public form,
        /// so the same narrowing applies to callers that go through ITreeObject.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern void global::SelbeLiaLib.ITreeObject.ShowPassportWnd([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.ComAliasName("stdole.OLE_HANDLE")] global::System.Int32 hWndMnemo);

        /// <summary>
        /// This ITreeObject form of ItemWrapper mirrors the ITreePin one, with the same IUnknown
        /// marshaling in both directions.
        /// </summary>
        extern global::System.Object global::SelbeLiaLib.ITreeObject.ItemWrapper
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)]
            get;

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: global::System.Runtime.InteropServices.In()]
            [param: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)]
            set;
        }

        /// <summary>
        /// The explicit get_KKSOrName, get_IDByType and HasParent take the same arguments as their
        /// public counterparts and differ only in the interface reference they are reached through.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        extern global::System.String global::SelbeLiaLib.ITreeObject.get_KKSOrName([global::System.Runtime.InteropServices.In()] global::SelbeLiaLib.EKKSUsing kksUsing, [global::System.Runtime.InteropServices.In()] global::SelbeLiaLib.EItemNameFormat format);

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern global::System.Int32 global::SelbeLiaLib.ITreeObject.get_IDByType([global::System.Runtime.InteropServices.In()] global::SelbeLiaLib.EIDType idType);

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern global::System.Boolean global::SelbeLiaLib.ITreeObject.HasParent([global::System.Runtime.InteropServices.In()] global::System.Int32 nParentID);

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern void global::SelbeLiaLib.ITreeObject.Reserved5();

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern void global::SelbeLiaLib.ITreeObject.Reserved6();

        /// <summary>
        /// CanConnect only reports on pDispIn and takes no connection action here. Both results
        /// come back as Int32 out values written by the native call, and the flags are not
        /// converted to bool.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void CanConnect([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pDispIn, [global::System.Runtime.InteropServices.Out()] out global::System.Int32 pbCan, [global::System.Runtime.InteropServices.Out()] out global::System.Int32 pbSafe);

        /// <summary>
        /// This overload passes the peer as IDispatch and returns a 16-bit result. The
        /// three-argument Connect further down passes it as IUnknown and returns nothing, so the
        /// overloads differ in marshaling as well as in arity.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern global::System.Int16 Connect([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pDispIn);

        /// <summary>
        /// Disconnect by object passes the peer as IDispatch. The index-based overload below
        /// identifies the connection by its 16-bit position instead.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Disconnect([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pDispPin);

        /// <summary>
        /// The one-argument ConnectByString and DisconnectByString carry no In attribute, but
        /// strings passed by value only travel inbound, so they marshal the same way as the
        /// explicitly marked overloads.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ConnectByString([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrPin);

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void DisconnectByString([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrPin);

        /// <summary>
        /// Count and GetConnection use 16-bit indices. An index loop therefore runs from 0 to Count
        /// - 1 with short values, and no connection above 32767 can be addressed.
        /// </summary>
        public virtual extern global::System.Int16 Count { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; }

        /// <summary>
        /// The connection is returned as an IDispatch object, so callers must cast it or bind late.
        /// Index validation happens natively.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        public virtual extern object GetConnection([global::System.Runtime.InteropServices.In()] global::System.Int16 nIndex);

        /// <summary>
        /// The three-argument Connect, Disconnect, ConnectByString and DisconnectByString add bDual
        /// and bCreateUndo as Int32 flags. Each call passes both explicitly because the signatures
        /// have no defaults.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Connect([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pDispIn, [global::System.Runtime.InteropServices.In()] global::System.Int32 bDual, [global::System.Runtime.InteropServices.In()] global::System.Int32 bCreateUndo);

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Disconnect([global::System.Runtime.InteropServices.In()] global::System.Int16 nIndex, [global::System.Runtime.InteropServices.In()] global::System.Int32 bDual, [global::System.Runtime.InteropServices.In()] global::System.Int32 bCreateUndo);

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ConnectByString([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrItem, [global::System.Runtime.InteropServices.In()] global::System.Int32 bDual, [global::System.Runtime.InteropServices.In()] global::System.Int32 bCreateUndo);

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void DisconnectByString([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrItem, [global::System.Runtime.InteropServices.In()] global::System.Int32 bDual, [global::System.Runtime.InteropServices.In()] global::System.Int32 bCreateUndo);

        /// <summary>
        /// The string-keyed GetProperty returns the value as a VARIANT converted to object. A
        /// VT_EMPTY result arrives as null, so callers must handle null before casting.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void GetProperty([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrCategory, [global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrPropertyName, [global::System.Runtime.InteropServices.Out()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)] out object pVar);

        /// <summary>
        /// PutProperty marshals var as a VARIANT. The managed type of the argument therefore
        /// decides the VARIANT type the native side receives; for example, an int becomes VT_I4 and
        /// a string becomes VT_BSTR.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void PutProperty([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrCategory, [global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrPropertyName, [global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object var);

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void DeleteProperty([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrCategory, [global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrPropertyName);

        /// <summary>
        /// EnumProperties returns only an IUnknown object. The caller must cast it to the
        /// enumerator interface it expects, which performs a QueryInterface. bIncludeInherated is
        /// an Int32 flag.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)]
        public virtual extern object EnumProperties([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrCategory, [global::System.Runtime.InteropServices.In()] global::System.Int32 bIncludeInherated);

        /// <summary>
        /// GetInheratedProperty adds bOnlyInherated to the string-keyed lookup. The value still
        /// comes back as an out VARIANT with the same null rule as GetProperty.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void GetInheratedProperty([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrCategory, [global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrPropertyName, [global::System.Runtime.InteropServices.Out()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)] out object pVar, [global::System.Runtime.InteropServices.In()] global::System.Int32 bOnlyInherated);

        /// <summary>
        /// The numeric overloads of PutProperty, GetProperty and GetInheratedProperty address a
        /// property by a pair of 32-bit numbers, category and property, instead of a pair of
        /// strings. They are separate native methods, not wrappers around the string forms.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void PutProperty([global::System.Runtime.InteropServices.In()] global::System.Int32 nCategory, [global::System.Runtime.InteropServices.In()] global::System.Int32 nProp, [global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object varValue);

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void GetProperty([global::System.Runtime.InteropServices.In()] global::System.Int32 nCategory, [global::System.Runtime.InteropServices.In()] global::System.Int32 nProp, [global::System.Runtime.InteropServices.Out()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)] out object pvarValue);

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void GetInheratedProperty([global::System.Runtime.InteropServices.In()] global::System.Int32 nCategory, [global::System.Runtime.InteropServices.In()] global::System.Int32 nProp, [global::System.Runtime.InteropServices.Out()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)] out object pvarValue, [global::System.Runtime.InteropServices.In()] global::System.Int32 bOnlyInherated);

        /// <summary>
        /// pnCount is written by the native call, so the out value is only meaningful after the
        /// call returns without an exception.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void GetCategoryCount([global::System.Runtime.InteropServices.In()] global::System.Int32 nCategory, [global::System.Runtime.InteropServices.Out()] out global::System.Int32 pnCount);

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Clear([global::System.Runtime.InteropServices.In()] global::System.Int32 nListCategory);

        /// <summary>
        /// AddProperty takes a list category, a numeric id, a name, an Int32 bTopProp flag and a
        /// VARIANT value in one call. GetListProperty later returns the same three pieces, name,
        /// value and top flag, as out values.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void AddProperty([global::System.Runtime.InteropServices.In()] global::System.Int32 nListCategory, [global::System.Runtime.InteropServices.In()] global::System.Int32 lPropID, [global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrName, [global::System.Runtime.InteropServices.In()] global::System.Int32 bTopProp, [global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object varValue);

        /// <summary>
        /// The entry list arrives as a raw IntPtr typed only by the ListCatEntry alias. The runtime
        /// therefore does not marshal the entries, and reading them is left entirely to the caller.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void GetPropertyList([global::System.Runtime.InteropServices.In()] global::System.Int32 nListCategory, [global::System.Runtime.InteropServices.In()] global::System.Int32 bOnlyInherated, [global::System.Runtime.InteropServices.Out()] out global::System.Int32 pnCount, [global::System.Runtime.InteropServices.Out()] [global::System.Runtime.InteropServices.ComAliasName("SelbeLiaLib.ListCatEntry")] global::System.IntPtr ppEntries);

        /// <summary>
        /// GetListProperty looks up one entry by lPropID within nListCategory. dwOptions is an
        /// unsigned mask, and the name, value and top flag are returned together as out values.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void GetListProperty([global::System.Runtime.InteropServices.In()] global::System.Int32 nListCategory, [global::System.Runtime.InteropServices.In()] global::System.UInt32 dwOptions, [global::System.Runtime.InteropServices.In()] global::System.Int32 lPropID, [global::System.Runtime.InteropServices.Out()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] out string pbstrName, [global::System.Runtime.InteropServices.Out()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)] out object pvarValue, [global::System.Runtime.InteropServices.Out()] out global::System.Int32 pbTop);

        /// <summary>
        /// pvarValue is passed by reference as a VARIANT. The In attribute limits marshaling to the
        /// inbound direction, so changes the native side makes to it are not copied back.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void PutRuntimeProperty([global::System.Runtime.InteropServices.In()] global::SelbeLiaLib.ERuntimeProperty propID, [global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)] ref object pvarValue);

        /// <summary>
        /// GetRuntimeProperty returns the VARIANT as its result instead of through an out
        /// parameter, so a caller can read it in one expression. It is keyed by the same
        /// ERuntimeProperty enum as PutRuntimeProperty.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)]
        public virtual extern object GetRuntimeProperty([global::System.Runtime.InteropServices.In()] global::SelbeLiaLib.ERuntimeProperty propID);

        /// <summary>
        /// GetInheratedPropertyEx returns the value and also an INumProperties interface in ppHost.
        /// ppHost is null whenever the native side returns a null pointer, so check it before use.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void GetInheratedPropertyEx([global::System.Runtime.InteropServices.In()] global::System.Int32 nCategory, [global::System.Runtime.InteropServices.In()] global::System.Int32 nProp, [global::System.Runtime.InteropServices.Out()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)] out object pvarValue, [global::System.Runtime.InteropServices.In()] global::System.Int32 bOnlyInherated, [global::System.Runtime.InteropServices.Out()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] out global::SelbeLiaLib.INumProperties ppHost);

        /// <summary>
        /// From here on, members use the short attribute names brought in by the using directives.
        /// They are the same attributes as above. RTBlock returns an IDispatch object, and
        /// RTBlockIndex is a plain 32-bit value read separately.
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

        /// <summary>
        /// ValueType is a 32-bit number and hostType is a 16-bit one. Both are raw integers with no
        /// enum applied, so any mapping to meanings must come from the native side.
        /// </summary>
        public virtual extern int ValueType
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        public virtual extern short hostType
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Type returns the same PinTypes enum that get_RTPin takes as its argument.
        /// </summary>
        public virtual extern PinTypes Type
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Host and Same both return IDispatch pointers as plain objects, so callers must cast them
        /// or bind late and check for null.
        /// </summary>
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

        /// <summary>
        /// ConnectionCount and get_Connection form a second count-and-index pair next to Count and
        /// GetConnection. Both use 16-bit indices, but they are separate native calls.
        /// </summary>
        public virtual extern short ConnectionCount
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public virtual extern object get_Connection([In] short iConIdx);

        public virtual extern string Name
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// Value converts the native VARIANT to object. Its runtime type therefore follows the
        /// VARIANT type, for example int for VT_I4, double for VT_R8 and null for VT_EMPTY.
        /// </summary>
        public virtual extern object Value
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
        }

        /// <summary>
        /// TimeStamp is declared as DateTime, which COM interop marshals from an OLE DATE value by
        /// default. Its precision is that of the DATE format.
        /// </summary>
        public virtual extern DateTime TimeStamp
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Validity is an unsigned 32-bit value read on its own. InvalidityReason is a separate
        /// call, so the two reads are not taken together.
        /// </summary>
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

        public virtual extern string OrderedKey
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// StateFlags is the only readable and writable property among the pin state members. The
        /// setter passes a full 32-bit unsigned value, so changing one flag means reading the
        /// current value, combining it with the new bit and writing the result back.
        /// </summary>
        public virtual extern uint StateFlags
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
    }
}
