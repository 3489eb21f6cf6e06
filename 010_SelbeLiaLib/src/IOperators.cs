/*
 * Declares a dual COM interface for operator records, each with a name, id, post id, worktime and
 * password passed as BSTRs. Entries are added with AddOper or AddOperEx and read back by name with
 * GetOper or GetOperEx; the Ex pair carries extra fields such as old passwords, a password change
 * time and lock and reset flags. Member order and DispIds must stay as they are for vtable and
 * IDispatch binding.
 */
namespace SelbeLiaLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("8AB11B6D-7395-4084-9C20-73353CA6A6DD"), TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IOperators
    {
        /// <summary>
        /// Takes a post id and returns an untyped IUnknown that the caller must cast.
        /// </summary>
        [return: MarshalAs(UnmanagedType.IUnknown)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)]
        object EnumOperNames([In] int nPostID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(4)]
        void GetOper([In, MarshalAs(UnmanagedType.BStr)] string bstrOper, out int plID, out int pnPostID, [MarshalAs(UnmanagedType.BStr)] out string pbstrWorktime, [MarshalAs(UnmanagedType.BStr)] out string pbstrPassword);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(5)]
        void RemoveAll();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(7)]
        void AddOper([In, MarshalAs(UnmanagedType.BStr)] string bstrName, [In] int lID, [In] int nPostID, [In, MarshalAs(UnmanagedType.BStr)] string bstrWorktime, [In, MarshalAs(UnmanagedType.BStr)] string bstrPassword);
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(8)]
        string ItemByID([In] int nID);
        /// <summary>
        /// pdateTimeChangedPassword crosses as an OLE Automation DATE by default, and the two bool
        /// outputs cross as 4-byte Win32 BOOLs.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(9)]
        void GetOperEx([In, MarshalAs(UnmanagedType.BStr)] string bstrOper, out int plID, out int pnPostID, [MarshalAs(UnmanagedType.BStr)] out string pbstrWorktime, [MarshalAs(UnmanagedType.BStr)] out string pbstrPassword, [MarshalAs(UnmanagedType.BStr)] out string pbstrOldPasswords, out DateTime pdateTimeChangedPassword, out bool bIsResetPassword, out bool pbIsLocked, [MarshalAs(UnmanagedType.BStr)] out string pbstrUserInfo);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(10)]
        void AddOperEx([In, MarshalAs(UnmanagedType.BStr)] string bstrName, [In] int lID, [In] int nPostID, [In, MarshalAs(UnmanagedType.BStr)] string bstrWorktime, [In, MarshalAs(UnmanagedType.BStr)] string bstrPassword, [In, MarshalAs(UnmanagedType.BStr)] string bstrOldPasswords, [In] DateTime dateTimeChangedPassword, [In] bool bIsResetPassword, [In] bool bIsLocked, [In, MarshalAs(UnmanagedType.BStr)] string bstrUserInfo);
    }
}
