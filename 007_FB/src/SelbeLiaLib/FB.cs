/*
 * Declares COM interfaces and enums that let managed code call a native object model of tree
 * items, folders, timer users and visual controls through runtime callable wrappers. Each type
 * carries TypeIdentifier, so the runtime treats it as the same type as any other declaration with
 * the same GUID, or the same scope and name, across assemblies. No member has a managed body;
 * calls go straight to the COM object. Because no member sets PreserveSig, a failing HRESULT is
 * thrown as an exception, and a declared return value comes from the native out-retval argument.
 */
using System;

namespace SelbeLiaLib
{
    /// <summary>
    /// IUnknown-only interface, so it has no IDispatch part and can only be called through its
    /// vtable. The order in which members are declared fixes their slots, so reordering, adding or
    /// removing a member changes which native method a call reaches.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.Guid("39068BA5-C187-457C-8A39-7A1BD5603288")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISpecifyPropertyPagesForItems
    {
        /// <summary>
        /// The Guid is passed by value as a 16-byte struct, and pItem as an ITreeObject interface
        /// pointer rather than IUnknown. The bool result uses default COM marshaling
        /// (VARIANT_BOOL), not a 4-byte integer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool CanShowPropPage([System.Runtime.InteropServices.InAttribute()] System.Guid guid, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] SelbeLiaLib.ITreeObject pItem);
    }

