/*
 * Declares a vtable-only COM interface for loading an object from a source and saving it to a
 * target, both passed as VARIANTs with uint flags. The two property getters occupy vtable slots at
 * their declared positions, so the members must stay in this order.
 */
namespace SelbeLiaLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("745B7706-CD4C-400D-95FA-1FF9E7102B0A"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport]
    public interface IPersistControl
    {
        [DispId(0x60010000)]
        uint Capabilities { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void LoadFromSource([MarshalAs(UnmanagedType.Struct)] object varSource, uint dwFlags);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SaveToTarget([MarshalAs(UnmanagedType.Struct)] object varTarget, uint dwFlags);
        [DispId(0x60010003)]
        bool IsChanged { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        /// <summary>
        /// bClearChanged crosses as a 4-byte Win32 BOOL.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SaveCompleted(bool bClearChanged);
    }
}
