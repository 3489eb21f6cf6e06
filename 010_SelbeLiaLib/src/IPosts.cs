/*
 * Declares a dual COM collection of posts, each with a name, ID, account ID and worktime flag.
 * Posts can be added, removed all at once, looked up by name or ID, ranked by a priority index and
 * enumerated, and the highest ID can be read and written. Extending IEnumerable lets managed code
 * use foreach on it directly.
 */
namespace SelbeLiaLib {
    using System.Collections;
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("F3ECEADA-8CE2-4EFD-ADA9-22557358D47B")]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
    [ComImportAttribute()]
    public interface IPosts : IEnumerable {

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(1)]
        void RemoveAll();
        
        /// <summary>
        /// bUseWorktime is passed as a 4-byte int, and GetPost returns it the same way.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(2)]
        void AddPost([In] [MarshalAs(UnmanagedType.BStr)] string bstrName, [In] int nID, [In] int nAccountID, [In] int bUseWorktime);
        
        /// <summary>
        /// DispId -4 is DISPID_NEWENUM. The custom marshaler turns the native IEnumVARIANT into a
        /// managed IEnumerator, and new hides IEnumerable.GetEnumerator. This declaration holds the
        /// third slot after IDispatch, so moving it would shift every later method.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, " +
            "CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d5" +
            "0a3a")]
        [DispId(-4)]
        new IEnumerator GetEnumerator();

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(4)]
        void GetPost([In] [MarshalAs(UnmanagedType.BStr)] string bstrName, out int pnID, out int pnAccountID, out int pbUseWorktime);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(5)]
        string ItemByID([In] int nID);
        
        [DispId(6)]
        int MaxID {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(6)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(6)]
            [param: In]
            set;
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(7)]
        int GetPriorityIndex([In] int nID);
    }
}
