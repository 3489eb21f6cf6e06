/*
 * Declares a dual COM interface over a two-level type catalogue. TypesCount gives the number of
 * types, and GetType names one and reports through an int whether it has subtypes.
 * get_SubTypesCount counts a type's subtypes, and GetSubType returns one subtype's name together
 * with a string and an int ID.
 */
namespace SelbeLiaLib
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("52D6939F-0DA0-43EE-8B3D-7E78376E9F4E"), TypeLibType(0x1040), ComImport]
    public interface IDocTypes
    {
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
        void GetSubType([In] int lType, [In] int lSubType, [MarshalAs(UnmanagedType.BStr)] out string pbstrName, [MarshalAs(UnmanagedType.BStr)] out string pbstrTypeID, out int pnTypeID);
        /// <summary>
        /// The subtype flag comes back as an int, not a bool.
        /// </summary>
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
        void GetType([In] int lType, out int pbHasSubTypes, [MarshalAs(UnmanagedType.BStr)] out string pbstrName);

        int TypesCount
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        int get_SubTypesCount([In] int lType);
    }
}
