using System;
using System.Runtime.InteropServices;
using AlvaVio.Library.Interop.WinAPI;

namespace SelbeLia.Interfaces
{
    /// <summary>
    /// API для отладчика сервера БД.
    /// </summary>
    [Guid("FCBCC312-9231-4125-9D85-B6B1F6F955C4")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDebugManager
    {
        /// <summary>
        /// Вызывается при входе в метод для трассировки.
        /// </summary>
        /// <param name="wszMethodName">Имя метода.</param>
        /// <param name="piUnkObj">Объект на котором вызывается метод.</param>
        /// <remarks>Включается как DEBUG_MANAGER_TRACK_ENTER_METHOD, 
        /// по умолчанию DEFAULT_TRACK_ENTER_METHOD.</remarks>
        void EnterMethod(
          [MarshalAs(UnmanagedType.LPWStr)] 
          string wszMethodName,
          [MarshalAs(UnmanagedType.IUnknown)]
          object piUnkObj);

        /// <summary>
        /// Вызывается при выходе из метода для трассировки.
        /// </summary>
        /// <remarks>Включается как DEBUG_MANAGER_TRACK_ENTER_METHOD, 
        /// по умолчанию DEFAULT_TRACK_ENTER_METHOD.</remarks>
        void LeaveMethod();

        /// <summary>
        /// Вызывается когда надо сделать дамп вследствии ошибки.
        /// </summary>
        /// <param name="hr">Код ошибки.</param>
        /// <param name="bstrDescr">Дополнительное информационное сообщение.</param>
        /// <param name="piDumpObject">Объект сделавший дамп.</param>
        /// <param name="dwFlags">Режим вывода ошибки.</param>
        void Error(
          Int32 hr,
          String bstrDescr,
          [MarshalAs(UnmanagedType.IUnknown)]
          object piDumpObject,
          UInt32 dwFlags);

        /// <summary>
        /// Инициализация менеджера отладки.
        /// </summary>
        /// <param name="bstrLogFolder">Папка в которой сохраняются дампы.</param>
        void Init(String bstrLogFolder);

        /// <summary>
        /// Создает дамп объекта.
        /// </summary>
        /// <param name="bstrFileName">Имя файла дампа.</param>
        /// <param name="bstrDescr">Описание дампа, которое будет показано в менеджере.</param>
        /// <param name="piDumpObject">Объект для сброса дампа, должен поддерживать IMsDumpForDebug. Если
        /// NULL, то надо сбросить дамп установленного объекта (ef_use_dump_object в случае Error()).</param>
        /// <param name="dwFlags">Флаги на случай расширения.</param>
        void Dump(
          String bstrFileName,
          String bstrDescr,
          [MarshalAs(UnmanagedType.IUnknown)]
          object piDumpObject,
          UInt32 dwFlags);

        /// <summary>
        /// Устанавливает объект для последующего дампа. Флаги на
        /// случай расширения интерфейса.
        /// </summary>
        /// <param name="piDumpObject"></param>
        /// <param name="dwFlags"></param>
        void SetDumpObject(
          [MarshalAs(UnmanagedType.IUnknown)]
          object piDumpObject,
          UInt32 dwFlags);

        /// <summary>
        /// Читает объекта для последующего дампа, флаги на
        /// случай расширения интерфейса.
        /// </summary>
        /// <param name="ppDumpObject"></param>
        void GetDumpObject(
          [MarshalAs(UnmanagedType.IUnknown)]
          out object ppDumpObject);

        /// <summary>
        /// Устанавливает состояние менеджера отладки.
        /// </summary>
        /// <param name="bEnable">Включен(TRUE)/выключен(FALSE).</param>
        /// <param name="nMaxDumpCount">Максимальное количество одновременно хранящихся файлов дампов</param>
        void SetState(
          UInt32 bEnable,
          Int32 nMaxDumpCount);

        /// <summary>
        /// Показывает окно виджета менеджера отладки.
        /// </summary>
        void Enable();

        /// <summary>
        /// Сбрасывает состояние виджета менеджера отладки.
        /// </summary>
        void Reset();
    }
}
