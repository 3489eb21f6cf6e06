using AlvaVio.Library.Types;
using System;

namespace SelbeLia.Hlp.Archive
{
  /// <summary>
  /// Read takes at most maxValues values from the interval. bounds requests the boundary points,
  /// and scanOtherLayers lets the read fall back from prefferedLayer to other layers within
  /// timeOut.
  /// </summary>
  public interface IArchiveItem
  {
    PinValue[] Read(Interval interval, bool bounds, int maxValues, int prefferedLayer, bool scanOtherLayers, TimeSpan timeOut);
    /// <summary>
    /// Appends values after the existing data, so values are expected to be no earlier than
    /// LastTime.
    /// </summary>
    void WriteToEnd(PinValue[] values);

    /// <summary>
    /// Возвращает время, указывающее, когда начинаются данные в этом элементе.
    /// </summary>
    System.DateTime FirstTime { get; }

    /// <summary>
    /// Возвращает время, указывающее, когда заканчиваются данные в этом элементе.
    /// </summary>
    System.DateTime LastTime { get; }

    /// <summary>
    /// Добавляет запрос для предварительного скачивания в кэш
    /// </summary>
    /// <param name="interval">Интервал для предварительного скачивания</param>
    /// <param name="bounds">Читать граничные данные</param>
    /// <param name="prefferedLayer">Предпочтительный слой для скачивания</param>
    /// <param name="scanOtherLayers">Сканировать ли другие слои</param>
    /// <param name="timeOut">Время ожидания</param>
    /// <returns>Успешно ли обработан запрос</returns>
    bool AddRequest(Interval interval, bool bounds, int prefferedLayer, bool scanOtherLayers, TimeSpan timeOut);

    /// <summary>
    /// Запись значения в архив. 
    /// </summary>
    /// <param name="value"></param>
    void Write(PinValue value);

    /// <summary>
    /// Запрос на скачивание данных
    /// </summary>
    /// <param name="period"></param>
    void RequestData(TimeSpan period);

    /// <summary>
    /// Стереть все данные одного элемента
    /// </summary>
    void ClearData();

    /// <summary>
    /// Тип данных значений
    /// </summary>
    System.Type ValueType { get; }
  };

  /// <summary>
  /// Описывает объект архива, чтобы идентифицировать его для 
  /// получения данных.
  /// </summary>
  public interface IArchiveItemHandle
  {
    /// <summary>
    /// Идентификатор элемента
    /// </summary>
    int ItemID { get; }

    /// <summary>
    /// Объект-владелец
    /// </summary>
    ITreeObjectHlp HostItem { get; }

    /// <summary>
    /// Идентификатор объекта в пределах дирректории
    /// </summary>
    string UniqueID { get; }

    /// <summary>
    /// Полный идентификатор объекта
    /// </summary>
    string FullId { get; }

    /// <summary>
    /// Тип данных значений
    /// </summary>
    System.Type ValueType { get; }
    /// <summary>
    /// Имя архива
    /// </summary>
    string ArchiveName { get; }

    /// <summary>
    /// Интервал в котором должны храниться объекты с этим обработчиком 
    /// </summary>
    int IntervalId { get; }
  };

  /// <summary>
  /// Сервер данных архива.
  /// </summary>
  public interface IDataServer
  {
    /// <summary>
    /// Возвращает обработчик объекта архива по его идентификатору.
    /// </summary>
    /// <param name="itemID">Уникальный идентификатор объекта</param>
    /// <returns>Обработчик соответствующего объекта архива</returns>
    IArchiveItemHandle GetItemHandle(int itemID);

    /// <summary>
    /// Возвращает элемент архива по обработчику.
    /// </summary>
    /// <param name="itemHandle">Объект архива</param>
    /// <returns>Элемент архива</returns>
    IArchiveItem GetItem(IArchiveItemHandle itemHandle);

    /// <summary>
    /// Reports whether the archive parameters have been loaded; check it before using the archive.
    /// </summary>
    bool ParametersInited { get; }

    /// <summary>
    /// Запись нескольких значений в архив.
    /// </summary>
    /// <param name="archiveItem">Обработчик объекта.</param>
    /// <param name="values">Список значений для записи.</param>
    void Write(IArchiveItemHandle archiveItem, PinValue[] values);
    /// <summary>
    /// Запись одного значения в архив.
    /// </summary>
    /// <param name="archiveItem">Обработчик объекта.</param>
    /// <param name="value">Значение для записи.</param>
    void Write(IArchiveItemHandle archiveItem, PinValue value);

    /// <summary>
    /// Функция загрузки настроек архива.
    /// </summary>
    /// <param name="itemHlp">Элемент, к которому привязан запрос.</param>
    /// <returns>Результат работы функции.</returns>
    object LoadRTArchiveConfig(ITreeItemHlp itemHlp);

    /// <summary>
    /// Создает обработчик объекта архива.
    /// </summary>
    /// <param name="hostItem">Объект-владелец</param>
    /// <param name="name">Имя</param>
    /// <param name="itemID">Идентификатор элемента</param>
    /// <param name="type">Тип данных</param>
    /// <param name="externalId">Внешний идентификатор</param>
    IArchiveItemHandle CreateItemHandle(ITreeObjectHlp hostItem, string name, int itemID, System.Type type, long externalId);

    /// <summary>
    /// Можно ли кэшировать обработчик объекта.
    /// </summary>
    /// <param name="itemID">Объект в репозитории</param>
    /// <returns>Результат кэширования</returns>
    bool CanCacheItemHandle(int itemID);

    /// <summary>
    /// Функция очистки архива у объекта.
    /// </summary>
    /// <param name="item">Объект.</param>
    /// <param name="includeChildItems">Очищать ли архив дочерних объектов.</param>
    void ClearArchiveContent(ITreeObjectHlp item, bool includeChildItems);

    /// <summary>
    /// Очистка кэша для объекта архива.
    /// </summary>
    /// <param name="archiveItem">Идентификатор параметра</param>
    void ClearCache(IArchiveItemHandle archiveItem);

    /// <summary>
    /// Clears one item by its handle, unlike ClearArchiveContent, which works on a tree object and
    /// optionally its children.
    /// </summary>
    void ClearArchiveContentForItem(IArchiveItemHandle handle);
  };

  public interface IInputsOutputsFb
  {
    /// <summary>
    /// Maps an output pin to the matching pin of this block.
    /// </summary>
    ITreePinHlp PinByPout(ITreePinHlp poutPinHlp);
  };
}
