/*
 * Declares a COM interface for moving values between pins. Receive takes a value with its
 * timestamp, validity and flags, while Push, Request and TransferRequest each take one int.
 * NotifyEvents is both read and written. With no InterfaceType attribute the runtime binds it as
 * dual, so the slot order follows the declarations.
 */
namespace SelbeLiaLib {
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("77A66D01-3ABA-11D3-8670-004F56008184")]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FDispatchable)]
    [ComImportAttribute()]
    public interface IPinDataTransfer {
        
        /// <summary>
        /// [In] on the ref VARIANT keeps the value from being copied back to the caller after the
        /// call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Receive([In] [MarshalAs(UnmanagedType.Struct)] ref object pvarVal, [In] _FILETIME ftTimeStamp, [In] uint dwValidaty, [In] int lFlags);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Push([In] int lWave);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Request([In] int lWave);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void TransferRequest([In] int lWave);

        int NotifyEvents
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
    }
}
