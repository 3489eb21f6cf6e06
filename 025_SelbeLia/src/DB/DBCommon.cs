using AlvaVio.Library;
using SelbeLiaLib;
using System;
using System.ComponentModel;
using System.Data.Common;
using SelbeLia.Hlp;

namespace SelbeLia.DB
{
  /// <summary>
  /// Тип сервера БД
  /// </summary>
  [TypeConverter(typeof(LocalizedEnumConverter<DbServerType>))]
  public enum DbServerType
  {
    /// <summary>
    /// Внешний
    /// </summary>
    [MyDisplayName("Внешний")]
    External = 0,
    /// <summary>
    /// Встроенный
    /// </summary>
    [MyDisplayName("Встроенный")]
    Embedded = 1,

  };

  /// <summary>
  /// Параметры подключения к БД
  /// </summary>
  public interface IDBConnectionInfoHolder
  {
    /// <summary>
    /// Connection settings; ID and Connector tie the settings to a specific connector.
    /// </summary>
    string Servers { get; }
    string Database { get; }
    string UserName { get; }
    string UserPassword { get; }
    bool IntegratedAuth { get; }
    EProviderType ProviderType { get; }
    int ID { get; }
    bool IsMainArchiveComputer { get; }
    DBConnectorHlp Connector { get; }
  };

  /// <summary>
  /// Интерфейс драйвера БД
  /// </summary>
  public interface IDBDriver
  {
    /// <summary>
    /// Cобытие изменения состояния соединения с БД
    /// </summary>
    event Action<bool> OnConnectionStateChanged;
    /// <summary>
    /// Тип провайдера для подключения к БД
    /// </summary>
    EProviderType Type { get; }
    /// <summary>
    /// Строка подключения
    /// </summary>
    string ConnectionString { get; }
    /// <summary>
    /// Функция открытия соединения
    /// </summary>
    /// <returns></returns>
    DbConnection OpenConnection();
    /// <summary>
    /// Выполнение запроса на коммерческую функцию
    /// </summary>
    /// <param name="feature">Запрашиваемая функция</param>
    void RequestFeature(EProgramFeature feature);
    /// <summary>
    /// Состояние подключения: null, если не отслеживается,
    /// иначе установлено ли соединение в данный момент.
    /// </summary>
    bool? ConnectionAlive { get; }
    /// <summary>
    /// Доступность коммерческой функции
    /// </summary>
    bool IsFeauturePresent { get; }
    /// <summary>
    /// Локальное подключение
    /// </summary>
    bool IsLocal { get; }
    /// <summary>
    /// БД доступна
    /// </summary>
    bool Exists { get; }
    /// <summary>
    /// Поддержка экспорта
    /// </summary>
    bool SupportExport { get; }
    /// <summary>
    /// Поддержка архива данных
    /// </summary>
    bool SupportArchiveData { get; }
    /// <summary>
    /// Поддержка архива событий
    /// </summary>
    bool SupportArchiveEvent { get; }
    /// <summary>
    /// Поддержка записи объектов
    /// </summary>
    bool SupportCallObjects { get; }
    /// <summary>
    /// Поддержка сохранения настроек
    /// </summary>
    bool SupportStoreSettings { get; }
    /// <summary>
    /// Поддержка функции восстановления БД
    /// </summary>
    bool SupportRecovery { get; }
    /// <summary>
    /// Поддержка функции дефрагментации БД
    /// </summary>
    bool SupportDefrag { get; }
    /// <summary>
    /// Выполнить функцию восстановления БД с запросом подтверждения или без.
    /// </summary>
    /// <param name="asking">Нужно ли запрашивать подтверждения у пользователя</param>
    void RecoveryDb(bool asking);
    /// <summary>
    /// Выполнить функцию дефрагментации БД с запросом подтверждения или без.
    /// </summary>
    /// <param name="asking">Нужно ли запрашивать подтверждения у пользователя</param>
    void DefragDb(bool asking);
  };



  /// <summary>
  /// Описание класса, кэширующего драйвера БД
  /// </summary>
  public interface IDBDriversService
  {
    /// <summary>
    /// Предоставляет драйвер подключения с заданными параметрами из кэша.
    /// </summary>
    /// <param name="connectionInfoHolder"></param>
    /// <returns></returns>
    IDBDriver GetDriverFromCache(IDBConnectionInfoHolder connectionInfoHolder);
    /// <summary>
    /// Создает новый, не закэшированный драйвер БД с заданными параметрами.
    /// </summary>
    /// <param name="connectionInfoHolder"></param>
    /// <returns></returns>
    IDBDriver CreateNewDriver(IDBConnectionInfoHolder connectionInfoHolder);
    /// <summary>
    /// Сбрасывает кэш драйверов
    /// </summary>
    void ClearCache();
  };
};
