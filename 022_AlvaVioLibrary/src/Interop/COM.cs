using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace AlvaVio.Library.Interop
{
    /// <summary>
    /// Работа с объектами и данными COM: типы VARIANT, перечислители, потоки, массивы структур
    /// в неуправляемой памяти (освобождает получатель, Marshal.FreeCoTaskMem).
    /// </summary>
    public static class COM
    {
        [ComImport]
        [Guid("00000100-0000-0000-C000-000000000046")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IEnumUnknown
        {
            [PreserveSig]
            int Next(uint celt, [MarshalAs(UnmanagedType.IUnknown)] out object rgelt, out uint pceltFetched);

            [PreserveSig]
            int Skip(uint celt);

            void Reset();

            void Clone(out IEnumUnknown ppenum);
        }

        private static readonly Dictionary<Type, VarEnum> s_varTypes = new Dictionary<Type, VarEnum>
        {
            { typeof(bool), VarEnum.VT_BOOL },
            { typeof(sbyte), VarEnum.VT_I1 },
            { typeof(byte), VarEnum.VT_UI1 },
            { typeof(short), VarEnum.VT_I2 },
            { typeof(ushort), VarEnum.VT_UI2 },
            { typeof(int), VarEnum.VT_I4 },
            { typeof(uint), VarEnum.VT_UI4 },
            { typeof(long), VarEnum.VT_I8 },
            { typeof(ulong), VarEnum.VT_UI8 },
            { typeof(float), VarEnum.VT_R4 },
            { typeof(double), VarEnum.VT_R8 },
            { typeof(decimal), VarEnum.VT_DECIMAL },
            { typeof(DateTime), VarEnum.VT_DATE },
            { typeof(string), VarEnum.VT_BSTR },
            { typeof(object), VarEnum.VT_VARIANT }
        };

        /// <summary>
        /// Код VARIANT для типа; неизвестный тип дает NotSupportedException (throwOnUnknown) или VT_EMPTY.
        /// </summary>
        public static VarEnum GetVarTypeFromType(Type type, bool throwOnUnknown)
        {
            VarEnum result;
            if (type != null && s_varTypes.TryGetValue(type, out result))
                return result;
            if (throwOnUnknown)
                throw new NotSupportedException("Тип " + type + " не поддерживается в VARIANT");
            return VarEnum.VT_EMPTY;
        }

        /// <summary>
        /// Как GetVarTypeFromType, но отсутствующий тип (null) дает VT_EMPTY.
        /// </summary>
        public static VarEnum GetVarTypeFromTypeWithNull(this Type type)
        {
            return type == null ? VarEnum.VT_EMPTY : GetVarTypeFromType(type, true);
        }

        /// <summary>
        /// Тип по коду VARIANT; VT_EMPTY дает null.
        /// </summary>
        public static Type GetTypeFromVarType(this int vt)
        {
            if (vt == (int) VarEnum.VT_EMPTY)
                return null;
            if (vt == (int) VarEnum.VT_INT)
                return typeof(int);
            if (vt == (int) VarEnum.VT_UINT)
                return typeof(uint);
            foreach (var pair in s_varTypes)
                if ((int) pair.Value == vt)
                    return pair.Key;
            throw new NotSupportedException("Тип VARIANT " + vt + " не поддерживается");
        }

        /// <summary>
        /// Все элементы перечислителя IEnumUnknown.
        /// </summary>
        public static object[] EnumUnknown2Array(object enumerator)
        {
            var result = new List<object>();
            var enumUnknown = (IEnumUnknown) enumerator;
            object item;
            uint fetched;
            while (enumUnknown.Next(1, out item, out fetched) == 0 && fetched == 1)
                result.Add(item);
            return result.ToArray();
        }

        /// <summary>
        /// Все элементы перечислителя IEnumVARIANT.
        /// </summary>
        public static object[] EnumVar2Array(this object enumerator)
        {
            var result = new List<object>();
            var enumVariant = (IEnumVariant) enumerator;
            var buffer = Marshal.AllocCoTaskMem(WinAPI.VARIANT.StructSize);
            try
            {
                uint fetched;
                while (enumVariant.Next(1, buffer, out fetched) == 0 && fetched == 1)
                {
                    result.Add(Marshal.GetObjectForNativeVariant(buffer));
                    var variant = (WinAPI.VARIANT) Marshal.PtrToStructure(buffer, typeof(WinAPI.VARIANT));
                    variant.Clear();
                }
            }
            finally
            {
                Marshal.FreeCoTaskMem(buffer);
            }
            return result.ToArray();
        }

#pragma warning disable 618
        /// <summary>
        /// Содержимое потока COM (с его начала) в MemoryStream.
        /// </summary>
        public static MemoryStream ComStream2Stream(UCOMIStream comStream)
        {
            var result = new MemoryStream();
            comStream.Seek(0, 0, IntPtr.Zero);
            var buffer = new byte[4096];
            var readPtr = Marshal.AllocCoTaskMem(sizeof(int));
            try
            {
                while (true)
                {
                    comStream.Read(buffer, buffer.Length, readPtr);
                    var read = Marshal.ReadInt32(readPtr);
                    if (read <= 0)
                        break;
                    result.Write(buffer, 0, read);
                }
            }
            finally
            {
                Marshal.FreeCoTaskMem(readPtr);
            }
            result.Position = 0;
            return result;
        }
#pragma warning restore 618

        public static IntPtr MarshalInt32s(int[] values)
        {
            var ptr = Marshal.AllocCoTaskMem(sizeof(int) * Math.Max(1, values.Length));
            Marshal.Copy(values, 0, ptr, values.Length);
            return ptr;
        }

        public static IntPtr MarshalStructArrayToPtr<T>(T[] items) where T : struct
        {
            var size = Marshal.SizeOf(typeof(T));
            var ptr = Marshal.AllocCoTaskMem(size * Math.Max(1, items.Length));
            for (var i = 0; i < items.Length; i++)
                Marshal.StructureToPtr(items[i], new IntPtr(ptr.ToInt64() + i * size), false);
            return ptr;
        }

        public static T[] MarshalPtrToStructArray<T>(int count, IntPtr ptr) where T : struct
        {
            var size = Marshal.SizeOf(typeof(T));
            var result = new T[count];
            for (var i = 0; i < count; i++)
                result[i] = (T) Marshal.PtrToStructure(new IntPtr(ptr.ToInt64() + i * size), typeof(T));
            return result;
        }
    }
}
