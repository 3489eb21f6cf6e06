/*
 * Declares a dual COM interface that holds a formula string and parses formulas, reporting results
 * through ref parameters.
 */
namespace SelbeLiaLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport,
     Guid("36953D81-1E82-40A4-BC46-F717447AD76F"),
     TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual),
     InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IParserFB
    {
        [DispId(1)]
        string formula
        {
            [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }
        /// <summary>
        /// pvt is a 16-bit unsigned value, and both it and pErr are passed by ref so the callee can
        /// write back; the formula getter and setter each take a vtable slot ahead of this method.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)]
        void ParseFormula([MarshalAs(UnmanagedType.BStr)] string bstrFormula, ref ushort pvt, ref int pErr);
    }
}
