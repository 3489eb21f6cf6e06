using System.Runtime.InteropServices;
using SelbeLiaLib;

namespace SelbeLia.Interfaces
{
    /// <summary>
    /// Интерфейс CSV-архива данных
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("F5910B8E-8AE7-402E-82E8-118D8B3BA9FF")]
    public interface ICsvDataFileProviderNet
    {
        /// <summary>
        /// Возвращает список колонок архива
        /// </summary>
        /// <param name="pnCount"></param>
        /// <param name="ppColumns"></param>
        void Columns(out int pnCount, 
          [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)]
      out ICsvDataFileColumn[] ppColumns);
    }
}
