/*
 * Declares a dual COM interface that describes a pin's scale. It covers units, interval and scale
 * type, value type, warning and error limits, maximum speed and deadband, plus links to the source
 * and first connected item. Its DispIds run 1 to 9 in declared order, matching the vtable order
 * the runtime uses for dual interfaces.
 */
namespace SelbeLiaLib {
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("C7BBB4D4-936F-489D-9F73-814A65DBC4B5")]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
    [ComImportAttribute()]
    public interface IPinScale {
        
        [DispId(1)]
        int UnitsID {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(1)]
            get;
        }
        
        /// <summary>
        /// Two results come back through out parameters. The scale type arrives as the EScaleType
        /// enum, marshalled as its underlying integer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(2)]
        void get_IntervalID(out int plID, out EScaleType psType);
        
        [DispId(3)]
        int ValueType {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(3)]
            get;
        }
        
        /// <summary>
        /// The limits are VARIANTs, so their managed type depends on what the native side stores.
        /// GetError has the same shape.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(4)]
        void GetWarning([MarshalAs(UnmanagedType.Struct)] out object pvarMin, [MarshalAs(UnmanagedType.Struct)] out object pvarMax);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(5)]
        void GetError([MarshalAs(UnmanagedType.Struct)] out object pvarMin, [MarshalAs(UnmanagedType.Struct)] out object pvarMax);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [DispId(6)]
        object GetMaxSpeed();
        
        /// <summary>
        /// SourcePout and FirstConnectedItem hand back IDispatch objects exposed as object, while
        /// ControlDeadband returns a VARIANT.
        /// </summary>
        [DispId(7)]
        object SourcePout {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            [DispId(7)]
            get;
        }
        
        [DispId(8)]
        object FirstConnectedItem {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            [DispId(8)]
            get;
        }
        
        [DispId(9)]
        object ControlDeadband {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Struct)]
            [DispId(9)]
            get;
        }
    }
}
