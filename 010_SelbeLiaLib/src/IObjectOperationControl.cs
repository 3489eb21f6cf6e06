/*
 * Declares a vtable-only COM interface, marked OLE Automation compatible, through which a caller
 * signals insertion into a project and asks whether a tree operation on a target is allowed.
 */
namespace SelbeLiaLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport,
     Guid("6A79EC7E-E83A-4509-86FB-73B28D1693B1"),
     InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
     TypeLibType(TypeLibTypeFlags.FOleAutomation)]
    public interface IObjectOperationControl
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnInsertInProject();
        /// <summary>
        /// The bool result uses the default 4-byte Win32 BOOL marshalling, so any nonzero native
        /// value reads as true.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool CanPerformOperation([In] ETreeOperationCode nOperation, [In, MarshalAs(UnmanagedType.BStr)] string bstrTargetCLSID, [In, MarshalAs(UnmanagedType.Interface)] ITreeObject pTargetItem);
    }
}
