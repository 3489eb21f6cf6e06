using AlvaVio.Library;
using SelbeLia.Attributes;
using SelbeLia.Interfaces;
using System;
using System.ComponentModel;

namespace SelbeLia.Hlp.Pins
{
  #region Базовые перечисления

  /// <summary>
  /// Предел.
  /// </summary>
  public enum LimitBits : ushort
  {
    /// <summary>
    /// Нет
    /// </summary>
    None = 0,
    /// <summary>
    /// Нижний
    /// </summary>
    Low = 1,
    /// <summary>
    /// Верхний
    /// </summary>
    High = 2,
    /// <summary>
    /// Совмещение низкого и высокого предела.
    /// </summary>
    Constant = LimitBits.Low | LimitBits.High
  }
  /// <summary>
  /// Флаги SelbeLia Quality.
  /// </summary>
  [Flags]
  public enum MSQualityBits : ushort
  {
    /// <summary>
    /// Ни одного флага.
    /// </summary>
    MSBitsZero = 0,
    /// <summary>
    /// The interval index is kept in the high word of the quality code, outside these bits, so
    /// no bit of the low word marks it.
    /// </summary>
    IntervalIndexForAllTypes = 0,
    /// <summary>
    /// Максимальная скорость изменения
    /// </summary>
    [MyDisplayName("Максимальная скорость изменения")]
    PcMaxSpeed = 0x0100,
    /// <summary>
    /// Минимальное предупредительное
    /// </summary>
    [MyDisplayName("Минимальное предупредительное")]
    PcMinWarning = 0x0200,
    /// <summary>
    /// Минимальное аварийное
    /// </summary>
    [MyDisplayName("Минимальное аварийное")]
    PcMinError = 0x0400,
    /// <summary>
    /// Максимальное предупредительное
    /// </summary>
    [MyDisplayName("Максимальное предупредительное")]
    PcMaxWarning = 0x0800,
    /// <summary>
    /// Максимальное аварийное
    /// </summary>
    [MyDisplayName("Максимальное аварийное")]
    PcMaxError = 0x1000,
    /// <summary>
    /// Последнее значение
    /// </summary>
    [MyDisplayName("Последнее значение")]
    LastSessionValue = 0x2000,
    /// <summary>
    /// Ожидание обновления
    /// </summary>
    [MyDisplayName("Ожидание обновления")]
    NotActualValue = 0x4000,
    /// <summary>
    /// Команда
    /// </summary>
    [MyDisplayName("Команда")]
    CommandValue = 0x8000
  }
  #endregion

  /// <summary>
  /// Сетевой пин реального времени
  /// </summary>
  public interface INetRTPin
  {
    /// <summary>
    /// Value, TimeStamp and ValueType describe the current sample; ValueChangedEvent passes the pin
    /// and its new value.
    /// </summary>
    PinValue Value { get; set; }
    DateTime TimeStamp { get; set; }
    QuickEvent<INetRTPin, PinValue> ValueChangedEvent { get; }
    Type ValueType { get; set; }
    /// <summary>
    /// Returns a bool result; what it means depends on the implementation and on the flags passed.
    /// </summary>
    bool ReceiveValue(PinValue value, ReceiveValueFlags flags);
    event Action ConnectionsRemoved;
  }
}

namespace SelbeLia.Hlp
{
  /// <summary>
  /// Тип элемента
  /// </summary>
  [TypeConverter(typeof(LocalizedEnumConverter))]
  public enum PinType
  {
    /// <summary>
    /// Вход
    /// </summary>
    [MyDisplayName("Вход")]
    Pin = 0,
    /// <summary>
    /// Выход
    /// </summary>
    [MyDisplayName("Выход")]
    Pout = 1,
    Source = 2,
    InParam = 3,
    InRT = 4,
    Leader = 5,
    Follower = 6,
    InputOutput = 7,
    tAny = 8,
  }


