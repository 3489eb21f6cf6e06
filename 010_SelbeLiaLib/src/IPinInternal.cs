/*
 * Declares an IUnknown-based COM interface that drives a pin from inside. It sets the name, value
 * type, host, value, validity, timestamp and ID, tracks and clears a change flag, reads the data
 * back, and wires or drops connections and an archive. Every member returns void or uses out
 * parameters, so a failing HRESULT surfaces as an exception. Calls bind by vtable position, so the
 * declared order must match the native one.
 */
namespace SelbeLiaLib {
    using System.Runtime.InteropServices;
    
    
    [ComImportAttribute()]
    [GuidAttribute("4569D180-2F7C-11D4-AA8C-0080AD8A749F")]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPinInternal {
        
        /// <summary>
        /// LPWStr passes a null-terminated UTF-16 pointer rather than a BSTR. The marshalled buffer
        /// is valid only for the duration of the call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetName([In] [MarshalAs(UnmanagedType.LPWStr)] string wszName);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetValueType([In] int vtValue);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetHost([In] [MarshalAs(UnmanagedType.IDispatch)] object pDispHost);
        
        /// <summary>
        /// The value goes in as a VARIANT by reference, and because of [In] the callee's changes
        /// are not marshalled back.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetValue([In] [MarshalAs(UnmanagedType.Struct)] ref object pvarValue);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetValidity([In] uint dwValidity);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetTimeStamp([In] _FILETIME fTime);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetID([In] int nID);
        
        /// <summary>
        /// Nothing comes back to managed code here; only a failing HRESULT reaches the caller, as
        /// an exception.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void IsDataChanged();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ClearChangedFlag();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetFB([MarshalAs(UnmanagedType.IUnknown)] out object ppUnkFB);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetTimeStamp(out _FILETIME pfTime);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void RemoveConnections();
        
        /// <summary>
        /// One call returns the value, timestamp and validity together through three out
        /// parameters, instead of needing three separate getters.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void get_Data([MarshalAs(UnmanagedType.Struct)] out object pvarValue, out _FILETIME pfTime, out uint pdwValidity);
        
        /// <summary>
        /// GetArchive reads back an IUnknown object and a 32-bit handle of the same shapes as this
        /// method takes.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetArchive([In] [MarshalAs(UnmanagedType.IUnknown)] object newVal, [In] uint hServer);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ReInit();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetFlags([In] uint dwMask, [In] uint dwFlags);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetArchive([MarshalAs(UnmanagedType.IUnknown)] out object pArchive, out uint phServer);
    }
}
