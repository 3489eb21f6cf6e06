/*
 * Reads and writes a COM object's design-mode value as a plain integer through an explicit getter
 * and setter on an IUnknown-based interface, where vtable slots follow declaration order.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SelbeLiaLib
{
    /// <summary>
    /// RT object interface.
    /// </summary>
    [ComImport, Guid("1C0F0D86-298F-410B-B3E9-5B45E15856E0"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeIdentifier]
    public interface IRTObject
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void get_DesignMode(out int pbDesignMode);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void put_DesignMode([In] int bDesignMode);
    }
}
