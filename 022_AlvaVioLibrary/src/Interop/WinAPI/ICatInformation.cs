using System;
using System.Runtime.InteropServices;

namespace AlvaVio.Library.Interop.WinAPI
{

    /// <summary>
    /// Same IID as the other ICatInformation; here failures throw, and results come back through
    /// out parameters.
    /// </summary>
    [ComImport]
    [Guid("0002E013-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ICatInformation
    {
        //returns an enumerator for the categories explicitly registered in the registry
        void EnumCategories(
            int lcid,
            out IntPtr ppenumCategoryInfo
        );

        //returns the description of the category given it's CATID, in the requested language.
        void GetCategoryDesc(
            ref Guid rcatid,
            int lcid,
            [Out, MarshalAs(UnmanagedType.LPWStr)]
    out string pszDesc
        );

        //returns an enumerator to the classes that implement all the existing categories from the first group and don't implement
        //all the categories from the second group.
        void EnumClassesOfCategories(
            uint cImplemented,
            [In, MarshalAs(UnmanagedType.LPArray)]
            Guid[] rgcatidImpl,
            uint cRequired,
            [In, MarshalAs(UnmanagedType.LPArray)]
            Guid[] rgcatidReq,
            [Out, MarshalAs(UnmanagedType.Interface)]
            out IEnumGUID ppenumClsid);
        //returns true if the class with the passed id implements all the existing categories from the first group and doesn't
        //implement all the categories from the second group.
        void IsClassOfCategories(
            [In] ref Guid rclsid,
            uint cImplemented,
            [In, MarshalAs(UnmanagedType.LPArray)]
            Guid[] rgcatidImpl,
            uint cRequired,
            [In, MarshalAs(UnmanagedType.LPArray)]
            Guid[] rgcatidReq
            );

        // This function retrieves an enumerator to the component categories that
        // are explicitly *implemented* by the class.  ID's enumerated by
        // the returned enumerator will be a subset of those registered creating
        // CATID_StdCategory category.
        void EnumImplCategoriesOfClass(
            [In] ref Guid rclsid,
            [Out, MarshalAs(UnmanagedType.Interface)]
            out IEnumGUID ppenumCatid
            );

        // This function retrieves an enumerator to the component categories that
        // are *required* by a class.  ID's enumerated by the returned enumerator will
        // be a subset of those registered creating CATID_StdCategory component category.
        void EnumReqCategoriesOfClass(
            [In] ref Guid rclsid,
           [Out, MarshalAs(UnmanagedType.Interface)]
            out IEnumGUID ppenumCatid
            );

    }
}
