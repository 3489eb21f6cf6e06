using System.ComponentModel;

namespace SelbeLia.Common.Logging
{
  /// <summary>
  /// Перечисление, к определенным элементам которого выполняется проверка разрешающего режима для вывода трассировочных сообщений
  /// </summary>
  public enum LogCategories
  {
    /// <summary>
    /// Служебные трассировочные сообщения мастера устройства
    /// </summary>
    [DefaultValue(true)]
    GerasimovModem = 1,
    /// <summary>
    /// Трассировочные сообщения обмена
    /// </summary>
    [DefaultValue(true)]
    MessageTraffic = 2,
    /// <summary>
    /// Трассировочные сообщения клиента OPC HDA
    /// </summary>
    [DefaultValue(true)]
    HDAClient = 3,
    /// <summary>
    /// Трассировочные сообщения COM
    /// </summary>
    [DefaultValue(true)]
    COMLogs = 4,
    /// <summary>
    /// Трассировочные сообщения драйвера DIO
    /// </summary>
    [DefaultValue(true)]
    DIODriver = 5,
    /// <summary>
    /// Трассировочные сообщения частотомера
    /// </summary>
    [DefaultValue(true)]
    Cymometer = 6,
    /// <summary>
    /// Трассировочные сообщения модема
    /// </summary>
    [DefaultValue(true)]
    Modem = 7,
    /// <summary>
    /// Трассировочные сообщения драйвера контроллера
    /// </summary>
    [DefaultValue(true)]
    ControllerDriver = 8,
    /// <summary>
    /// Трассировочные сообщения команд драйвера контроллера
    /// </summary>
    [DefaultValue(true)]
    ControllerCommands = 9,
    /// <summary>
    /// Трассировочные сообщения модуля чтения контроллера
    /// </summary>
    [DefaultValue(true)]
    ControllerReadingManager = 10,
    /// <summary>
    /// Трассировочные сообщения модуля записи архива контроллера
    /// </summary>
    [DefaultValue(true)]
    ControllerArchive = 11,
    /// <summary>
    /// Трассировочные сообщения состояния модема
    /// </summary>
    [DefaultValue(true)]
    GerasimovModemState = 12,
    /// <summary>
    /// Трассировочные сообщения получения данных модема
    /// </summary>
    [DefaultValue(true)]
    GerasimovModemData = 13,
    /// <summary>
    /// Трассировочные сообщения Временных параметров устройств
    /// </summary>
    [DefaultValue(true)]
    TempData = 14,
    /// <summary>
    /// Трассировочные сообщения АРМ резервирования
    /// </summary>
    [DefaultValue(true)]
    ARMRedundancy = 15,
    /// <summary>
    /// Трассировочные сообщения в процессе обновления текущего режима работы резервирования
    /// </summary>
    [DefaultValue(true)]
    ARMRedundancyUpdateMode = 16,
    /// <summary>
    /// Трассировочные сообщения общего состояния сетевого менеджера
    /// </summary>
    [DefaultValue(true)]
    NetworkGeneral = 17,
    /// <summary>
    /// Трассировочные сообщения режима реального времени сетевого менеджера
    /// </summary>
    [DefaultValue(true)]
    NetworkRT = 18,
    /// <summary>
    /// Serial stream traffic; the DefaultValue of true means this tracing is on unless turned off.
    /// </summary>
    [DefaultValue(true)]
    SerialStream = 19,
    /// <summary>
    /// Трассировочные сообщения Архива данных
    /// </summary>
    [DefaultValue(true)]
    DataArchive = 20,
    /// <summary>
    /// Трассировочные сообщения очистки архива данных
    /// </summary>
    [DefaultValue(true)]
    DataArchiveCleanup = 21,
    /// <summary>
    /// Трассировочные сообщения подключения
    /// </summary>
    [DefaultValue(true)]
    ConnectionManager = 22,
    /// <summary>
    /// Tracing of data writes to the database.
    /// </summary>
    [DefaultValue(true)]
    StoreDataInDB = 23,
    /// <summary>
    /// Трассировочные сообщения Архива событий
    /// </summary>
    [DefaultValue(true)]
    EventArchive = 24,
    /// <summary>
    /// трассировочное сообщение звукового канала
    /// </summary>
    [DefaultValue(true)]
    SoundChannel = 25,
    /// <summary>
    /// Фоновый процесс
    /// </summary>
    [DefaultValue(true)]
    BackgroundWorker = 26,
    /// <summary>
    /// Клиент OpcUa
    /// </summary>
    [DefaultValue(true)]
    OpcUaClient = 27,
    /// <summary>
    /// Сервер OpcUa
    /// </summary>
    [DefaultValue(true)]
    OpcUaServer = 28,
    /// <summary>
    /// Окно службы
    /// </summary>
    [DefaultValue(true)]
    WindowService = 29,
    /// <summary>
    /// Клиент UaNet
    /// </summary>
    [DefaultValue(true)]
    UaNetClient = 30,
    [DefaultValue(true)]
    DP = 31,
    [DefaultValue(true)]
    CLEANUP = 32,
    [DefaultValue(true)]
    NetClient = 33,
    [DefaultValue(true)]
    DataServer = 34,
    [DefaultValue(true)]
    SubscribeItems = 35,
    [DefaultValue(true)]
    Archive = 36,
    [DefaultValue(true)]
    Transport = 37,
    [DefaultValue(true)]
    Traffic = 38,
    [DefaultValue(true)]
    Communication = 39,
    [DefaultValue(true)]
    Connection = 40,
    [DefaultValue(true)]
    Controllers = 41,
    [DefaultValue(true)]
    RT = 42,
    [DefaultValue(true)]
    Serials = 43,
    [DefaultValue(true)]
    Hardware = 44,
    [DefaultValue(true)]
    Driver = 45,
    [DefaultValue(true)]
    Stream = 46,
  }
}
