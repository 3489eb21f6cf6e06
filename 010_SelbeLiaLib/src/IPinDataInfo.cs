/*
 * Declares an IUnknown-based COM interface for a pin's data flow. Through it a caller reads scan
 * period statistics, switches the pin on or off, pushes a value with its timestamp and validity
 * straight in, and sets two write-only options. Calls bind by vtable position, so the declared
 * order must match the native layout.
 */
namespace SelbeLiaLib {
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("B9AEA2EB-A1AF-4D82-9CCB-243CE29D7961")]
    [ComImportAttribute()]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPinDataInfo {
        
        /// <summary>
        /// The average, minimum and maximum come back together in one call as three unsigned ints.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetScanPeriod(out uint pdwAverage, out uint pdwMin, out uint pdwMax);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Enable([In] int bEnable);
        
        /// <summary>
        /// The value travels as a VARIANT by reference, but [In] limits marshalling to the inward
        /// direction, so the callee's changes are not copied back. The FILETIME struct goes by
        /// value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void DirectReceive([In] [MarshalAs(UnmanagedType.Struct)] ref object pvarVal, [In] _FILETIME ftTimeStamp, [In] uint dwValidity);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void IsEnable();
        
        /// <summary>
        /// This getter is written as a method, so the name arrives through an out BSTR rather than
        /// a return value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void get_FullName([MarshalAs(UnmanagedType.BStr)] out string pbstrFullName);
        
        [DispId(1610678277)]
        int OnlyScanByChange {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
        
        [DispId(9)]
        bool EnableSourceValues {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
    }
}
