/*
 * Declares an IUnknown COM interface that reports a count and hands back RIGHT_DEF data as a raw
 * pointer; ComConversionLoss flags that the type library signature could not be mapped exactly.
 */
namespace SelbeLiaLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("C2AD12B6-6ED2-4E6A-B265-A216640B000F"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComConversionLoss]
    public interface IObjectRightList
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetRights(out int plCount, [Out, ComAliasName("SelbeLiaLib.RIGHT_DEF")] IntPtr pprgRights);
    }
}
