/*
 * Declares the standard COM IPersistStream contract, by which an object writes itself to a stream,
 * reads itself back, reports unsaved changes and bounds its saved size. It derives from IPersist,
 * yet GetClassID is declared again here. The runtime builds a COM import's vtable only from the
 * interface's own members, in their declared order.
 */
namespace SelbeLiaLib {
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("00000109-0000-0000-C000-000000000046")]
    [ComImportAttribute()]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPersistStream : SelbeLiaLib.IPersist {
        
        /// <summary>
        /// This must stay the first member so that IsDirty, Load, Save and GetSizeMax land on their
        /// native slots after IUnknown.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetClassID(out System.Guid pClassID);
        
        /// <summary>
        /// IsDirty reports through its HRESULT, S_OK (0) for dirty and S_FALSE (1) for clean, so
        /// the HRESULT comes back as it is.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [PreserveSig]
        int IsDirty();
        
        /// <summary>
        /// Load and Save take the stream as a COM interface pointer, so any managed object passed
        /// must be exposable as that interface.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Load([In] [MarshalAs(UnmanagedType.Interface)] IStream pstm);
        
        /// <summary>
        /// fClearDirty is a 4-byte BOOL, and a nonzero value asks the object to reset its dirty
        /// state after saving.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Save([In] [MarshalAs(UnmanagedType.Interface)] IStream pstm, [In] int fClearDirty);
        
        /// <summary>
        /// The upper bound on the bytes Save may write comes back as the 64-bit unsigned
        /// ULARGE_INTEGER struct rather than a ulong.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetSizeMax(out _ULARGE_INTEGER pcbSize);
    }
}
