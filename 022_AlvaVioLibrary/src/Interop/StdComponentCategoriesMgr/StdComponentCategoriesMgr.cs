using System;
using System.Linq;
using System.Runtime.InteropServices;


namespace AlvaVio.Library.Interop.StdComponentCategoriesMgr
{
    /// <summary>
    /// Method order has to follow the COM vtable; this copy returns its results directly instead of
    /// through out parameters.
    /// </summary>
    [ComImport]
    [Guid("0002E013-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ICatInformation
    {
        //returns an enumerator for the categories explicitly registered in the registry
        [return: MarshalAs(UnmanagedType.Interface)]
        IEnumCATEGORYINFO EnumCategories([In] uint lcid);

        //returns the description of the category given it's CATID, in the requested language.
        [return: MarshalAs(UnmanagedType.LPWStr)]
        string GetCategoryDesc([In] ref Guid rcatid, [In] uint lcid);

        //returns an enumerator to the classes that implement all the existing categories from the first group and don't implement
        //all the categories from the second group.
        [return: MarshalAs(UnmanagedType.Interface)]
        IEnumGUID EnumClassesOfCategories([In] uint cImplemented, [In] Guid[] rgcatidImpl, [In] uint cRequired, [In] Guid[] rgcatidReq);

        //returns true if the class with the passed id implements all the existing categories from the first group and doesn't
        //implement all the categories from the second group.
        [PreserveSig]
        int IsClassOfCategories([In] ref Guid rclsid, [In] uint cImplemented, [In] Guid[] rgcatidImpl, [In] uint cRequired,
                                  [In] Guid[] rgcatidReq);

        // This function retrieves an enumerator to the component categories that
        // are explicitly *implemented* by the class.  ID's enumerated by
        // the returned enumerator will be a subset of those registered creating
        // CATID_StdCategory category.
        [return: MarshalAs(UnmanagedType.Interface)]
        IEnumGUID EnumImplCategoriesOfClass([In] ref Guid rclsid);

        // This function retrieves an enumerator to the component categories that
        // are *required* by a class.  ID's enumerated by the returned enumerator will
        // be a subset of those registered creating CATID_StdCategory component category.
        [return: MarshalAs(UnmanagedType.Interface)]
        IEnumGUID EnumReqCategoriesOfClass([In] ref Guid rclsid);
    }

    /// <summary>
    /// Next returns its HRESULT so that S_FALSE at the end of the list does not throw an exception.
    /// </summary>
    [ComImport]
    [Guid("0002E011-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEnumCATEGORYINFO
    {
        /// <summary>
        /// SizeParamIndex 0 makes celt the array length, so rgelt must have at least celt elements.
        /// </summary>
        [PreserveSig]
        int Next([In] uint celt, [Out] [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] CATEGORYINFO[] rgelt, out uint pceltFetched);

        /// <summary>
        /// Returns S_FALSE when fewer than celt items could be skipped.
        /// </summary>
        [PreserveSig]
        int Skip([In] uint celt);

        void Reset();

        [return: MarshalAs(UnmanagedType.Interface)]
        IEnumCATEGORYINFO Clone();
    }

    /// <summary>
    /// Same IID as the other IEnumGUID in the WinAPI namespace; the two differ only in how they
    /// marshal parameters.
    /// </summary>
    [ComImport]
    [Guid("0002E000-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEnumGUID
    {
        /// <summary>
        /// Caller allocates rgelt with celt slots; pceltFetched reports how many were filled.
        /// </summary>
        [PreserveSig]
        int Next([In] uint celt, [Out] [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] Guid[] rgelt, out uint pceltFetched);
        [PreserveSig]
        int Skip([In] uint celt);

        void Reset();

        [return: MarshalAs(UnmanagedType.Interface)]
        IEnumGUID Clone();
    }
}
