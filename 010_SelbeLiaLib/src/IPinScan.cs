/*
 * Declares an IUnknown-based COM interface for a pin's list of scans. Each entry pairs a dispatch
 * object with a pin index; entries are added one at a time, deleted all at once, counted, and read
 * back by position.
 */
namespace SelbeLiaLib {
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("00D805A1-3AC2-11D3-8670-004F56008184")]
    [ComImportAttribute()]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPinScan {
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void AddScan([In] [MarshalAs(UnmanagedType.IDispatch)] object piDispSM, [In] int lPinIndex);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void DeleteAllScans();
        
        [DispId(4)]
        int ScanCount {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// This mirrors AddScan's two arguments: the object comes back as the result and the pin
        /// index through pPinIndex.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object get_ScanMethod([In] int index, out int pPinIndex);
    }
}
