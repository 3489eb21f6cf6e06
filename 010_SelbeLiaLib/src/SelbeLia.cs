/*
 * Declares managed bindings for two dual COM interfaces so .NET code can drive a scale object
 * implemented in unmanaged code. IScale exposes entries of several kinds (units, intervals,
 * discrete pairs, enums and interval enums), addressed by a short index or an int ID, along with
 * limit, color, format and locale settings. IScanByChange carries two properties. No logic runs
 * here: the runtime forwards each call to the COM object, passing strings as BSTR and loosely
 * typed data as VARIANT.
 */
namespace SelbeLiaLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// ComImport with InternalCall members means the runtime supplies every body, and the Guid is
    /// the IID used when a COM object is cast to this interface. Because the interface is dual, the
    /// declaration order of its members fixes the vtable slots. Inserting, removing or reordering
    /// members therefore misroutes early-bound calls even when the DispIds stay correct.
    /// </summary>
    [ComImport, Guid("BA015070-B057-46AE-949B-06690E7B84AC"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IScale
    {
        /// <summary>
        /// The signatures are not PreserveSig, so a failing HRESULT surfaces as an exception rather
        /// than a return value. The marshaller converts the returned BSTRs to managed strings.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        void GetUnit([In] short sIndex, [MarshalAs(UnmanagedType.BStr)] out string pbstrName, [MarshalAs(UnmanagedType.BStr)] out string pbstrDescr);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        void GetInterval([In] short sIndex, [MarshalAs(UnmanagedType.BStr)] out string pbstrName, out double pdblMin, out double pdblMax, out short pnDigits, out int pnUnitID);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        void GetDiscrVal([In] short sIndex, [MarshalAs(UnmanagedType.BStr)] out string pbstrTrue, [MarshalAs(UnmanagedType.BStr)] out string pbstrFalse);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
        void GetCount([In] EScaleType sType, out short psCount, out short psFixed);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
        short GetIndexByID([In] int lID);
        /// <summary>
        /// GetIDByIndex needs an EScaleType alongside the index, while GetIndexByID takes only the
        /// ID. A caller going from index to ID must therefore supply the kind, which GetIndexType
        /// at DispId 26 returns for an index.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(6)]
        int GetIDByIndex([In] short sIndex, [In] EScaleType sType);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
        void RemoveAll([In] EScaleType sType);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(8)]
        void AddUnit([In, MarshalAs(UnmanagedType.BStr)] string bstrName, [In, MarshalAs(UnmanagedType.BStr)] string bstrDescr, [In] int lID);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(9)]
        void AddInterval([In, MarshalAs(UnmanagedType.BStr)] string bstrName, [In] double dblMin, [In] double dblMax, [In] int lID, [In] short nDigits, [In] int nUnitID);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(10)]
        void AddDiscr([In, MarshalAs(UnmanagedType.BStr)] string bstrTrue, [In, MarshalAs(UnmanagedType.BStr)] string bstrFalse, [In] int lID);
        /// <summary>
        /// varValue is marshalled as a VARIANT, so any boxed value the marshaller can convert is
        /// accepted. dwValidity passes through as an unsigned 32-bit value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(11)] [return: MarshalAs(UnmanagedType.BStr)]
        string FormatValue([In, MarshalAs(UnmanagedType.Struct)] object varValue, [In] uint dwValidity);
        /// <summary>
        /// The setter and getter use the same parameter order (four ints, then two doubles), so
        /// positions match when a value is written and later read back.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(12)]
        void SetIntervalControl([In] short nIndex, [In] int nMinError, [In] int nMaxError, [In] int nMinWarning, [In] int nMaxWarning, [In] double fSpeed, [In] double fDeadband);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(13)]
        void GetIntervalControl([In] short nIndex, out int pnMinError, out int pnMaxError, out int pnMinWarning, out int pnMaxWarning, out double pfSpeed, out double pfDeadband);
        /// <summary>
        /// The OLE_COLOR alias only tags the type library type; managed code sees a plain uint. Get
        /// and set are separate COM calls that share DispId 14.
        /// </summary>
        [DispId(14), ComAliasName("stdole.OLE_COLOR")]
        uint ColorSpeed { [MethodImpl(MethodImplOptions.InternalCall), DispId(14)] [return: ComAliasName("stdole.OLE_COLOR")] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(14)] [param: In, ComAliasName("stdole.OLE_COLOR")] set; }
        [DispId(15), ComAliasName("stdole.OLE_COLOR")]
        uint ColorMinError { [MethodImpl(MethodImplOptions.InternalCall), DispId(15)] [return: ComAliasName("stdole.OLE_COLOR")] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(15)] [param: In, ComAliasName("stdole.OLE_COLOR")] set; }
        [DispId(16), ComAliasName("stdole.OLE_COLOR")]
        uint ColorMaxError { [MethodImpl(MethodImplOptions.InternalCall), DispId(16)] [return: ComAliasName("stdole.OLE_COLOR")] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(16)] [param: In, ComAliasName("stdole.OLE_COLOR")] set; }
        [DispId(17), ComAliasName("stdole.OLE_COLOR")]
        uint ColorMinWarning { [MethodImpl(MethodImplOptions.InternalCall), DispId(17)] [return: ComAliasName("stdole.OLE_COLOR")] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(17)] [param: In, ComAliasName("stdole.OLE_COLOR")] set; }
        [DispId(18), ComAliasName("stdole.OLE_COLOR")]
        uint ColorMaxWarning { [MethodImpl(MethodImplOptions.InternalCall), DispId(18)] [return: ComAliasName("stdole.OLE_COLOR")] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(18)] [param: In, ComAliasName("stdole.OLE_COLOR")] set; }
        /// <summary>
        /// In COM interop a bool defaults to VARIANT_BOOL, not a 4-byte Win32 BOOL.
        /// </summary>
        [DispId(19)]
        bool MaxSpeedBlink { [MethodImpl(MethodImplOptions.InternalCall), DispId(19)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(19)] [param: In] set; }
        [MethodImpl(MethodImplOptions.InternalCall), DispId(20)]
        int GetIDByName([In, MarshalAs(UnmanagedType.BStr)] string bstrName, [In] EScaleType sType);
        [DispId(21)]
        int MaxID { [MethodImpl(MethodImplOptions.InternalCall), DispId(21)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(21)] [param: In] set; }
        /// <summary>
        /// The method value travels as a VARIANT both ways, so GetMetrologyMethod hands back an
        /// object that callers must cast themselves.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(22)]
        void SetMetrologyMethod([In] short nIndex, [In, MarshalAs(UnmanagedType.Struct)] object varMetrologyMethod);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(23)]
        void GetMetrologyMethod([In] short nIndex, [MarshalAs(UnmanagedType.Struct)] out object pVarMetrologyMethod);
        /// <summary>
        /// Each array parameter is an object marshalled as a VARIANT, so a managed array passed
        /// here crosses as a SAFEARRAY inside that VARIANT. GetEnum and FindEnum use the same
        /// shape.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(24)]
        void AddEnum([In, MarshalAs(UnmanagedType.BStr)] string bstrName, [In] int lID, [In, MarshalAs(UnmanagedType.Struct)] object saValues, [In, MarshalAs(UnmanagedType.Struct)] object saNames);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(25)]
        void GetEnum([In] short sIndex, [MarshalAs(UnmanagedType.BStr)] out string pbstrName, out int plID, [MarshalAs(UnmanagedType.Struct)] out object psaValues, [MarshalAs(UnmanagedType.Struct)] out object psaNames);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(26)]
        EScaleType GetIndexType([In] short sIndex);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(27)]
        int FindEnum([In, MarshalAs(UnmanagedType.Struct)] object saValues, [In, MarshalAs(UnmanagedType.Struct)] object saNames);
        /// <summary>
        /// Begin, end and names are three separate VARIANTs; nothing in the signature ties their
        /// lengths together.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(28)]
        void AddIntervalEnum([In, MarshalAs(UnmanagedType.BStr)] string bstrName, [In] int lID, [In, MarshalAs(UnmanagedType.Struct)] object saBegin, [In, MarshalAs(UnmanagedType.Struct)] object saEnd, [In, MarshalAs(UnmanagedType.Struct)] object saNames);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(29)]
        void GetIntervalEnum([In] short sIndex, [MarshalAs(UnmanagedType.BStr)] out string pbstrName, out int plID, [MarshalAs(UnmanagedType.Struct)] out object saBegin, [MarshalAs(UnmanagedType.Struct)] out object saEnd, [MarshalAs(UnmanagedType.Struct)] out object psaNames);
        /// <summary>
        /// The stream crosses as an interface pointer, so the COM object receives a reference to
        /// the caller's stream rather than a copy.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(30)]
        void SaveScale([In, MarshalAs(UnmanagedType.Interface)] IStream pStream);
        /// <summary>
        /// Only a getter is declared, so this binding cannot set the version.
        /// </summary>
        [DispId(31)]
        EVersionIScale Version { [MethodImpl(MethodImplOptions.InternalCall), DispId(31)] get; }
        /// <summary>
        /// GetValueFormat and SetValueFormat take an int index, unlike the short index used by the
        /// other indexed members.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(32)] [return: MarshalAs(UnmanagedType.BStr)]
        string GetValueFormat([In] int nIndex);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(33)]
        void SetValueFormat([In] int nIndex, [In, MarshalAs(UnmanagedType.BStr)] string bstrFormat);
        [DispId(34)]
        uint RTLocaleId { [MethodImpl(MethodImplOptions.InternalCall), DispId(34)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(34)] [param: In] set; }
        /// <summary>
        /// SetUnit, SetInterval and SetDiscr mirror the parameters of AddUnit, AddInterval and
        /// AddDiscr in the same order, with the int ID as the only key and no index.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(35)]
        void SetUnit([In, MarshalAs(UnmanagedType.BStr)] string bstrName, [In, MarshalAs(UnmanagedType.BStr)] string bstrDescr, [In] int lID);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(36)]
        void SetInterval([In, MarshalAs(UnmanagedType.BStr)] string bstrName, [In] double dblMin, [In] double dblMax, [In] int lID, [In] short nDigits, [In] int nUnitID);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(37)]
        void SetDiscr([In, MarshalAs(UnmanagedType.BStr)] string bstrTrue, [In, MarshalAs(UnmanagedType.BStr)] string bstrFalse, [In] int lID);
    }

    /// <summary>
    /// This is a separate dual interface with its own IID, obtained from a COM object independently
    /// of IScale. As with IScale, member order fixes its vtable layout.
    /// </summary>
    [ComImport, Guid("A3E56E20-A72F-11D3-A045-8F2A90209370"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IScanByChange
    {
        [DispId(1)]
        double DeadZone { [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] [param: In] set; }
        /// <summary>
        /// InPercent is declared as an int rather than a bool, so it crosses as a plain 32-bit
        /// integer.
        /// </summary>
        [DispId(2)]
        int InPercent { [MethodImpl(MethodImplOptions.InternalCall), DispId(2)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(2)] [param: In] set; }
    }
}
