/*
 * Defines the numeric codes for alarms and events. In the Common.Events namespace these are alarm
 * condition keys, condition and state bit sets, event status and type, and function-block system
 * events. In Hlp.Events they are output channels, event read methods, filter kinds, and OPC event
 * change, state and type flags, with display names and TypeConverter attributes for property
 * editing. Every member has an explicit value, so a stored or transmitted number keeps its meaning
 * even if members are reordered. The file holds only enumerations, with no state and no required
 * call order.
 */
using AlvaVio.Library;
using System;
using System.ComponentModel;

namespace SelbeLia.Common.Events
{
  /// <summary>
  /// Ключи условий тревог
  /// </summary>
  public enum EAlarmConditionKey
  {
    /// <summary>
    /// Values run from 0 to 71 without gaps, one per member, so any int in that range casts to a
    /// named key. Casting an int outside it still gives an EAlarmConditionKey, but one with no
    /// name, and ToString returns the digits.
    /// </summary>
    ackOPCDeviceFailure = 0,
    ackOPCSensorFailure = 1,
    ackControlMinError = 2,
    ackControlMaxError = 3,
    ackOPCConfigError = 4,
    ackOPCNotConnected = 5,
    ackOPCLastKnown = 6,
    ackOPCCommFailure = 7,
    ackControlMinWarning = 8,
    ackControlMaxWarning = 9,
    ackOPCOutOfService = 10,
    ackControlMaxSpeed = 11,
    ackFBFailure = 12,
    ackFBChangeState = 13,
    ackFBBlockControl = 14,
    ackDiskLowSpace = 15,
    ackLogin = 16,
    ackDateChanged = 17,
    ackComputerStartDisconnect = 18,
    ackComputerDisconnect = 19,
    ackComputerOtherDisconnect = 20,
    ackPrepareReport = 21,
    ackPrinterError = 22,
    ackOPCDisconnect = 23,
    ackOPCStatusFailed = 24,
    ackOPCStatusNoConfig = 25,
    ackOPCStatusSuspend = 26,
    ackOPCStatusTest = 27,
    ackOPCOverflow = 28,
    ackFBDivideByZero = 29,
    ackFBPower = 30,
    ackFBSinus = 31,
    ackFBLn = 32,
    ackFBAccuracy = 33,
    ackFBInterval = 34,
    ackFBClock = 35,
    ackOPCWriteFailed = 36,
    ackControllerConfigLoading = 37,
    ackControllerDisconnect = 38,
    ackControllerConfigLoadingError = 39,
    ackControllerWritingError = 40,
    ackControllerInfoMessage = 41,
    ackRedundantControllerDisconnect = 42,
    ackRedundantControllerConfigLoading = 43,
    ackMainControllerDisconnect = 44,
    ackEstablishConnection = 45,
    ackOtherEstablishConnection = 46,
    ackEstablishConnectionError = 47,
    ackInternalModuleFault = 48,
    ackOtherInternalModuleFault = 49,
    ackExternalModuleFault = 50,
    ackOtherExternalModuleFault = 51,
    ackConnectionWithAnotherControllerFault = 52,
    ackOtherConnectionWithAnotherControllerFault = 53,
    ackConnectionWithUpperLevelFault = 54,
    ackOtherConnectionWithUpperLevelFault = 55,
    ackHandInhibitionOfControl = 56,
    ackOtherHandInhibitionOfControl = 57,
    ackModuleFault = 58,
    ackOtherModuleFault = 59,
    ackMainComputerFault = 60,
    ackRedundantComputerFault = 61,
    ackSwitchToMasterMode = 62,
    ackDBConnectorDataDisconnect = 63,
    ackDBConnectorDataError = 64,
    ackDBConnectorEventDisconnect = 65,
    ackDBConnectorEventError = 66,
    ackDBConnectorDataOverflow = 67,
    ackDBConnectorEventOverflow = 68,
    ackOPCBad = 69,
    ackOPCUncertain = 70,
    ackSystemError = 71
  }

  /// <summary>
  /// Флаги условий
  /// </summary>
  [Flags]
  public enum EConditionFlags
  {
    /// <summary>
    /// Zero means no bits set. Because Enum.HasFlag(cfNoFlags) is true for every value, test for
    /// this member with == instead.
    /// </summary>
    cfNoFlags = 0,
    /// <summary>
    /// Each remaining member is a distinct power of two, so members combine with |. For example,
    /// cfForOPC | cfNotAcked is 9, and (flags &amp; cfForOPC) != 0 picks out the OPC bit.
    /// </summary>
    cfNotAcked = 1,
    cfSimpleEvent = 2,
    cfForComputers = 4,
    cfForOPC = 8,
    cfForController = 16,
    cfForExternalModule = 32,
    cfWithSubcondition = 64,
    cfForDBConnector = 128
  }

  /// <summary>
  /// Флаги состояния
  /// </summary>
  [Flags]
  public enum EStateFlags : uint
  {
    /// <summary>
    /// The enum is backed by uint and uses the four low bits 1, 2, 4 and 8. For example, sfCurrent
    /// | sfRunning is 6. No member is zero, so a value with nothing set has no name.
    /// </summary>
    sfBreakpoint = 1u,
    sfCurrent = 2u,
    sfRunning = 4u,
    Stopped = 8u
  }

