/*
 * Declares the managed view of a COM dual interface for a dialog that holds a repeat type and a
 * time, exposes two read-only text properties, and shows itself over a parent window. Because the
 * interface is dual, callers can bind through the vtable, whose slot order follows the declaration
 * order here, or through IDispatch using the DispIds.
 */
namespace SelbeLiaLib
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.CustomMarshalers;

    [ComImport()]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible)]
    [Guid("55015897-AAAD-4CCF-83FC-000475ACC503")]
    public interface IRepeatDlg
    {
        [ComAliasName("SelbeLiaLib.RepeatType")]
        [DispId(1)]
        RepeatType Type { [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] [return: ComAliasName("SelbeLiaLib.RepeatType")] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] [param: In, ComAliasName("SelbeLiaLib.RepeatType")] set; }

        [DispId(2)]
        DateTime Time { [MethodImpl(MethodImplOptions.InternalCall), DispId(2)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(2)] [param: In] set; }

        /// <summary>
        /// The parent window handle crosses as a 32-bit int, as the OLE_HANDLE alias declares.
        /// </summary>
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool ShowDialog([In, ComAliasName("stdole.OLE_HANDLE")] int wndParent);

        [DispId(4)]
        string TypeDescr
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(4)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId(5)]
        string Value
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(5)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
    }
}
