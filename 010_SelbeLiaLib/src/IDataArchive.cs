/*
 * Declares a dual COM interface over a per-item value archive in which each item is addressed by
 * an int lItemID. Callers set how an item's changes are recorded and write timestamped values with
 * a quality. They can also read an item's first and last times and clear an item's archived
 * contents.
 */
namespace SelbeLiaLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComConversionLoss, Guid("B230FB3A-DB4F-4AEF-A794-AFE248AEF9F8"), TypeLibType(0x1040), ComImport]
    public interface IDataArchive
    {
        /// <summary>
        /// FirstItemTime comes back as a DateTime, marshaled from a COM DATE, while LastItemTime
        /// and CurrentTime are _FILETIME structures, so comparing them needs a conversion first.
        /// </summary>
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
        DateTime get_FirstItemTime([In] int lItemID);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        IntPtr get_MomentValue([In] tagOPCHDA_TIME htTime, [In] ref uint phHandle, [In] short shTypeSearch);
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
        _FILETIME get_LastItemTime([In] int lItemID);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
        void SetItemChangesPeriod([In] int lItemID, [In] int nPeriod);
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
        long get_ItemDiffCurTime([In] int lItemID);

        [DispId(6)]
        _FILETIME CurrentTime { [MethodImpl(MethodImplOptions.InternalCall), DispId(6)] get; }

        [DispId(7), MethodImpl(MethodImplOptions.InternalCall)]
        void SetItemWriteMode([In] int lItemID, [In] EDataArchiveWriteMode Mode, [In] double dblDeadband, [In] double dblParam, [In] uint dwFlags);
        /// <summary>
        /// pvarValue is marshaled as a VARIANT and passed by reference even though it is marked In.
        /// </summary>
        [DispId(8), MethodImpl(MethodImplOptions.InternalCall)]
        void WriteValue([In] int lItemID, [In] _FILETIME ftTimeStamp, [In, MarshalAs(UnmanagedType.Struct)] ref object pvarValue, [In] uint dwQuality, [In] uint dwFlags);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(9)]
        void ClearArchiveContentForItem([In] int lItemID, [In] uint dwFlags);
    }
}
