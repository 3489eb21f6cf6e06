using System;
using System.Runtime.InteropServices;

namespace FB.TreeStruct
{
#pragma warning disable 618
  /// <summary>
  /// Хранилище OLE (IStorage) в той мере, в какой им пользуется VavFolder: первые два метода
  /// интерфейса, в порядке таблицы методов.
  /// </summary>
  [ComImport]
  [Guid("0000000B-0000-0000-C000-000000000046")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IStorage
  {
    [return: MarshalAs(UnmanagedType.Interface)]
    UCOMIStream CreateStream([In, MarshalAs(UnmanagedType.LPWStr)] string pwcsName, [In] int grfMode, [In] int reserved1, [In] int reserved2);

    [return: MarshalAs(UnmanagedType.Interface)]
    UCOMIStream OpenStream([In, MarshalAs(UnmanagedType.LPWStr)] string pwcsName, [In] IntPtr reserved1, [In] int grfMode, [In] int reserved2);
  }

  /// <summary>
  /// Объект, хранящий свое состояние в хранилище OLE (IPersistStorage).
  /// </summary>
  [ComImport]
  [Guid("0000010A-0000-0000-C000-000000000046")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IPersistStorage
  {
    void GetClassID(out Guid pClassID);

    [PreserveSig]
    int IsDirty();

    void InitNew([In, MarshalAs(UnmanagedType.Interface)] IStorage pstg);

    void Load([In, MarshalAs(UnmanagedType.Interface)] IStorage pstg);

    void Save([In, MarshalAs(UnmanagedType.Interface)] IStorage pStgSave, [In] int fSameAsLoad);

    void SaveCompleted([In, MarshalAs(UnmanagedType.Interface)] IStorage pStgNew);

    void HandsOffStorage();
  }
#pragma warning restore 618
}
