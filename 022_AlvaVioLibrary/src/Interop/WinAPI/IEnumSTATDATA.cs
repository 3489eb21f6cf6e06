using System;
using System.Runtime.InteropServices;
using STATDATA = System.Runtime.InteropServices.ComTypes.STATDATA;


namespace AlvaVio.Library.Interop.WinAPI
{
    /// <summary>
    /// Этот интерфейс создается и возвращается в результате вызова IDataObject::EnumAdvise.
    /// Элемент используется клиентом, который подписан на получение информации обновления данных,
    /// узнать о текущем рекламных соединений на объект данных.
    /// </summary>
    [ComImport]
    [Guid("00000105-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEnumSTATDATA
    {
        /// <summary>
        /// Next returns one STATDATA per call; a failure throws an exception because there is no
        /// PreserveSig.
        /// </summary>
        void Next([MarshalAs(UnmanagedType.U4)] Int32 celt, out STATDATA rgelt, [MarshalAs(UnmanagedType.LPArray)] out Int32[] pceltFetched);

        void Skip([MarshalAs(UnmanagedType.U4)] Int32 celt);
        void Reset();

        void Clone([MarshalAs(UnmanagedType.LPArray)] out IEnumSTATDATA[] ppenum);
    }
}
