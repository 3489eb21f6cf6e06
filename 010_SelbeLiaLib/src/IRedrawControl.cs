namespace SelbeLiaLib
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Обеспечивает свойство перерисовки
    /// </summary>
    [ComImport()]
    [Guid("CCF7B4FD-5A9C-40E0-BEEC-847835807735")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRedrawControl
    {
        /// <summary>
        /// Способ перерисовки
        /// </summary>
        [DispId(1)]
        RedrawKindEnum RedrawKind
        {
            // The value's type is RedrawKindEnum, so it crosses COM as that enum's underlying
            // integer.
            [DispId(1)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;

            // The setter follows the getter in the vtable. Keep both in this order.
            [DispId(1)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        /// <summary>
        /// Период перерисовки, мс
        /// </summary>
        [DispId(2)]
        int RedrawPeriod
        {
            // The value is in milliseconds, a 32-bit signed integer. For example, 500 means two
            // redraws per second.
            [DispId(2)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;

            // The value is sent as I4. Negative values are representable in this type, so the
            // declaration alone does not rule them out.
            [DispId(2)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.I4)]
            set;
        }
    }
}
