/*
 * Declares an IUnknown-based COM interface that saves an object's state to a BSTR and loads it
 * back, with a read-only property giving the string's format flags. Member order fixes the vtable
 * slots.
 */
namespace SelbeLiaLib {
    using System.Runtime.InteropServices;
    
    
    [ComImportAttribute()]
    [GuidAttribute("8BDCED03-DC38-4700-9952-D9C201227D0D")]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPersistString {
        
        [DispId(1610678272)]
        EStringFormatFlags StringFormat {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// The marshaller turns the returned BSTR into a managed string and frees the native one.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SaveToString([In] uint dwFlags);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void LoadFromString([In] [MarshalAs(UnmanagedType.BStr)] string pString, [In] uint dwFlags);
    }
}
