/*
 * Declares an IUnknown-based COM view of a post list. It enumerates the posts, looks one up by
 * name or ID, reads a post's priority index and type, and returns the IDs tied to a post as a raw
 * array. Calls bind by vtable order, with GetEnumerator in the first slot after IUnknown.
 */
namespace SelbeLiaLib {
    using System.Collections;
    using System.Runtime.InteropServices;
    
    
    [ComImportAttribute()]
    [GuidAttribute("746AFC3F-1411-47F9-A052-621459D2FEE3")]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    [ComConversionLossAttribute()]
    public interface IPostsCOM {
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, " +
            "CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d5" +
            "0a3a")]
        IEnumerator GetEnumerator();
        
        /// <summary>
        /// The worktime flag comes back as bool, marshalled by default as a 2-byte VARIANT_BOOL,
        /// while IPosts.GetPost returns it as an int.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetPost([In] [MarshalAs(UnmanagedType.BStr)] string bstrName, out int pnID, out bool pbUseWorktime);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetPostByID([In] int nID);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int GetPriorityIndex([In] int nID);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int GetPostType([In] int nID);
        
        /// <summary>
        /// The result is a bare native pointer, with the element count in pnCount. The marshaller
        /// does not convert it, so the caller must read it with Marshal methods, and nothing in the
        /// signature says who frees the memory.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        System.IntPtr GetRolePostIDs([In] int nID, out int pnCount);
    }
}
