namespace SelbeLiaLib
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Runtime interface for AlarmObjects
    /// </summary>
    [ComImport()]
    [Guid("1C0F0D86-298F-410B-B3E9-5B45E15856E0")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRTObject
    {
        /// <summary>
        /// Возвращает режим дизайна
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void get_DesignMode([Out()] [MarshalAs(UnmanagedType.I4)] out int pbDesignMode);
        
        /// <summary>
        /// Устанавливает режим дизайна
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void put_DesignMode([In()] [MarshalAs(UnmanagedType.I4)] int bDesignMode);
    }
}
