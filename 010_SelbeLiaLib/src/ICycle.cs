/*
 * Declares, for use from .NET, a COM interface whose calls the runtime forwards to an existing COM
 * object identified by the Guid, with no managed implementation here. Callers read and set the
 * cycle's name, period and ID. They walk its items with Count and Item, or with GetItem per state
 * ID. They query scan timing and statistics either for the whole cycle or for one FB number.
 */
namespace SelbeLiaLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// TypeLibType 0x1040 marks the interface as dual and dispatchable, so it can be reached by
    /// DispId through IDispatch as well as through its vtable, whose slots follow declaration
    /// order.
    /// </summary>
    [Guid("06975406-DDAD-41A0-B3FD-2C706A9457B4")]
    [TypeLibType(0x1040)]
    [ComImport]
    public interface ICycle
    {
        [DispId(1)]
        string Name { [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        [DispId(2)]
        int Period { [MethodImpl(MethodImplOptions.InternalCall), DispId(2)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(2)] [param: In] set; }

        [DispId(3)]
        int CycleID { [MethodImpl(MethodImplOptions.InternalCall), DispId(3)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(3)] [param: In] set; }

        [DispId(4)]
        object ScanManager { [MethodImpl(MethodImplOptions.InternalCall), DispId(4)] [return: MarshalAs(UnmanagedType.IUnknown)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(4)] [param: In, MarshalAs(UnmanagedType.IUnknown)] set; }

        /// <summary>
        /// PreserveSig is absent, so a failing HRESULT surfaces as an exception instead of leaving
        /// the three out values to be checked.
        /// </summary>
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
        void GetFBScanInfo([In] int nFB, out uint pdwAverage, out uint pdwMin, out uint pdwMax);
        [DispId(6), MethodImpl(MethodImplOptions.InternalCall)]
        void GetScanInfo(out uint pdwAverage, out uint pdwMin, out uint pdwMax);

        /// <summary>
        /// Write-only, and typed int rather than bool, unlike ScanInSlave.
        /// </summary>
        [DispId(7)]
        int CanIgnorePeriod { [MethodImpl(MethodImplOptions.InternalCall), DispId(7)] [param: In] set; }

        [DispId(8)]
        int Count { [MethodImpl(MethodImplOptions.InternalCall), DispId(8)] get; }

        /// <summary>
        /// Returns a raw IUnknown, so the caller must cast or query it to the interface it needs.
        /// </summary>
        [DispId(9), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object Item([In] int nIndex);
        [DispId(10), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetFBLongName([In] int nFB);
        [DispId(11), MethodImpl(MethodImplOptions.InternalCall)]
        double GetStatisticValue([In] ECycleStatIndex statIndex);
        [DispId(12), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetItem([In] int nStateId, [In] int nIndex);
        [DispId(13), MethodImpl(MethodImplOptions.InternalCall)]
        double GetFBStatisticValue([In] int nFB, [In] ECycleStatIndex statIndex);

        [DispId(14)]
        bool ScanInSlave { [MethodImpl(MethodImplOptions.InternalCall), DispId(14)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(14)] [param: In] set; }
    }
}
