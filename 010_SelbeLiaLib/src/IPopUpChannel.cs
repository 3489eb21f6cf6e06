/*
 * Declares a dual COM interface for a pop-up window. Its show condition, buffer size, sound and
 * color use, font, position and window options can be set, and it can be shown or hidden.
 * Flag-like members use int, but SoundRepeat uses bool. RuntimeFlags and EventsCountInWindow are
 * read-only.
 */
namespace SelbeLiaLib {
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("F7945EA1-7501-11D4-B27C-00C0DFF59E72")]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
    [ComImportAttribute()]
    public interface IPopUpChannel {
        
        /// <summary>
        /// Each read-write property declares its DispId on both accessors, so the getter and setter
        /// share one dispatch member, as IDispatch expects for a property get/put pair.
        /// </summary>
        [DispId(1)]
        int PopUpCondition {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(1)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(1)]
            [param: In]
            set;
        }
        
        [DispId(2)]
        int BufferSize {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(2)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(2)]
            [param: In]
            set;
        }
        
        /// <summary>
        /// bShow goes as a 4-byte int, not a VARIANT_BOOL, so the native side reads the plain
        /// integer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(3)]
        void Show([In] int bShow);
        
        [DispId(4)]
        int UseSound {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(4)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(4)]
            [param: In]
            set;
        }
        
        [DispId(5)]
        int UseColor {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(5)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(5)]
            [param: In]
            set;
        }
        
        /// <summary>
        /// The font travels as stdole.IFontDisp, the OLE font dispatch interface, so a managed
        /// caller must supply an object implementing that interface.
        /// </summary>
        [ComAliasNameAttribute("stdole.IFontDisp")]
        [DispId(6)]
        stdole.IFontDisp Font {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: ComAliasName("stdole.IFontDisp")]
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(6)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(6)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Interface)]
            [param: ComAliasName("stdole.IFontDisp")]
            set;
        }
        
        /// <summary>
        /// x, y, Width and Height are set together in one call. get_Position returns the same four
        /// through out parameters.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(7)]
        void set_Position([In] int x, [In] int y, [In] int Width, [In] int Height);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(8)]
        void get_Position(out int x, out int y, out int Width, out int Height);
        
        /// <summary>
        /// In COM method signatures bool marshals by default as a 2-byte VARIANT_BOOL, where true
        /// is -1 and false is 0.
        /// </summary>
        [DispId(9)]
        bool SoundRepeat {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(9)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(9)]
            [param: In]
            set;
        }
        
        /// <summary>
        /// RuntimeFlags is a read-only 32-bit flag word, with no setter declared.
        /// </summary>
        [DispId(10)]
        uint RuntimeFlags {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(10)]
            get;
        }
        
        /// <summary>
        /// WindowOptions is an unsigned 32-bit word that can be both read and written.
        /// </summary>
        [DispId(11)]
        uint WindowOptions {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(11)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(11)]
            [param: In]
            set;
        }
        
        [DispId(12)]
        int EventsCountInWindow {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(12)]
            get;
        }
    }
}