  /// <summary>
  /// Статус события
  /// </summary>
  public enum EventStatus
  {
    EventOn = 0,
    EventOff = 1,
    SimpleEvent = 2
  }

  /// <summary>
  /// Тип события
  /// </summary>
  public enum EventType
  {
    PoutEvent = 0,
    FBEvent = 1,
    ObjectEvent = 2,
    SystemEvent = 3
  }

  /// <summary>
  /// Системные события функциональных блоков
  /// </summary>
  public enum FBSystemEvent
  {
    /// <summary>
    /// None is 0, so an unassigned field of this type reads as None.
    /// </summary>
    None = 0,
    DivideByZero = 1,
    Power = 2,
    Sinus = 3,
    Ln = 4,
    Accuracy = 5,
    Interval = 6,
    Clock = 7,
    Failure = 8,
    ChangeState = 9,
    BlockControl = 10
  }
}

namespace SelbeLia.Hlp.Events
{
  /// <summary>
  /// Каналы вывода сообщений
  /// </summary>
  public enum ChannelIndex
  {
    /// <summary>
    /// ChannelPopup through ChannelSound take the contiguous values 0 to 7.
    /// </summary>
    [MyDisplayName("Окно сообщений")]
    ChannelPopup = 0,
    [MyDisplayName("Статус")]
    ChannelStatus = 1,
    [MyDisplayName("Журнал")]
    ChannelJournal = 2,
    [MyDisplayName("Принтер")]
    ChannelPrinter = 3,
    [MyDisplayName("Архив")]
    ChannelArchive = 4,
    [MyDisplayName("E-mail")]
    ChannelEMail = 5,
    [MyDisplayName("Смс")]
    ChannelSMS = 6,
    [MyDisplayName("Звук")]
    ChannelSound = 7,
    /// <summary>
    /// Its value of 8 equals the number of channels declared before it. It can therefore size a
    /// per-channel array whose indexes 0 to 7 are the channels, but it is not a channel itself.
    /// </summary>
    [MyDisplayName("ChannelsCount")]
    ChannelsCount = 8
  }

  /// <summary>
  /// Способ чтения событий
  /// </summary>
  public enum EventReadMethod
  {
    Normal = 0,
    ReadFromChangesTable = 1,
    /// <summary>
    /// ReadByEventTime is 3 and ReadByLastChangeTime is 2, even though the source lists them in the
    /// other order. Comparing or sorting by value puts ReadByLastChangeTime first.
    /// </summary>
    ReadByEventTime = 3,
    ReadByLastChangeTime = 2
  }

  /// <summary>
  /// Тип фильтра
  /// </summary>
  [TypeConverter(typeof(LocalizedEnumConverter))]
  public enum FilterType
  {
    Локальный = 0,
    Глобальный = 1,
    Измененный = 2
  }

  /// <summary>
  /// Изменения события OPC
  /// </summary>
  [Serializable]
  [Flags]
  [TypeConverter(typeof(LocalizedFlagsEnumConverter))]
  public enum OpcEventChange
  {
    /// <summary>
    /// The eight single-bit flags cover 1 to 128. All of them together make 255, which fits in one
    /// byte.
    /// </summary>
    [MyDisplayName("Активность")]
    ActiveState = 1,
    [MyDisplayName("Квитированность")]
    AckState = 2,
    [MyDisplayName("Разрешенность")]
    EnableState = 4,
    [MyDisplayName("Качество")]
    Quality = 8,
    [MyDisplayName("Приоритет")]
    Severity = 16,
    [MyDisplayName("Подусловие")]
    Subcondition = 32,
    [MyDisplayName("Сообщение")]
    Message = 64,
    [MyDisplayName("Атрибут")]
    Attribute = 128
  }

  /// <summary>
  /// Состояние события OPC
  /// </summary>
  [Serializable]
  [Flags]
  [TypeConverter(typeof(TwoStateLocalizedFlagsEnumConverter))]
  public enum OpcEventState
  {
    /// <summary>
    /// Only Active and Acked also set UnsetDisplayName, so they carry a second name for the cleared
    /// bit. The other members have one name only.
    /// </summary>
    [MyDisplayName("Разрешено")]
    Enabled = 1,
    [MyDisplayName("Активно", UnsetDisplayName = "Неактивно")]
    Active = 2,
    [MyDisplayName("Квитировано", UnsetDisplayName = "Неквитировано")]
    Acked = 4,
    [MyDisplayName("Исчезновение")]
    Disappeared = 8,
    [MyDisplayName("Квитирование")]
    AckedEx = 16
  }

  /// <summary>
  /// Тип события OPC
  /// </summary>
  [Serializable]
  [Flags]
  [TypeConverter(typeof(LocalizedFlagsEnumConverter))]
  public enum OpcEventType
  {
    /// <summary>
    /// The kinds are separate bits and can be combined. For example, Simple | Condition is 5.
    /// </summary>
    [MyDisplayName("Простое")]
    Simple = 1,
    [MyDisplayName("Отслеживание")]
    Tracking = 2,
    [MyDisplayName("Условие")]
    Condition = 4
  }

  /// <summary>
  /// Типы разделения событий
  /// </summary>
  public enum SplitTypes
  {
    On = 0,
    Off = 1,
    Ack = 2
  }
}
