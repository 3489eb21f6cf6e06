/*
 * Declares the managed view of a COM dual interface, so .NET code can drive an object created
 * elsewhere, mostly through integer, string and colour properties and a few methods. No managed
 * code implements any member. Each call goes through the runtime callable wrapper to the COM
 * object, which holds every value a getter returns. The interface also acts as an integer
 * collection with an indexer, a count, insert and remove, and enumeration bridged from
 * IEnumVARIANT. A second indexed list is reached through the Source members, and LoadLayout and
 * SaveLayout move settings through a COM stream the caller supplies.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SelbeLiaLib
{
    /// <summary>
    /// The Guid is the interface ID the runtime asks the COM object for. Casting a COM object to
    /// IOPCJournal throws InvalidCastException if the object does not answer to it. No
    /// InterfaceType attribute is given, so ComImport treats the interface as dual, and early-bound
    /// calls use vtable slots in declaration order. Moving, adding or removing a member shifts
    /// every later slot, so calls would land on the wrong native method. The TypeLibType flags only
    /// describe the interface and do not change marshaling.
    /// </summary>
    [Guid("4FDF496D-659A-11D5-A4E5-00A0241F09B8")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [ComImport]
    public interface IOPCJournal : IEnumerable
    {
        /// <summary>
        /// DispId -512 is the standard OLE dispatch ID for a font property, so late-bound hosts
        /// that look for the stock font find it here. The value crosses as an IFontDisp interface
        /// pointer in both directions, and the getter returns a runtime callable wrapper around
        /// that font object.
        /// </summary>
        stdole.IFontDisp Font
        {
            // InternalCall with MethodCodeType.Runtime marks the accessor as having no IL body,
            // and the runtime supplies the call into the COM object. These attributes are needed
            // on every member of this interface.
            [DispId(-512)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [return: ComAliasName("stdole.IFontDisp")]
            get;
            [DispId(-512)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Interface)]
            [param: ComAliasName("stdole.IFontDisp")]
            set;
        }

        /// <summary>
        /// let_Font shares DispId -512 with Font but has a vtable slot of its own. A COM property
        /// can have both a put and a putref form, and a C# property has only one setter, so the
        /// second form is exposed as this plain method. How the two forms differ is decided by the
        /// object.
        /// </summary>
        [DispId(-512)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void let_Font([In, MarshalAs(UnmanagedType.Interface)] [ComAliasName("stdole.IFontDisp")] stdole.IFontDisp ppFont);

        /// <summary>
        /// DispId -501 is the standard dispatch ID for a back colour. OLE_COLOR is a 32-bit value,
        /// held here as uint, and the ComAliasName attribute only records that type name without
        /// affecting marshaling. An RGB colour is laid out as 0x00BBGGRR, so pure red is 0x000000FF
        /// and pure blue is 0x00FF0000. GridColor, SelectedColor and SelectedTextColor are typed
        /// the same way.
        /// </summary>
        [DispId(-501)]
        [ComAliasName("stdole.OLE_COLOR")]
        uint BackColor
        {
            [DispId(-501)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: ComAliasName("stdole.OLE_COLOR")]
            get;
            [DispId(-501)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            [param: ComAliasName("stdole.OLE_COLOR")]
            set;
        }

        /// <summary>
        /// DispId 0 is the dispatch ID of the default member, so late-bound callers that index the
        /// object directly, as in journal(i), reach this indexer. The index travels as a VARIANT
        /// (UnmanagedType.Struct on an object), so an int, a string or another VARIANT-compatible
        /// value can be passed. The object decides which kinds it accepts, and if it returns a
        /// failing HRESULT, the wrapper throws it as a .NET exception.
        /// </summary>
        [DispId(0)]
        int this[[In, MarshalAs(UnmanagedType.Struct)] object index]
        {
            // The element is a 32-bit integer both ways: the getter returns it marshaled as I4,
            // and the setter takes it by value.
            [DispId(0)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.I4)] get;
            [DispId(0)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] [param: In] set;
        }

        /// <summary>
        /// DispId -4 is the standard dispatch ID for a new enumerator. The object returns an
        /// IEnumVARIANT, and the custom marshaler named here wraps it as a managed IEnumerator,
        /// which lets foreach walk the collection with each item arriving as object. The new
        /// modifier is needed because IEnumerable already declares GetEnumerator, and this
        /// declaration carries its own dispatch ID and marshaler. The runtime finds the marshaler
        /// through the assembly-qualified name in the string, so that name must resolve at run time
        /// or the call throws.
        /// </summary>
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalCookie = "", MarshalType =
            "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        new IEnumerator GetEnumerator();

        /// <summary>
        /// Count has no setter, so the number of items cannot be assigned through this interface.
        /// </summary>
        [DispId(1)]
        int Count
        {
            [DispId(1)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.I4)] get;
        }

        /// <summary>
        /// The value to add is passed by value as a 32-bit integer. The index is an optional
        /// VARIANT: when a C# caller omits it, Type.Missing is passed and reaches the object as
        /// VT_ERROR with DISP_E_PARAMNOTFOUND, which is how COM marks an absent optional argument.
        /// For example, Insert(5) sends a missing index, while Insert(5, 0) sends the int 0 as
        /// VT_I4. Where the value goes when the index is missing is up to the object.
        /// </summary>
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void Insert([In] int newVal, [In] [Optional] [MarshalAs(UnmanagedType.Struct)] object index);

        /// <summary>
        /// Remove follows the same optional-index rule as Insert. With the index omitted, the
        /// object receives a missing-argument VARIANT, and the object decides what that call does.
        /// </summary>
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void Remove(
            [In] [Optional] [MarshalAs(UnmanagedType.Struct)] object index);

        /// <summary>
        /// Like most options on this interface, ChildObjects is a plain 32-bit integer rather than
        /// a Boolean. Any int passes through unchanged, and the interface enforces no range.
        /// </summary>
        [DispId(4)]
        int ChildObjects
        {
            [DispId(4)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
            [DispId(4)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        /// <summary>
        /// EventSourceTypeMask is passed through unchanged as an I4. Any meaning of its bits is
        /// defined by the object.
        /// </summary>
        [DispId(5)]
        int EventSourceTypeMask
        {
            [DispId(5)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
            [DispId(5)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        /// <summary>
        /// LowSeverity and HighSeverity are independent setters, each making its own call, and
        /// nothing on this side checks how the two values relate.
        /// </summary>
        [DispId(6)]
        int LowSeverity
        {
            [DispId(6)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
            [DispId(6)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        [DispId(7)]
        int HighSeverity
        {
            [DispId(7)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
            [DispId(7)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        /// <summary>
        /// SourcesCount is read-only and has its own dispatch ID, separate from Count at DispId 1.
        /// </summary>
        [DispId(8)]
        int SourcesCount
        {
            [DispId(8)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
        }

        /// <summary>
        /// C# cannot declare a named property that takes an argument, so the indexed Source
        /// property is exposed as a get_Source and set_Source pair sharing DispId 9, each taking
        /// the integer index first. The returned BSTR is copied into a managed string by the
        /// marshaler. Any range check on the index is done by the object, and a failing HRESULT is
        /// thrown as an exception.
        /// </summary>
        [DispId(9)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_Source([In] int index);

        /// <summary>
        /// set_Source passes the index and then the new text. The managed string is copied into a
        /// BSTR for the call, and a null string goes across as a null BSTR.
        /// </summary>
        [DispId(9)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void set_Source([In] int index, [In] [MarshalAs(UnmanagedType.BStr)] string pVal);

        /// <summary>
        /// InsertSource and RemoveSource take their position as a plain int, unlike Insert and
        /// Remove, whose index is an optional VARIANT. Here the index must always be supplied.
        /// </summary>
        [DispId(10)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void InsertSource([In] int index, [In] [MarshalAs(UnmanagedType.BStr)] string newVal);

        [DispId(11)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void RemoveSource([In] int index);

        [DispId(12)]
        int NoSources
        {
            [DispId(12)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
            [DispId(12)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        /// <summary>
        /// get_Visibility and set_Visibility form another indexed property, split into methods for
        /// the same reason as Source and sharing DispId 13. The int FieldType selects the entry,
        /// and set_Visibility takes that selector before the value.
        /// </summary>
        [DispId(13)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        int get_Visibility([In] int FieldType);

        [DispId(13)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void set_Visibility([In] int FieldType, [In] int pVal);

        /// <summary>
        /// Each get or set of these settings is a separate call into the COM object, so reading
        /// many of them in a loop costs one cross-boundary call per access.
        /// </summary>
        [DispId(14)]
        int Header
        {
            [DispId(14)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
            [DispId(14)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        [DispId(15)]
        int TableHeader
        {
            [DispId(15)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
            [DispId(15)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        [DispId(16)]
        int Details
        {
            [DispId(16)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
            [DispId(16)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        [DispId(17)]
        int TableHGrid
        {
            [DispId(17)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
            [DispId(17)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        [DispId(18)]
        int TableVGrid
        {
            [DispId(18)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
            [DispId(18)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        /// <summary>
        /// RefreshTime is a plain int, and its unit is not stated on this interface.
        /// </summary>
        [DispId(19)]
        int RefreshTime
        {
            [DispId(19)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
            [DispId(19)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        /// <summary>
        /// Name crosses as a BSTR in both directions. The getter returns a managed copy, so the
        /// object's value changes only when Name is assigned.
        /// </summary>
        [DispId(20)]
        string Name
        {
            [DispId(20)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(20)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(21)]
        int DetailsHGrid
        {
            [DispId(21)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
            [DispId(21)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        [DispId(22)]
        int DetailsHeader
        {
            [DispId(22)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
            [DispId(22)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        [DispId(23)]
        [ComAliasName("stdole.OLE_COLOR")]
        uint GridColor
        {
            [DispId(23)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: ComAliasName("stdole.OLE_COLOR")]
            get;
            [DispId(23)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            [param: ComAliasName("stdole.OLE_COLOR")]
            set;
        }

        /// <summary>
        /// DateFormat, and TimeFormat further down, travel as BSTR text. This interface does no
        /// parsing or validation of the format string.
        /// </summary>
        [DispId(24)]
        string DateFormat
        {
            [DispId(24)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(24)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(25)]
        int FullPath
        {
            [DispId(25)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
            [DispId(25)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        [DispId(26)]
        int MonthWord
        {
            [DispId(26)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
            [DispId(26)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        [DispId(27)]
        [ComAliasName("stdole.OLE_COLOR")]
        uint SelectedColor
        {
            [DispId(27)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: ComAliasName("stdole.OLE_COLOR")]
            get;
            [DispId(27)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            [param: ComAliasName("stdole.OLE_COLOR")]
            set;
        }

        [DispId(28)]
        [ComAliasName("stdole.OLE_COLOR")]
        uint SelectedTextColor
        {
            [DispId(28)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: ComAliasName("stdole.OLE_COLOR")]
            get;
            [DispId(28)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            [param: ComAliasName("stdole.OLE_COLOR")]
            set;
        }

        /// <summary>
        /// Categories, Visibilities, Sources and Widths each send one whole string per assignment.
        /// Sources has a different dispatch ID from the indexed Source accessors, so the two are
        /// separate entries on the object.
        /// </summary>
        [DispId(29)]
        string Categories
        {
            [DispId(29)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(29)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(30)]
        string Visibilities
        {
            [DispId(30)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(30)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(31)]
        string Sources
        {
            [DispId(31)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(31)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(32)]
        string Widths
        {
            [DispId(32)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(32)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(33)]
        int DetHeaderWidth
        {
            [DispId(33)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
            [DispId(33)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        /// <summary>
        /// LoadLayout and SaveLayout take the stream as a plain object marshaled as an IUnknown
        /// pointer, so any COM object, or a managed object through its COM-callable wrapper, can be
        /// passed. The callee queries it for whatever interface it needs. The interop layer does
        /// not seek or flush the stream, so the stream position is left to the caller and the
        /// object.
        /// </summary>
        [DispId(34)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void LoadLayout([In] [MarshalAs(UnmanagedType.IUnknown)] object pStream);

        [DispId(35)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void SaveLayout([In] [MarshalAs(UnmanagedType.IUnknown)] object pStream);

        /// <summary>
        /// Categories1, Sources1 and Sources2 have their own dispatch IDs, 36 to 38, so they are
        /// separate values from Categories and Sources.
        /// </summary>
        [DispId(36)]
        string Categories1
        {
            [DispId(36)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(36)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(37)]
        string Sources1
        {
            [DispId(37)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(37)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(38)]
        string Sources2
        {
            [DispId(38)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(38)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// LowSeverity1 and HighSeverity1 use DispIds 40 and 41, separate from LowSeverity and
        /// HighSeverity at 6 and 7. Writing one pair through this interface does not write the
        /// other.
        /// </summary>
        [DispId(40)]
        int LowSeverity1
        {
            [DispId(40)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
            [DispId(40)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        [DispId(41)]
        int HighSeverity1
        {
            [DispId(41)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
            [DispId(41)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        /// <summary>
        /// OnlyNotAcked, UseInverse and UseSevCat are ints, not VARIANT_BOOL like
        /// ShowArchiveOnOpen. Callers must pass an int, because a C# bool does not convert to int
        /// implicitly.
        /// </summary>
        [DispId(42)]
        int OnlyNotAcked
        {
            [DispId(42)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
            [DispId(42)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        [DispId(43)]
        string TimeFormat
        {
            [DispId(43)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(43)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(44)]
        int UseInverse
        {
            [DispId(44)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
            [DispId(44)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        [DispId(45)]
        int UseSevCat
        {
            [DispId(45)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
            [DispId(45)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        [DispId(46)]
        string ArchObject
        {
            [DispId(46)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(46)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// CachSourcesEmpty, ArchSourcesEmpty and CategoriesEmpty are ints like the other
        /// flag-style members. This interface does not link them to any of the string properties.
        /// </summary>
        [DispId(47)]
        int CachSourcesEmpty
        {
            [DispId(47)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
            [DispId(47)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        [DispId(48)]
        int ArchSourcesEmpty
        {
            [DispId(48)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
            [DispId(48)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        [DispId(49)]
        int CategoriesEmpty
        {
            [DispId(49)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
            [DispId(49)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        /// <summary>
        /// CurrentFilter is read and written as an I4, and any meaning of its values belongs to the
        /// object.
        /// </summary>
        [DispId(50)]
        int CurrentFilter
        {
            [DispId(50)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
            [DispId(50)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        /// <summary>
        /// The four page bounds are independent ints, each set in its own call. Nothing here checks
        /// that left stays below right or top below bottom, and if the object rejects a value, its
        /// failing HRESULT is thrown from that setter.
        /// </summary>
        [DispId(51)]
        int PageLeftBound2
        {
            [DispId(51)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
            [DispId(51)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        [DispId(52)]
        int PageRightBound2
        {
            [DispId(52)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
            [DispId(52)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        [DispId(53)]
        int PageTopBound2
        {
            [DispId(53)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
            [DispId(53)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        [DispId(54)]
        int PageBottomBound2
        {
            [DispId(54)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
            [DispId(54)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        /// <summary>
        /// PaperOrientation2 is the only 16-bit member and is marshaled as I2. Values must fit a
        /// short, from -32768 to 32767, so an int needs an explicit cast.
        /// </summary>
        [DispId(55)]
        short PaperOrientation2
        {
            [DispId(55)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.I2)]
            get;
            [DispId(55)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        /// <summary>
        /// PrinterName2 travels as BSTR text, and a null string crosses as a null BSTR.
        /// </summary>
        [DispId(56)]
        string PrinterName2
        {
            [DispId(56)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(56)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(57)]
        int PrinterPaperSize2
        {
            [DispId(57)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
            [DispId(57)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        /// <summary>
        /// RecreateFilter takes no arguments and returns nothing, so its only result is a possible
        /// exception from a failing HRESULT.
        /// </summary>
        [DispId(58)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void RecreateFilter();

        /// <summary>
        /// ShowArchiveOnOpen is the only bool member and crosses as a VARIANT_BOOL, where true is
        /// -1 (all 16 bits set) and false is 0. The marshaler converts both ways, so callers use
        /// true and false rather than the raw values.
        /// </summary>
        [DispId(59)]
        bool ShowArchiveOnOpen
        {
            [DispId(59)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get;
            [DispId(59)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }
    }
}
