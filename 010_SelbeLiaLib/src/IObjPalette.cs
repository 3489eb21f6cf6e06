/*
 * Declares the managed view of a dual COM interface for palette entries, object libraries and OPC
 * server lists, so .NET code can call the native object behind it. Early-bound calls go through
 * the vtable in the order the members are listed, and late-bound calls go through IDispatch by
 * DispId, so reordering members or changing a DispId breaks binding. PreserveSig is not set, so a
 * failing HRESULT from any member surfaces as a COMException instead of a return code. Strings
 * cross as BSTRs, and objects come back as raw IUnknown or IDispatch references that callers must
 * cast themselves.
 */
namespace SelbeLiaLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsDual), Guid("D1941D29-E08C-11D2-95E6-000000000000"), TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
    public interface IObjPalette
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(4)]
        void InsertionMade();
        [return: MarshalAs(UnmanagedType.IUnknown)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(6)]
        object EnumCategoryObjects([In, MarshalAs(UnmanagedType.BStr)] string bstrCatName);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(7)]
        void GetObjectData([In, MarshalAs(UnmanagedType.BStr)] string bstrObjName, [MarshalAs(UnmanagedType.BStr)] out string pbstrObjString, [MarshalAs(UnmanagedType.IDispatch)] out object ppMainIcon, [MarshalAs(UnmanagedType.IDispatch)] out object ppSelectionIcon, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string bstrHelpFile);
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(8)]
        string GetObjectHelp([In, MarshalAs(UnmanagedType.BStr)] string bstrObjName);
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(9)]
        object GetObject([In, MarshalAs(UnmanagedType.BStr)] string bstrObjName);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(10)]
        void SetupAndGetCursor([MarshalAs(UnmanagedType.IDispatch)] out object ppNewCursor);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(11)]
        void AddOPC([In, MarshalAs(UnmanagedType.BStr)] string bstrCLSID, [In, MarshalAs(UnmanagedType.BStr)] string bstrName);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(12)]
        void AddToLibrary([In, MarshalAs(UnmanagedType.BStr)] string bstrName, [In, MarshalAs(UnmanagedType.BStr)] string bstrTooltip, [In] short sRootType, [In, MarshalAs(UnmanagedType.BStr)] string bstrCLSID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(14)]
        void IsItemInLibrary([In, MarshalAs(UnmanagedType.BStr)] string bstrLibrary, [In, MarshalAs(UnmanagedType.BStr)] string bstrItem);
        [return: MarshalAs(UnmanagedType.IUnknown)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(15)]
        object EnumOPCServers();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10)]
        void SetOPCServers([In, MarshalAs(UnmanagedType.IUnknown)] object pUnkEnum);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x11)]
        void CreateLibrary();
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x13)]
        string get_LibraryName([In] int nIndex);
        [return: MarshalAs(UnmanagedType.IUnknown)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x15)]
        object EnumOPCServersForBrowser();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x16)]
        void GetObjectIcons([In, MarshalAs(UnmanagedType.BStr)] string bstrObjectName, [Out, MarshalAs(UnmanagedType.Interface)] out IStream ppMainIcon, [Out, MarshalAs(UnmanagedType.Interface)] out IStream ppSelectionIcon);
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x17)]
        string GetObjectName();
    }
}