  /// <summary>
  /// Делегат, вызывающий обработчик события изменения pin-а.
  /// </summary>
  /// <param name="pin">RTPinHlp объект измененного pin-а.</param>
  /// <param name="value">Передаваемое значение pin-а.</param>
  public delegate void PinDataChangedHandler(RTPinHlp pin, PinValue value);
  /// <summary>
  /// Делегат, вызывающий обработчик события срабатывания источника,
  /// которое будет выполнять запись значения из Source в Target.
  /// </summary>
  /// <param name="sender">Объект-источник события.</param>
  /// <param name="args">Аргументы, отправляемые пользователю.</param>
  public delegate void PinValueChangedHandler(object sender, PinValueChangedEventArgs args);

  #region Делегаты

  /// <summary>
  /// Сигнализирует о том, что произошло какое-то событие в ProxyManager.
  /// </summary>
  /// <param name="sender">Объект, вызвавший событие.</param>
  /// <param name="thisSide">Произошло ли событие на этой стороне.</param>
  public delegate void ProxyManagerEventHandler(object sender, Boolean thisSide);
  #endregion

  /// <summary>
  /// Тип пользователя
  /// </summary>
  [Serializable]
  [TypeConverter(typeof(LocalizedEnumConverter<PostType>))]
  public enum PostType
  {
    /// <summary>
    /// Учетная запись
    /// </summary>
    [LDisplayName("Post")]
    Post,
    /// <summary>
    /// Группа
    /// </summary>
    [LDisplayName("Role")]
    Role
  }

  /// <summary>
  /// Типы пинов, которые можно запросить напрямую
  /// </summary>
  public enum ItemPinType
  {
    /// <summary>
    /// Прямой пин
    /// </summary>
    Direct = 0,
    /// <summary>
    /// Технологический пин
    /// </summary>
    Visual = 1,
    /// <summary>
    /// Событие
    /// </summary>
    Event = 2,
    /// <summary>
    /// Внутренний пин
    /// </summary>
    InnerPin = 3,
    None = 4,
    Value = 5,
    Input = 6,
    Data = 7,
    DOS = 8,
    Any = 9,
    Warning = 10,
    Property = 11,
    BIG = 12,
  }

  /// <summary>
  /// Параметры поиска элементов с помощью NetController.NavigateItems (ControllerHlp.NavigateItems)
  /// </summary>
  [Flags]
  public enum NavigateItemsFlags
  {
    None = 0,
    /// <summary>
    /// Искать только на локальном компьютере
    /// </summary>
    CurrentComputer = 1,
    /// <summary>
    /// Искать на локальном компьютере и на связанном с ним
    /// Если реализована поддержка получения информации о связанных компьютерах
    /// </summary>
    FollowHostComputer = 2,
    /// <summary>
    /// Включая начальный элемент в результат
    /// </summary>
    IncludeCurrentItem = 4,
    /// <summary>
    /// Учитывать инфоблоки внутри других объектов
    /// </summary>
    FollowHostController = 8,
    /// <summary>
    /// Искать на всех компьютерах
    /// </summary>
    FollowAllComputersObjects = 16,
    /// <summary>
    /// Если делегат, указанный в качестве фильтра, возвращает FALSE, 
    /// дочерние элементы указанного элемента не просматриваются.
    /// </summary>
    IgnoreChildsOnReturnFalse = 32
  }

  /// <summary>
  /// Тип подключения пина
  /// </summary>
  [Flags]
  internal enum PinConnectionType
  {
    /// <summary>
    /// Although marked Flags, the values run 0 to 4 in sequence, so ParserSource (3) equals
    /// IConnect | FBSource; compare these with equality, not bit tests.
    /// </summary>
    Generic = 0,
    IConnect = 1,
    FBSource = 2,
    ParserSource = 3,
    DocumentCon = 4
  }
}

namespace SelbeLia.Common.Hlp
{
  /// <summary>
  /// Параметры получения свойства
  /// </summary>
  [Flags]
  public enum EGetPropertyOption
  {
    /// <summary>
    /// Bit options that may be combined; gpoNotInherated and gpoOnlyInherated select opposite sets,
    /// so setting both is contradictory.
    /// </summary>
    gpoGetTopProp = 1,
    gpoNotInherated = 2,
    gpoOnlyInherated = 4
  }
}
