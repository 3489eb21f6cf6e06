namespace SelbeLiaLib {
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// Dual interface, so DispIds 3 to 5 must stay stable for late-bound callers.
    /// </summary>
    [GuidAttribute("3B6A5B1E-E213-11D2-95EB-000000000000")]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
    [ComImportAttribute()]
    public interface IPinGroup {
        
        /// <summary>
        /// Returns an IUnknown enumerator that must be queried for its enumeration interface before
        /// use.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        [DispId(3)]
        object _NewEnumPinGrp();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        [DispId(4)]
        object EnumNamesPinGrp([In] short nItemType);
        
        /// <summary>
        /// Lookup by name returns an IDispatch object; a missing name surfaces as a COM failure
        /// exception.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [DispId(5)]
        object ItemPinGrp([In] [MarshalAs(UnmanagedType.BStr)] string bstrName);
    }
}
