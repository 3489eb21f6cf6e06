/*
 * Declares an existing COM interface, found by its GUID, through which an object saves its state
 * to a stream, loads it back and reports a flag word. It is IUnknown-based, so calls bind by
 * vtable slot and the members must keep their declared order.
 */
namespace SelbeLiaLib {
    using System.Runtime.InteropServices;
    
    
    [ComImportAttribute()]
    [GuidAttribute("1B73B8EC-EFD6-4F40-9DD5-2F3962D50E85")]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPersistRTSession {
        
        /// <summary>
        /// PreserveSig is absent, so the int is the native [out, retval] value, not the HRESULT. A
        /// failing HRESULT is raised as an exception instead.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int SaveState([In] [MarshalAs(UnmanagedType.Interface)] IStream pStream, [In] uint dwFlags);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void LoadState([In] [MarshalAs(UnmanagedType.Interface)] IStream pStream, [In] uint dwFlags, [In] int nVersion);
        
        [DispId(1610678274)]
        uint RTSessionFlags {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
}
