/*
 * Declares the COM interop types of an archive: two interfaces whose calls go straight to native
 * code, the enums and structs their signatures use, and copies of OPC HDA structures. Each type
 * carries TypeIdentifier, so the runtime treats it as equivalent to a same-named type with the
 * same identifier in another assembly, which is how embedded interop types match.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using OpcRcw.Hda;
namespace SelbeLiaLib
{
    /// <summary>
    /// Values are implicit, 0 through 3, and cross COM as ints, so inserting or reordering members
    /// changes what the native side receives.
    /// </summary>
    [TypeIdentifier("e4993182-d1a2-11d2-95b8-000000000000", "SelbeLiaLib.ERollbackRuntimeState")]
    public enum ERollbackRuntimeState
    {
        rrsStopRuntime,
        rrsBeforeStopThreads,
        rrsAfterStopThreads,
        rrsDoneRuntime
    }
}
namespace SelbeLiaLib
{
    /// <summary>
    /// ST_UNIT is 0 and ST_UNDEFINED is 5, so default(EScaleType) is ST_UNIT, not ST_UNDEFINED.
    /// </summary>
    [TypeIdentifier("e4993182-d1a2-11d2-95b8-000000000000", "SelbeLiaLib.EScaleType")]
    public enum EScaleType
    {
        ST_UNIT,
        ST_INTERVAL,
        ST_DISCR,
        ST_ENUM,
        ST_INTERVALENUM,
        ST_UNDEFINED
    }
}
namespace SelbeLiaLib
{
    /// <summary>
    /// Numbered 0 to 8 in declaration order; umRuntime doubles as the default value.
    /// </summary>
    [TypeIdentifier("e4993182-d1a2-11d2-95b8-000000000000", "SelbeLiaLib.EUserMode")]
    public enum EUserMode
    {
        umRuntime,
        umDesign,
        umPrepareRuntime,
        umRollbackRuntime,
        umImitation,
        umPrepareImitation,
        umDebug,
        umPrepareDebug,
        umRollbackDebug
    }
}
namespace SelbeLiaLib
{
    /// <summary>
    /// Being IUnknown-based, calls bind by vtable slot in declaration order and the DispId values
    /// play no part; each property puts its getter slot before its setter, so moving or reordering
    /// members breaks the mapping.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [TypeIdentifier]
    [Guid("39735811-6D37-42DB-8EC5-651423A0E58D")]
    public interface IArchiveCommon
    {
        [DispId(1610678272)]
        object ObjectItem { [MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.IUnknown)] get; [param: In][param: MarshalAs(UnmanagedType.IUnknown)] [MethodImpl(MethodImplOptions.InternalCall)] set; }

        [DispId(1610678274)]
        double MaxSize { [MethodImpl(MethodImplOptions.InternalCall)] get; [param: In] [MethodImpl(MethodImplOptions.InternalCall)] set; }

        [DispId(1610678276)]
        double MaxTime { [MethodImpl(MethodImplOptions.InternalCall)] get; [param: In] [MethodImpl(MethodImplOptions.InternalCall)] set; }

        [DispId(1610678278)]
        double RealSize
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId(1610678279)]
        int RealTime
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId(1610678280)]
        int RuntimeMode
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        void FlushArchive([In] int lItemID);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void ClearArchiveContent([In] uint dwFlags);
    }
}
namespace SelbeLiaLib
{
    /// <summary>
    /// No InterfaceType is given, so the interop default of a dual interface applies; the get_
    /// members are ordinary methods here and keep their declared order for vtable binding.
    /// </summary>
    [ComImport]
    [TypeIdentifier]
    [Guid("B230FB3A-DB4F-4AEF-A794-AFE248AEF9F8")]
    public interface IDataArchive
    {
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        DateTime get_FirstItemTime([In] int lItemID);

        /// <summary>
        /// phHandle goes by reference, and the result is a raw pointer the caller must interpret.
        /// </summary>
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        IntPtr get_MomentValue([In] tagOPCHDA_TIME htTime, [In] ref uint phHandle, [In] short shTypeSearch);

        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        _FILETIME get_LastItemTime([In] int lItemID);

        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetItemChangesPeriod([In] int lItemID, [In] int nPeriod);

        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        long get_ItemDiffCurTime([In] int lItemID);

        [DispId(6)]
        _FILETIME CurrentTime
        {
            [DispId(6)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId(7)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetItemWriteMode([In] int lItemID, [In] EDataArchiveWriteMode Mode, [In] double dblDeadband, [In] double dblParam, [In] uint dwFlags);

        [DispId(8)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void WriteValue([In] int lItemID, [In] _FILETIME ftTimeStamp, [In][MarshalAs(UnmanagedType.Struct)] ref object pvarValue, [In] uint dwQuality, [In] uint dwFlags);

        [DispId(9)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ClearArchiveContentForItem([In] int lItemID, [In] uint dwFlags);
    }
}
namespace SelbeLiaLib
{
    /// <summary>
    /// Holds a Windows FILETIME, a 64-bit count of 100-nanosecond intervals since 1601 UTC, split
    /// in halves; the full value is ((ulong)dwHighDateTime &lt;&lt; 32) | dwLowDateTime, so high 1
    /// and low 0 gives 4294967296.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    [TypeIdentifier("e4993182-d1a2-11d2-95b8-000000000000", "SelbeLiaLib._FILETIME")]
    public struct _FILETIME
    {
        public uint dwLowDateTime;

        public uint dwHighDateTime;
    }
}
namespace SelbeLiaLib
{
    /// <summary>
    /// Under Pack = 4 a 64-bit process puts the fields at offsets 0, 4 and 12 for 20 bytes; 32-bit
    /// gives 0, 4 and 8 for 16 bytes. In OPC HDA a nonzero bString selects szTime over ftTime.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    [TypeIdentifier("e4993182-d1a2-11d2-95b8-000000000000", "SelbeLiaLib.tagOPCHDA_TIME")]
    public struct tagOPCHDA_TIME
    {
        public int bString;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string szTime;

        public _FILETIME ftTime;
    }
}
namespace OpcRcw.Hda
{
    /// <summary>
    /// Same layout as _FILETIME but with signed halves, so a low half above 2147483647 reads
    /// negative and needs an unchecked cast to uint before combining.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    [TypeIdentifier("1f1217ba-dee0-11d2-a5e5-000086339399", "OpcRcw.Hda.OPCHDA_FILETIME")]
    public struct OPCHDA_FILETIME
    {
        public int dwLowDateTime;

        public int dwHighDateTime;
    }
    /// <summary>
    /// The three pointers address native arrays of dwCount timestamps, qualities and values; on
    /// 64-bit they sit at offsets 12, 20 and 28 under Pack = 4.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    [TypeIdentifier("1f1217ba-dee0-11d2-a5e5-000086339399", "OpcRcw.Hda.OPCHDA_ITEM")]
    public struct OPCHDA_ITEM
    {
        public int hClient;

        public int haAggregate;

        public int dwCount;

        public IntPtr pftTimeStamps;

        public IntPtr pdwQualities;

        public IntPtr pvDataValues;
    }
    [TypeIdentifier("1f1217ba-dee0-11d2-a5e5-000086339399", "OpcRcw.Hda.OPCHDA_OPERATORCODES")]
    public enum OPCHDA_OPERATORCODES
    {
        OPCHDA_EQUAL = 1,
        OPCHDA_LESS,
        OPCHDA_LESSEQUAL,
        OPCHDA_GREATER,
        OPCHDA_GREATEREQUAL,
        OPCHDA_NOTEQUAL
    }
    /// <summary>
    /// Numbering starts at 1, so a zero default is not a named status.
    /// </summary>
    [TypeIdentifier("1f1217ba-dee0-11d2-a5e5-000086339399", "OpcRcw.Hda.OPCHDA_SERVERSTATUS")]
    public enum OPCHDA_SERVERSTATUS
    {
        OPCHDA_UP = 1,
        OPCHDA_DOWN,
        OPCHDA_INDETERMINATE
    }
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    [TypeIdentifier("1f1217ba-dee0-11d2-a5e5-000086339399", "OpcRcw.Hda.OPCHDA_TIME")]
    public struct OPCHDA_TIME
    {
        public int bString;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string szTime;

        public OPCHDA_FILETIME ftTime;
    }
    /// <summary>
    /// Values are distinct powers of two (OPCHDA_REPLACECAP is 2 by implicit increment), so
    /// capabilities combine with bitwise OR and are tested with AND.
    /// </summary>
    [TypeIdentifier("1f1217ba-dee0-11d2-a5e5-000086339399", "OpcRcw.Hda.OPCHDA_UPDATECAPABILITIES")]
    public enum OPCHDA_UPDATECAPABILITIES
    {
        OPCHDA_INSERTCAP = 1,
        OPCHDA_REPLACECAP,
        OPCHDA_INSERTREPLACECAP = 4,
        OPCHDA_DELETERAWCAP = 8,
        OPCHDA_DELETEATTIMECAP = 16
    }
}
