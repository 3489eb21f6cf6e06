/*
 * Declares a COM interface for linking a pin to an output object. A caller can first ask whether a
 * connection is possible, then connect by object or by string, disconnect, and read the link back.
 * It has no InterfaceType attribute, so the runtime binds it as dual, and its methods follow
 * IDispatch's slots in declared order.
 */
namespace SelbeLiaLib {
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("80388341-E092-11D2-97AA-444553540000")]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
    [ComImportAttribute()]
    public interface IPinConnect {
        
        /// <summary>
        /// Both answers come back as 4-byte ints through out parameters, and a failing HRESULT
        /// becomes an exception.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(3)]
        void CanConnectPout([In] [MarshalAs(UnmanagedType.IDispatch)] object pDispOut, out int pbCan, out int pbSafe);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(4)]
        void Connect([In] [MarshalAs(UnmanagedType.IDispatch)] object pDispOut);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(5)]
        void Disconnect();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(6)]
        void ConnectPoutByString([MarshalAs(UnmanagedType.BStr)] string bstrPout);

        /// <summary>
        /// IsConnected is a read-only 4-byte int rather than a bool, so the value arrives as the
        /// native integer.
        /// </summary>
        int IsConnected
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// The linked object is returned as an IDispatch and surfaced as object.
        /// </summary>
        object Connection
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }
    }
}