    /// <summary>
    /// IUnknown-only: each property accessor takes its own vtable slot in declared order, getter
    /// before setter. The DispId values are not used for these calls because the interface has no
    /// IDispatch part.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.Guid("F196F5E6-7B44-4BF8-9A23-B5417478DC00")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    public interface ITimerUser
    {
        /// <summary>
        /// Both accessors pass the value as a bare IUnknown, so any COM object can be stored. The
        /// getter's result has to be cast to a concrete interface before it can be used.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610678272)]
        object Timer
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IUnknown)]
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.InAttribute()]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IUnknown)]
            set;
        }

        [System.Runtime.InteropServices.DispIdAttribute(1610678274)]
        object Cycle
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IUnknown)]
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.InAttribute()]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IUnknown)]
            set;
        }

        /// <summary>
        /// A plain 32-bit integer, copied by value in both directions with no conversion.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610678276)]
        int IndexInCycle
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }

        /// <summary>
        /// Read-only: there is no setter slot. The returned BSTR is copied into a managed string,
        /// and the marshaler frees the native copy.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610678278)]
        string FullName
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
    }

    /// <summary>
    /// No InterfaceType is given, so this is a dual interface, reachable both through vtable slots
    /// and through IDispatch by DispId. Through inheritance, a reference of this type also exposes
    /// the ITreeObject members.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.Guid("DC72FE33-D585-11D2-95C4-000000000000")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface ITreeItem : SelbeLiaLib.ITreeObject
    {
        [System.Runtime.InteropServices.DispIdAttribute(1010)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ApplyChange([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrCapture);

        /// <summary>
        /// A parameterized property getter declared as a method, so C# calls it as
        /// get_Parent(ptType). The result comes back as an interface pointer wrapped as TreeItem.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1011)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        SelbeLiaLib.TreeItem get_Parent([System.Runtime.InteropServices.InAttribute()] SelbeLiaLib.EParentType ptType);

        /// <summary>
        /// Returned as IUnknown only, so callers must cast it to a specific interface before use.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1013)]
        object Project
        {
            [System.Runtime.InteropServices.DispIdAttribute(1013)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IUnknown)]
            get;
        }

        /// <summary>
        /// bCreateScript is an int, not a bool, so it travels as a 4-byte integer. Callers pass 0
        /// or a nonzero value, and the native side receives it unchanged.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1015)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Rename([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrNewName, [System.Runtime.InteropServices.InAttribute()] int bCreateScript);

        /// <summary>
        /// The property and both accessors share DispId 1, so late-bound get and put calls reach
        /// the same property.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        string ShortName
        {
            [System.Runtime.InteropServices.DispIdAttribute(1)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(1)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.InAttribute()]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// Returned as IDispatch, so the result can be used late-bound, for example through
        /// dynamic, without knowing its interface.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        object Object
        {
            [System.Runtime.InteropServices.DispIdAttribute(8)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            get;
        }

        /// <summary>
        /// The path goes in as a BSTR, and the child comes back as an IDispatch wrapper.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(48)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        object GetChild([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrPath);

        /// <summary>
        /// Unlike Rename's int flag, bNotOrigin is a bool and uses default COM marshaling as
        /// VARIANT_BOOL. The resulting name is returned as a BSTR.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(50)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetUniqueChildName([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrChildName, [System.Runtime.InteropServices.InAttribute()] bool bNotOrigin);

        /// <summary>
        /// The object to insert and the preceding sibling both travel as IUnknown, the CLSID and
        /// name as BSTRs. The new item is returned as a TreeItem interface pointer.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(58)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        SelbeLiaLib.TreeItem InsertExistingObject([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pUnkObject, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrCLSID, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrName, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pUnkPrevChild);
    }

    /// <summary>
    /// Dual interface and base of ITreeItem. Anything typed as ITreeItem can also be treated as
    /// ITreeObject, which is what ISpecifyPropertyPagesForItems.CanShowPropPage accepts.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.Guid("2C8A958B-A309-46EC-A344-6E65E1DB7F60")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface ITreeObject
    {
        [System.Runtime.InteropServices.DispIdAttribute(1003)]
        string DisplayName
        {
            [System.Runtime.InteropServices.DispIdAttribute(1003)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// Another parameterized getter declared as a method. The unsigned mask is passed by value
        /// as 32 bits, and the name comes back as a BSTR.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1004)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string get_RelativeName([System.Runtime.InteropServices.InAttribute()] uint dwParentTypeMask);

        /// <summary>
        /// A 16-bit value, so callers that compare it with int constants widen it first.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1006)]
        short ItemType
        {
            [System.Runtime.InteropServices.DispIdAttribute(1006)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Parameterized getter returning a 32-bit ID for the requested EIDType.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1021)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int get_IDByType([System.Runtime.InteropServices.InAttribute()] SelbeLiaLib.EIDType idType);
    }

    /// <summary>
    /// Dual interface: members can be reached through the vtable or late-bound by DispId.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.Guid("C974EA65-E284-11D2-95EC-000000000000")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface IVavFolder
    {
        /// <summary>
        /// Get and put both use IDispatch, so the value must be an object that exposes IDispatch.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        object TreeItem
        {
            [System.Runtime.InteropServices.DispIdAttribute(1)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(1)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.InAttribute()]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            set;
        }

        [System.Runtime.InteropServices.DispIdAttribute(3)]
        int ItemID
        {
            [System.Runtime.InteropServices.DispIdAttribute(3)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Marshaled as Struct, which means a VARIANT. The managed type of the result depends on
        /// what the native side puts in it, for example a SAFEARRAY arrives as a managed array.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        object AvailableChildTypes
        {
            [System.Runtime.InteropServices.DispIdAttribute(4)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
            get;
        }

        /// <summary>
        /// Also returns a VARIANT. The child type is passed as a BSTR to choose which list is
        /// returned.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object get_AvailableChilds([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrChildType);

        /// <summary>
        /// The new child is returned as IUnknown and must be cast before use.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IUnknown)]
        object CreateChild([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrType, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrName);
    }

    /// <summary>
    /// IUnknown-only, so the declaration order of all its members fixes the vtable layout.
    /// Accessors such as put_Attribute are declared as plain methods.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.Guid("3E0DE214-10ED-4349-8319-218E5DFA06A8")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVisualControl
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void put_Attribute([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pUnkAttr);

        /// <summary>
        /// LPWStr passes a pointer to a null-terminated UTF-16 buffer owned by the marshaler for
        /// the duration of the call. It is not a BSTR.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void put_FunkBlockRID([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string wszRID);

        /// <summary>
        /// Both sizes come back through out parameters as 16-bit values. The method itself has no
        /// managed return value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void get_DefaultSize(out short psWidth, out short psHeight);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void put_ProxyManager([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pUnkProxy);

        /// <summary>
        /// The name is returned through an out BSTR, and the marshaler frees it after copying it
        /// into a managed string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void get_FBName([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] out string pbstrFBName);

        /// <summary>
        /// Both arguments are 32-bit integers passed by value. The result is an IUnknown wrapper.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IUnknown)]
        object PerformDrop([System.Runtime.InteropServices.InAttribute()] int bRButton, [System.Runtime.InteropServices.InAttribute()] int wndHost);

        /// <summary>
        /// The connection string goes in as LPWStr and the flags as an unsigned 32-bit value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetFBConnection([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string szConnectionString, [System.Runtime.InteropServices.InAttribute()] uint dwFlags);

        /// <summary>
        /// Both the bReset argument and the result use VARIANT_BOOL marshaling.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool IsPinDataChanged([System.Runtime.InteropServices.InAttribute()] bool bReset);

        /// <summary>
        /// Reading returns a BSTR, while put_FunkBlockRID takes an LPWStr, so the two directions
        /// use different string types.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string get_FunkBlockRID();
    }

    /// <summary>
    /// Each member's number must match the native constant, because the value crosses the boundary
    /// as a raw integer. TypeIdentifier's scope and name make this enum equivalent to any other
    /// declaration that has the same pair.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute("e4993182-d1a2-11d2-95b8-000000000000", "SelbeLiaLib.PinTypes")]
    public enum PinTypes
    {
        PT_PIN = 0,
        PT_POUT = 1,
        PT_PINGROUP = 2,
        PT_POUTGROUP = 3,
        PT_GROUP = 4,
        PT_EVENT = 5,
        PT_PARSER = 6,
        PT_NOTHING = 7,
    }

    /// <summary>
    /// Explicit numbers 0 through 6 must stay as they are, since native code compares the raw
    /// values.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute("e4993182-d1a2-11d2-95b8-000000000000", "SelbeLiaLib.RedrawKindEnum")]
    public enum RedrawKindEnum
    {
        RKE_QuickRedraw = 0,
        RKE_OnChangeRedraw = 1,
        RKE_CycleRedraw = 2,
        RKE_PeriodRedraw = 3,
        RKE_BlinkRedraw = 4,
        RKE_NoneRedraw = 5,
        RKE_CustomBlinkRedraw = 6,
    }

    /// <summary>
    /// Only two values, 0 and 1, both passed as raw integers.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute("e4993182-d1a2-11d2-95b8-000000000000", "SelbeLiaLib.RequestType")]
    public enum RequestType
    {
        RT_PUSH = 0,
        RT_REQUEST = 1,
    }
}
