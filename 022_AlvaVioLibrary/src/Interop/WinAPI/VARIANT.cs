using System;
using System.Runtime.InteropServices;

namespace AlvaVio.Library.Interop.WinAPI
{
    /// <summary>
    /// COM VARIANT in its native layout (type tag and data), for structures and arrays passed to
    /// COM by pointer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct VARIANT
    {
        /// <summary>
        /// VARTYPE codes (VT_*).
        /// </summary>
        public enum VariantType : ushort
        {
            VT_EMPTY = 0,
            VT_NULL = 1,
            VT_I2 = 2,
            VT_I4 = 3,
            VT_R4 = 4,
            VT_R8 = 5,
            VT_CY = 6,
            VT_DATE = 7,
            VT_BSTR = 8,
            VT_DISPATCH = 9,
            VT_ERROR = 10,
            VT_BOOL = 11,
            VT_VARIANT = 12,
            VT_UNKNOWN = 13,
            VT_DECIMAL = 14,
            VT_I1 = 16,
            VT_UI1 = 17,
            VT_UI2 = 18,
            VT_UI4 = 19,
            VT_I8 = 20,
            VT_UI8 = 21,
            VT_INT = 22,
            VT_UINT = 23,
            VT_ARRAY = 0x2000,
            VT_BYREF = 0x4000
        }

        public ushort vt;
        public ushort wReserved1;
        public ushort wReserved2;
        public ushort wReserved3;
        public IntPtr data1;
        public IntPtr data2;

        public static readonly int StructSize = Marshal.SizeOf(typeof(VARIANT));

        [DllImport("oleaut32.dll")]
        private static extern int VariantClear(IntPtr pvarg);

        /// <summary>
        /// VARIANT с копией значения (строки и объекты COM принадлежат ему, см. Clear).
        /// </summary>
        public static VARIANT FromObject(object value)
        {
            var buffer = Marshal.AllocCoTaskMem(StructSize);
            try
            {
                Marshal.GetNativeVariantForObject(value, buffer);
                return (VARIANT) Marshal.PtrToStructure(buffer, typeof(VARIANT));
            }
            finally
            {
                Marshal.FreeCoTaskMem(buffer);
            }
        }

        public object ToObject()
        {
            var buffer = Marshal.AllocCoTaskMem(StructSize);
            try
            {
                Marshal.StructureToPtr(this, buffer, false);
                return Marshal.GetObjectForNativeVariant(buffer);
            }
            finally
            {
                Marshal.FreeCoTaskMem(buffer);
            }
        }

        /// <summary>
        /// Освобождает то, чем владеет VARIANT (VariantClear), и делает его пустым.
        /// </summary>
        public void Clear()
        {
            var buffer = Marshal.AllocCoTaskMem(StructSize);
            try
            {
                Marshal.StructureToPtr(this, buffer, false);
                VariantClear(buffer);
                this = (VARIANT) Marshal.PtrToStructure(buffer, typeof(VARIANT));
            }
            finally
            {
                Marshal.FreeCoTaskMem(buffer);
            }
        }
    }
}
