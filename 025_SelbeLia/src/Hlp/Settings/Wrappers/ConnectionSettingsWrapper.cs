/*
 * Exposes a ConnectionSettings object to a property grid as a flat set of editable properties.
 * Each property reads from and writes to the wrapped settings, and some convert units or check
 * input on the way in. Attributes on each property set a category (group name and index), a sort
 * order, a read-only condition that holds while a runtime manager exists, and a visibility
 * condition that names one of the hidden Is… flag properties. Several toggles refresh the whole
 * grid because the flags that hide other properties read them. GetProperties builds the final list
 * from the attribute-filtered declared properties and then appends generated descriptors for
 * computer entries and, when enabled, manual connections.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using AlvaVio.Library;
using AlvaVio.Library.Attributes;
using AlvaVio.Library.Network;
using SelbeLia.Config;
using SelbeLia.Hlp.Settings.Reduplication;
using SelbeLia.RT;

namespace SelbeLia.Hlp.Settings.Wrappers
{
    /// <summary>
    /// The type converter and CustomTypeDescriptorBase let the grid ask this object for its
    /// properties through GetProperties below, so the generated per-computer entries appear next to
    /// the declared ones.
    /// </summary>
    [TypeConverter(typeof(PropertySorterConverter))]
    public class ConnectionSettingsWrapper : CustomTypeDescriptorBase, IComponent
    {
        /// <summary>
        /// Every getter and setter reads or writes this one instance, so an edit in the grid
        /// changes the settings object passed to the constructor directly, with no separate apply
        /// step.
        /// </summary>
        private readonly ConnectionSettings _settings;


        #region Свойства-группы

        /// <summary>
        /// Количество групп
        /// </summary>
        public const int GroupsCount = 7;

        /// <summary>
        /// Настройки OPC UA
        /// </summary>
        private const string OpcUaGroupName = "OPC UA";

        /// <summary>
        /// Group indices 1 to 6 are passed with GroupsCount to SortedCategory to order the
        /// categories. The hundreds digit of each property's Order value matches its group index,
        /// for example 101 to 120 for group 1 and 601 to 602 for group 6.
        /// </summary>
        private const int OpcUaGroupIndex = 1;
        
        /// <summary>
        /// Настройки связи
        /// </summary>
        private const string ConnectionGroupName = "Настройки связи";

        private const int ConnectionGroupIndex = 2;

        /// <summary>
        /// Ручная настройка межкомпьютерных связей
        /// </summary>
        public const string ManualConnectionGroupName = "Межкомпьютерная связь";

        public const int ManualConnectionGroupIndex = 3;

        /// <summary>
        /// Настройки резервирования
        /// </summary>
        private const string ReservCompGroupName = "Резервирование компьютера";

        public const int ReservCompGroupIndex = 4;

        /// <summary>
        /// Настройки задач резервирования
        /// </summary>
        public const string ReservTaskGroupName = "Резервирование задач";

        public const int ReservTaskGroupIndex = 5;

        /// <summary>
        /// Настройки архивирования
        /// </summary>
        public const string ArchiveTaskGroupName = "Архивирование";

        public const int ArchiveTaskGroupIndex = 6;

        #endregion


        /// <summary>
        /// Callers must pass a non-null settings object, because every member dereferences it
        /// without a check.
        /// </summary>
        public ConnectionSettingsWrapper(ConnectionSettings settings)
        {
            _settings = settings;
        }

        /// <summary>
        /// Every ReadOnlyProperty attribute in this class names InRuntime, so all settings are
        /// shown read-only while a runtime manager instance exists.
        /// </summary>
        [Browsable(false)]
        public bool InRuntime => RTManager.HasInstance;

        /// <summary>
        /// The server option is offered only while the multi-computer start is off.
        /// AllowDynamicComps refreshes the whole grid, so toggling it shows or hides this option at
        /// once.
        /// </summary>
        [Browsable(false)]
        public bool IsShowOpcUaServerEnabled => (!AllowDynamicComps);

        [Order(101)]
        [ReadOnlyProperty(nameof(InRuntime))]
        [BrowsableProperty(nameof(IsShowOpcUaServerEnabled))]
        [RefreshProperties(RefreshProperties.All)]
        [Description("Включает поддержку OPC UA сервера"), DisplayName("OPC UA сервер")]
        [SortedCategory(OpcUaGroupName, OpcUaGroupIndex, GroupsCount)]
        public bool OpcUaServerEnabled
        {
            get { return _settings.OpcUaServerEnabled; }
            // Turning the server on also creates an internal password if none is stored yet. Guid
            // format "N" gives 32 hex digits with no hyphens. An existing password is kept, and
            // turning the server off leaves the stored one in place.
            set
            {
                _settings.OpcUaServerEnabled = value;
                if (value && string.IsNullOrEmpty(_settings.OpcUaInternalPassword))
                {
                    _settings.OpcUaInternalPassword = Guid.NewGuid().ToString("N");
                }
            }
        }


        /// <summary>
        /// This flag gates the port, session, thread, queue and credential properties below.
        /// OpcUaServerEnabled carries RefreshProperties.All, so those properties appear or vanish
        /// as soon as it changes.
        /// </summary>
        [Browsable(false)]
        public bool IsShowOpcUa => _settings.OpcUaServerEnabled;


        [Order(102)]
        [ReadOnlyProperty(nameof(InRuntime))]
        [DisplayName("Опрос сетевых компьютеров по протоколу OPC UA")]
        [SortedCategory(OpcUaGroupName, OpcUaGroupIndex, GroupsCount)]
        public bool UseUaNetClientConnection
        {
            get { return _settings.UseUaNetClientConnection; }
            set { _settings.UseUaNetClientConnection = value; }
        }

        /// <summary>
        /// Needs both the server enabled and computer reservation in use. For example, with the
        /// server on and UseReserv off, the slave-mode option stays hidden.
        /// </summary>
        [Browsable(false)]
        public bool IsShowOpcUaServerInSlave => IsShowOpcUa && UseReserv;
        
        [Order(103)]
        [ReadOnlyProperty(nameof(InRuntime))]
        [BrowsableProperty(nameof(IsShowOpcUaServerInSlave))]
        [DisplayName("Доступ к OPC UA серверу в режиме резервного")]
        [SortedCategory(OpcUaGroupName, OpcUaGroupIndex, GroupsCount)]
        public bool OpcUaServerInSlave
        {
            get { return _settings.OpcUaServerInSlave; }
            set { _settings.OpcUaServerInSlave = value; }
        }

        [Order(104)]
        [ReadOnlyProperty(nameof(InRuntime))]
        [Description("Активирует запись лога работы OPC UA протокола"), DisplayName("Лог OPC UA")]
        [SortedCategory(OpcUaGroupName, OpcUaGroupIndex, GroupsCount)]
        public bool OpcUaLog
        {
            get { return _settings.OpcUaLog; }
            set { _settings.OpcUaLog = value; }
        }


        [Order(105)]
        [ReadOnlyProperty(nameof(InRuntime))]
        [BrowsableProperty(nameof(IsShowOpcUa))]
        [DisplayName("Порт OPC UA сервера")]
        [SortedCategory(OpcUaGroupName, OpcUaGroupIndex, GroupsCount)]
        public int OpcUaServerPort
        {
            get { return _settings.OpcUaServerPort; }
            set { _settings.OpcUaServerPort = value; }
        }


        [Order(106)]
        [ReadOnlyProperty(nameof(InRuntime))]
        [BrowsableProperty(nameof(IsShowOpcUa))]
        [DisplayName("Максимальное число подключений к OPC UA серверу")]
        [SortedCategory(OpcUaGroupName, OpcUaGroupIndex, GroupsCount)]
        public int OpcUaServerMaxSessionCount
        {
            get { return _settings.OpcUaServerMaxSessionCount; }
            set { _settings.OpcUaServerMaxSessionCount = value; }
        }


        [Order(107)]
        [ReadOnlyProperty(nameof(InRuntime))]
        [BrowsableProperty(nameof(IsShowOpcUa))]
        [DisplayName("Формировать отказ при превышении числа подключений к OPC UA серверу")]
        [SortedCategory(OpcUaGroupName, OpcUaGroupIndex, GroupsCount)]
        public int OpcUaServerMaxSessionsForFault
        {
            get { return _settings.OpcUaServerMaxSessionsForFault; }
            set { _settings.OpcUaServerMaxSessionsForFault = value; }
        }


        [Order(108)]
        [ReadOnlyProperty(nameof(InRuntime))]
        [BrowsableProperty(nameof(IsShowOpcUa))]
        [DisplayName("Максимальное число потоков OPC UA сервера")]
        [SortedCategory(OpcUaGroupName, OpcUaGroupIndex, GroupsCount)]
        public int OpcUaServerMaxRequestThreadCount
        {
            get { return _settings.OpcUaServerMaxRequestThreadCount; }
            set { _settings.OpcUaServerMaxRequestThreadCount = value; }
        }

        [Order(109)]
        [ReadOnlyProperty(nameof(InRuntime))]
        [BrowsableProperty(nameof(IsShowOpcUa))]
        [DisplayName("Максимальный размер очереди запросов OPC UA сервера")]
        [SortedCategory(OpcUaGroupName, OpcUaGroupIndex, GroupsCount)]
        public int OpcUaServerMaxQueuedRequestCount
        {
            get { return _settings.OpcUaServerMaxQueuedRequestCount; }
            set { _settings.OpcUaServerMaxQueuedRequestCount = value; }
        }


        [Order(110)]
        [ReadOnlyProperty(nameof(InRuntime))]
        [BrowsableProperty(nameof(IsShowOpcUa))]
        [DisplayName("Имя пользователя (UA сервер)")]
        [SortedCategory(OpcUaGroupName, OpcUaGroupIndex, GroupsCount)]
        public string OpcUaServerUserName
        {
            get { return _settings.OpcUaServerUserName; }
            set { _settings.OpcUaServerUserName = value; }
        }

        
        /// <summary>
        /// PasswordPropertyText only masks the value in the grid; the getter still returns the
        /// plain string from the settings.
        /// </summary>
        [PasswordPropertyText(true)]
        [Order(111)]
        [ReadOnlyProperty(nameof(InRuntime))]
        [BrowsableProperty(nameof(IsShowOpcUa))]
        [DisplayName("Пароль (UA сервер)")]
        [SortedCategory(OpcUaGroupName, OpcUaGroupIndex, GroupsCount)]
        public string OpcUaServerPassword
        {
            get { return _settings.OpcUaServerPassword; }
            set { _settings.OpcUaServerPassword = value; }
        }


        [Order(112)]
        [ReadOnlyProperty(nameof(InRuntime))]
        [BrowsableProperty(nameof(IsShowOpcUa))]
        [DisplayName("Требовать шифрованное подключение (UA сервер)")]
        [SortedCategory(OpcUaGroupName, OpcUaGroupIndex, GroupsCount)]
        public bool OpcUaServerRequireEncrypt
        {
            get { return _settings.OpcUaServerRequireEncrypt; }
            set { _settings.OpcUaServerRequireEncrypt = value; }
        }
        
        /// <summary>
        /// Visible only while UseUaNetClientConnection is true, because that property itself is
        /// named as the visibility condition.
        /// </summary>
        [Order(113)]
        [ReadOnlyProperty(nameof(InRuntime))]
        [BrowsableProperty(nameof(UseUaNetClientConnection))]
        [DisplayName("Ожидание получения данных при открытии окна")]
        [SortedCategory(OpcUaGroupName, OpcUaGroupIndex, GroupsCount)]
        public bool UaNetWaitInitData
        {
            get { return _settings.UaNetWaitInitData; }
            set { _settings.UaNetWaitInitData = value; }
        }


        /// <summary>
        /// The load-test connection count is offered only when ProgramFeatures reports an internal
        /// version.
        /// </summary>
        [Browsable(false)]
        public bool IsShowNumDummyConnections => ProgramFeatures.IsInternalVersion;

        [Order(120)]
        [ReadOnlyProperty(nameof(InRuntime))]
        [BrowsableProperty(nameof(IsShowNumDummyConnections))]
        [Description("Количество тестовых дублирующих OPC UA подключений")]
        [DisplayName("Тест нагрузки OPC UA")]
        [SortedCategory(OpcUaGroupName, OpcUaGroupIndex, GroupsCount)]
        public int NumDummyConnections
        {
            get { return _settings.NumDummyConnections; }
            set { _settings.NumDummyConnections = value; }
        }

        #region Props Connection

        /// <summary>
        /// The IP fields and the config-sync option are hidden once AllowDynamicComps is on. This
        /// is the same condition as IsShowOpcUaServerEnabled and IsShowUseReserv.
        /// </summary>
        [Browsable(false)]
        public bool CanSetIP => (!AllowDynamicComps);

        [Order(201)]
        [ReadOnlyProperty(nameof(InRuntime))]
        [BrowsableProperty(nameof(CanSetIP))]
        [DisplayName("IP-адреса основного компьютера")]
        [SortedCategory(ConnectionGroupName, ConnectionGroupIndex, GroupsCount)]
        public string MainIP
        {
            get { return _settings.MainIPInternal; }
            // The address list is checked before it is stored, so if the check rejects the value
            // by throwing, the previous main address stays. The getter reads MainIPInternal, while
            // the setter goes through SetMainIPInternal rather than a plain assignment.
            set { IPAddressHlp.CheckAddresses(value); _settings.SetMainIPInternal(value); }
        }

        /// <summary>
        /// Needs IP editing allowed and reservation on. For example, UseReserv true with
        /// AllowDynamicComps false shows the redundant address; UseReserv false hides it whatever
        /// the other flag is.
        /// </summary>
        [Browsable(false)]
        public bool IsShowRedundantIP => CanSetIP && UseReserv;

        [Order(202)]
        [ReadOnlyProperty(nameof(InRuntime))]
        [BrowsableProperty(nameof(IsShowRedundantIP))]
        [DisplayName("IP-адреса резервного компьютера")]
        [SortedCategory(ConnectionGroupName, ConnectionGroupIndex, GroupsCount)]
        public string RedundantIP
        {
            get { return _settings.RedundantIP; }
            set { IPAddressHlp.CheckAddresses(value); _settings.RedundantIP = value; }
        }


        /// <summary>
        /// Works together with IsShowUseReserv. With UseReserv on, this toggle hides unless it is
        /// already on, which still lets a user switch it off. With AllowDynamicComps on, UseReserv
        /// hides. Trace: UseReserv true and AllowDynamicComps false gives false here; both false
        /// gives true.
        /// </summary>
        [Browsable(false)]
        public bool IsShowAllowDynamicComps => (!UseReserv || AllowDynamicComps);

        /// <summary>
        /// RefreshProperties.All is needed because several flags read this value:
        /// IsShowOpcUaServerEnabled, CanSetIP (and through it IsShowRedundantIP),
        /// IsShowAllowDynamicComps and IsShowUseReserv.
        /// </summary>
        [Order(203)]
        [ReadOnlyProperty(nameof(InRuntime))]
        [BrowsableProperty(nameof(IsShowAllowDynamicComps))]
        [RefreshProperties(RefreshProperties.All)]
        [Description("Разрешить одновременный запуск системы на нескольких физических компьютерах (с указанием одного логического имени)")]
        [DisplayName("Запуск на нескольких компьютерах")]
        [SortedCategory(ConnectionGroupName, ConnectionGroupIndex, GroupsCount)]
        public bool AllowDynamicComps
        {
            get { return _settings.AllowDynamicComps; }
            set { _settings.AllowDynamicComps = value; }
        }


        [Order(204)]
        [ReadOnlyProperty(nameof(InRuntime))]
        [BrowsableProperty(nameof(CanSetIP))]
        [DisplayName("Запрет синхронизации конфигурационных файлов")]
        [SortedCategory(ConnectionGroupName, ConnectionGroupIndex, GroupsCount)]
        public bool DisableSyncConfigFiles
        {
            get { return _settings.DisableSyncConfigFiles; }
            set { _settings.DisableSyncConfigFiles = value; }
        }

        [Order(205)]
        [ReadOnlyProperty(nameof(InRuntime))]
        [Description(
            "Если задан, то при подключении к сетевым компьютерам приоритет отдается IP адресам этой сети. Пример адреса сети - 192.168.1.0/24")]
        [DisplayName("Предпочтительный адрес сети")]
        [SortedCategory(ConnectionGroupName, ConnectionGroupIndex, GroupsCount)]
        public string NetworkAddress
        {
            get { return _settings.NetworkAddress; }
            // The input goes through CheckAndFixAddresses and its result is stored, not the raw
            // text, so the getter may return a reworked form of what was typed.
            // UsedNetworkAddresses below follows the same path.
            set { _settings.NetworkAddress = IPSubnetAddress.CheckAndFixAddresses(value); }
        }
        [Order(206)]
        [ReadOnlyProperty(nameof(InRuntime))]
        [Description(
            "Если заданы, то при подключении к сетевым компьютерам осуществляется только по IP адресам этих сетей. Пример адреса сети - 192.168.1.0/24")]
        [DisplayName("Используемые адреса сетей")]
        [SortedCategory(ConnectionGroupName, ConnectionGroupIndex, GroupsCount)]
        public string UsedNetworkAddresses
        {
            get { return _settings.UsedNetworkAddresses; }
            set { _settings.UsedNetworkAddresses = IPSubnetAddress.CheckAndFixAddresses(value); }
        }

        [Order(207)]
        [ReadOnlyProperty(nameof(InRuntime))]
        [Description("TCP/IP порт, используемый для сетевого обмена")]
        [DisplayName("TCP/IP порт")]
        [SortedCategory(ConnectionGroupName, ConnectionGroupIndex, GroupsCount)]
        public int TcpChannelPort
        {
            get { return _settings.TcpChannelPort; }
            set { _settings.TcpChannelPort = value; }
        }


        /// <summary>
        /// Browsable(false) marks this as hidden from the grid even though it has a category and
        /// order; code can still read and write it through the wrapper.
        /// </summary>
        [Order(208)]
        [ReadOnlyProperty(nameof(InRuntime))]
        [Browsable(false)]
        [DisplayName("Привязка к IP-адресу")]
        [SortedCategory(ConnectionGroupName, ConnectionGroupIndex, GroupsCount)]
        public bool BindToIP
        {
            get { return _settings.BindToIP; }
            set { _settings.BindToIP = value; }
        }


        [Order(209)]
        [ReadOnlyProperty(nameof(InRuntime))]
        [Description("Использовать защищенный протокол обмена с поддержкой шифрования и аутентификации (на основе учетных записей Windows)")]
        [DisplayName("Использовать защищенный протокол обмена")]
        [SortedCategory(ConnectionGroupName, ConnectionGroupIndex, GroupsCount)]
        public bool TcpChannelSecure
        {
            get { return _settings.TcpChannelSecure; }
            set { _settings.TcpChannelSecure = value; }
        }


        [Order(210)]
        [ReadOnlyProperty(nameof(InRuntime))]
        [Description("Передавать данные между компьютерами только по изменению, даже при обновлении метки времени")]
        [DisplayName("Передача данных по изменению")]
        [SortedCategory(ConnectionGroupName, ConnectionGroupIndex, GroupsCount)]
        public bool NetworkScanByChange
        {
            get { return _settings.NetworkScanByChange; }
            set { _settings.NetworkScanByChange = value; }
        }


        [Order(211)]
        [ReadOnlyProperty(nameof(InRuntime))]
        [Description("Если запрещено, то взаимодействие с архивной БД других серверов осуществляется через запущенный на сервере экземпляр SelbeLia")]
        [DisplayName("Запретить прямое подключение к сетевым БД")]
        [SortedCategory(ConnectionGroupName, ConnectionGroupIndex, GroupsCount)]
        public bool DisableAccessArchiveDb
        {
            get { return _settings.DisableAccessArchiveDb; }
            set { _settings.DisableAccessArchiveDb = value; }
        }


        [Order(212)]
        [ReadOnlyProperty(nameof(InRuntime))]
        [DisplayName("Таймаут подключения к сетевым компьютерам")]
        [SortedCategory(ConnectionGroupName, ConnectionGroupIndex, GroupsCount)]
        public TimeSpan NetTimeout
        {
            // Stored as integer milliseconds, and the setter truncates fractions. For example, 2.5
            // s stores 2500 and 1.9 ms stores 1. NetScanPeriod, RedundancySyncPeriod and
            // RedundancyTimeout use the same conversion.
            get { return TimeSpan.FromMilliseconds(_settings.NetTimeout); }
            set { _settings.NetTimeout = (int) value.TotalMilliseconds; }
        }

        [Order(213)]
        [ReadOnlyProperty(nameof(InRuntime))]
        [DisplayName("Период проверки подключения к сетевым компьютерам")]
        [SortedCategory(ConnectionGroupName, ConnectionGroupIndex, GroupsCount)]
        public TimeSpan NetScanPeriod
        {
            get { return TimeSpan.FromMilliseconds(_settings.NetScanPeriod); }
            set { _settings.NetScanPeriod = (int) value.TotalMilliseconds; }
        }

        [Order(214)]
        [ReadOnlyProperty(nameof(InRuntime))]
        [DisplayName("Максимальный размер пакета при обновлении проекта (в байтах)")]
        [SortedCategory(ConnectionGroupName, ConnectionGroupIndex, GroupsCount)]
        public int MaxBufferSize
        {
            get { return _settings.MaxBufferSize; }
            // A zero or negative size is replaced by 256000 before storing, so entering 0 or -1
            // stores 256000. Positive values pass unchanged.
            set { if (value <= 0) value = 256000; _settings.MaxBufferSize = value; }
        }

        [Order(215)]
        [ReadOnlyProperty(nameof(InRuntime))]
        [DisplayName("Запрещать квитирование сообщений при отсутствии связи с сервером")]
        [SortedCategory(ConnectionGroupName, ConnectionGroupIndex, GroupsCount)]
        public bool DisableAckDisconnectedServer
        {
            get { return _settings.DisableAckDisconnectedServer; }
            set { _settings.DisableAckDisconnectedServer = value; }
        }

        #endregion


        #region Props ManualConnection

        /// <summary>
        /// Manual connections are offered only when the settings belong to a host item whose
        /// project has at least two computers. With a single computer, or no host item, the option
        /// stays hidden.
        /// </summary>
        [Browsable(false)]
        public bool IsShowManualCompConnections => 
            _settings.HostItem != null && _settings.HostItem.Project.Computers.Count > 1;

        /// <summary>
        /// RefreshProperties.All matters here because GetProperties adds the per-computer
        /// connection entries only while this is on.
        /// </summary>
        [Order(301)]
        [ReadOnlyProperty(nameof(InRuntime))]
        [BrowsableProperty(nameof(IsShowManualCompConnections))]
        [RefreshProperties(RefreshProperties.All)]
        [Description("Подключаться только к указанным компьютерам")]
        [DisplayName("Ручная настройка межкомпьютерных связей")]
        [SortedCategory(ManualConnectionGroupName, ManualConnectionGroupIndex, GroupsCount)]
        public bool ManualComputerConnections
        {
            get { return _settings.ManualComputerConnections; }
            set { _settings.ManualComputerConnections = value; }
        }

        #endregion


        #region Props Redundancy Comp

        /// <summary>
        /// The counterpart of IsShowAllowDynamicComps: reservation is hidden while the
        /// multi-computer start is on.
        /// </summary>
        [Browsable(false)]
        public bool IsShowUseReserv => (!AllowDynamicComps);

        /// <summary>
        /// The grid refresh on change matters because IsShowOpcUaServerInSlave, IsShowRedundantIP,
        /// IsShowAllowDynamicComps and IsShowRedundancyComp all read this value.
        /// </summary>
        [Order(401)]
        [ReadOnlyProperty(nameof(InRuntime))]
        [BrowsableProperty(nameof(IsShowUseReserv))]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Использовать резервирование")]
        [SortedCategory(ReservCompGroupName, ReservCompGroupIndex, GroupsCount)]
        public bool UseReserv
        {
            get { return _settings.UseReserv; }
            set { _settings.UseReserv = value; }
        }

        [Browsable(false)]
        public bool IsShowRedundancyComp => UseReserv;

        [Order(402)]
        [ReadOnlyProperty(nameof(InRuntime))]
        [BrowsableProperty(nameof(IsShowRedundancyComp))]
        [Description("Запрет автоматического переключения на основной компьютер с резервного")]
        [DisplayName("Запрет переключения на основной")]
        [SortedCategory(ReservCompGroupName, ReservCompGroupIndex, GroupsCount)]
        public bool RedundancyDontSwitchToMaster
        {
            get { return _settings.RedundancyDontSwitchToMaster; }
            set { _settings.RedundancyDontSwitchToMaster = value; }
        }

        [Order(403)]
        [ReadOnlyProperty(nameof(InRuntime))]
        [BrowsableProperty(nameof(IsShowRedundancyComp))]
        [DisplayName("Количество попыток повтора опроса состояния компьютера")]
        [SortedCategory(ReservCompGroupName, ReservCompGroupIndex, GroupsCount)]
        public int RedundancyRetryCount
        {
            get { return _settings.RedundancyRetryCount; }
            set { _settings.RedundancyRetryCount = value; }
        }

        [Order(404)]
        [ReadOnlyProperty(nameof(InRuntime))]
        [BrowsableProperty(nameof(IsShowRedundancyComp))]
        [Description("Максимальное количество передаваемых архивных значений по каждому параметру")]
        [DisplayName("Количество передаваемых архивных значений")]
        [SortedCategory(ReservCompGroupName, ReservCompGroupIndex, GroupsCount)]
        public int RedundancyMaxRequestArchiveValues
        {
            get { return _settings.RedundancyMaxRequestArchiveValues; }
            set { _settings.RedundancyMaxRequestArchiveValues = value; }
        }

        [Order(405)]
        [ReadOnlyProperty(nameof(InRuntime))]
        [BrowsableProperty(nameof(IsShowRedundancyComp))]
        [Description("Период синхронизации резервного компьютера c основным компьютером")]
        [DisplayName("Период синхронизации")]
        [SortedCategory(ReservCompGroupName, ReservCompGroupIndex, GroupsCount)]
        public TimeSpan RedundancySyncPeriod
        {
            get { return TimeSpan.FromMilliseconds(_settings.RedundancySyncPeriod); }
            set { _settings.RedundancySyncPeriod = (int) value.TotalMilliseconds; }
        }

        [Order(406)]
        [ReadOnlyProperty(nameof(InRuntime))]
        [BrowsableProperty(nameof(IsShowRedundancyComp))]
        [Description("Период синхронизации времени резервного компьютера с основным компьютером")]
        [DisplayName("Период синхронизации времени")]
        [SortedCategory(ReservCompGroupName, ReservCompGroupIndex, GroupsCount)]
        public TimeSpan RedundancyTimeSyncPeriod
        {
            // Stored as hours in a double, so nothing is truncated. For example, 30 minutes stores
            // 0.5.
            get { return TimeSpan.FromHours(_settings.RedundancyTimeSyncPeriod); }
            set { _settings.RedundancyTimeSyncPeriod = value.TotalHours; }
        }

        [Order(407)]
        [ReadOnlyProperty(nameof(InRuntime))]
        [BrowsableProperty(nameof(IsShowRedundancyComp))]
        [DisplayName("Задержка переключения после отказа")]
        [SortedCategory(ReservCompGroupName, ReservCompGroupIndex, GroupsCount)]
        [Description("Задержка переключения после отказа")]
        public TimeSpan FaultSwitchTimeout
        {
            // Stored as seconds in a double. For example, 500 ms stores 0.5 and 1.5 s stores 1.5.
            // The two restart timeouts below use the same conversion.
            get { return TimeSpan.FromSeconds(_settings.FaultSwitchTimeout); }
            set { _settings.FaultSwitchTimeout = value.TotalSeconds; }
        }

        [Order(408)]
        [ReadOnlyProperty(nameof(InRuntime))]
        [BrowsableProperty(nameof(IsShowRedundancyComp))]
        [DisplayName("Таймаут опроса состояния компьютера")]
        [SortedCategory(ReservCompGroupName, ReservCompGroupIndex, GroupsCount)]
        public TimeSpan RedundancyTimeout
        {
            get { return TimeSpan.FromMilliseconds(_settings.RedundancyTimeout); }
            set { _settings.RedundancyTimeout = (int) value.TotalMilliseconds; }
        }

        /// <summary>
        /// Browsable(false) marks this as hidden from the grid, like BindToIP, even though it also
        /// names a visibility flag.
        /// </summary>
        [Order(409)]
        [ReadOnlyProperty(nameof(InRuntime))]
        [BrowsableProperty(nameof(IsShowRedundancyComp))]
        [Browsable(false)]
        [Description("Таймаут перезапуска задачи резервирования, 0 – не использовать")]
        [DisplayName("Таймаут перезапуска задачи резервирования")]
        [SortedCategory(ReservCompGroupName, ReservCompGroupIndex, GroupsCount)]
        public TimeSpan RedundancyRestartTimeout
        {
            get { return TimeSpan.FromSeconds(_settings.RedundancyRestartTimeout); }
            set { _settings.RedundancyRestartTimeout = value.TotalSeconds; }
        }


        [Order(410)]
        [ReadOnlyProperty(nameof(InRuntime))]
        [BrowsableProperty(nameof(IsShowRedundancyComp))]
        [Browsable(false)]
        [Description("Таймаут ожидания остановки при перезапуске задачи резервирования")]
        [DisplayName("Таймаут ожидания остановки")]
        [SortedCategory(ReservCompGroupName, ReservCompGroupIndex, GroupsCount)]
        public TimeSpan RedundancyWaitForStopedRestartTimeout
        {
            get { return TimeSpan.FromSeconds(_settings.RedundancyWaitForStopedRestartTimeout); }
            set { _settings.RedundancyWaitForStopedRestartTimeout = value.TotalSeconds; }
        }

        [Order(411)]
        [ReadOnlyProperty(nameof(InRuntime))]
        [BrowsableProperty(nameof(IsShowRedundancyComp))]
        [Description("Время ожидания подтверждения переключения состояния резервирования")]
        [DisplayName("Время ожидания подтверждения переключения")]
        [SortedCategory(ReservCompGroupName, ReservCompGroupIndex, GroupsCount)]
        public TimeSpan RedundancySwitchStateTimeout
        {
            // Kept as a TimeSpan in the settings, so no unit conversion happens here, unlike the
            // millisecond, second and hour fields above.
            get { return _settings.RedundancySwitchStateTimeout; }
            set { _settings.RedundancySwitchStateTimeout = value; }
        }

        [Order(412)]
        [ReadOnlyProperty(nameof(InRuntime))]
        [BrowsableProperty(nameof(IsShowRedundancyComp))]
        [Description("Папки для синхронизации между компьютерами. Задаются относительные пути в проекте или абсолютные имена.")]
        [DisplayName("Папки для синхронизации")]
        [SortedCategory(ReservCompGroupName, ReservCompGroupIndex, GroupsCount)]
        public string[] RedundancyFoldersForSync
        {
            get { return _settings.RedundancyFoldersForSync; }
            set { _settings.RedundancyFoldersForSync = value; }
        }

        [Order(413)]
        [ReadOnlyProperty(nameof(InRuntime))]
        [BrowsableProperty(nameof(IsShowRedundancyComp))]
        [Description("Время игнорирования отказа после переключения в режим MASTER (обратное переключение произойдет, если отказ не снимется по истечении данного врвмени и на другом сервере не будет отказа)")]
        [DisplayName("Время игнорирования отказа после переключения")]
        [SortedCategory(ReservCompGroupName, ReservCompGroupIndex, GroupsCount)]
        public TimeSpan IgnoreFaultAfterSwitchTimeout
        {
            get { return _settings.IgnoreFaultAfterSwitchTimeout; }
            set { _settings.IgnoreFaultAfterSwitchTimeout = value; }
        }

        #endregion


        #region Props Redundancty Task

        /// <summary>
        /// Has no storage of its own: the count is the length of ComputersSettings, and setting it
        /// resizes that array.
        /// </summary>
        [Order(501)]
        [ReadOnlyProperty(nameof(InRuntime))]
        [RefreshProperties(RefreshProperties.All)]
        [Description("Количество компьютеров, на которых происходит дублирование")]
        [DisplayName("Количество компьютеров")]
        [SortedCategory(ReservTaskGroupName, ReservTaskGroupIndex, GroupsCount)]
        public int ComputerNum
        {
            get { return _settings.ComputersSettings.Length; }
            set
            {
                // A negative count is rejected before anything is changed.
                if (value < 0) throw new Exception("Должно быть не отрицательным");

                // A copy of the current entries is edited and then assigned back as a whole, so
                // the settings never hold a partly resized array.
                var oldArr = new List<OneComputerSettings>(_settings.ComputersSettings);
                if (value < oldArr.Count)
                {
                    // Shrinking keeps the first entries. For example, 5 entries set to 2 removes 3
                    // entries starting at index 2, leaving indices 0 and 1 intact.
                    oldArr.RemoveRange(value, oldArr.Count - value);
                }
                else if (value > oldArr.Count)
                {
                    // Growing appends new entries. Each call to GenerateNextComputerName gets a
                    // list that already holds the entries added in earlier iterations, so every
                    // generated name is made with all previous names present. For example, going
                    // from 2 to 4 makes two calls, on lists of 2 and then 3 entries.
                    for (var i = oldArr.Count; i < value; i++)
                    {
                        oldArr.Add(new OneComputerSettings(_settings.GenerateNextComputerName(oldArr)));
                    }
                }
                // The array is reassigned even when the count is unchanged; in that case it holds
                // the same entries as before.
                _settings.ComputersSettings = oldArr.ToArray();
            }
        }

        /// <summary>
        /// The acknowledgement sync options appear only while at least one computer entry exists.
        /// ComputerNum refreshes the grid when it changes, so they follow its value.
        /// </summary>
        [Browsable(false)]
        public bool IsShowRedundancyTask => ComputerNum > 0;

        [Order(502)]
        [ReadOnlyProperty(nameof(InRuntime))]
        [BrowsableProperty(nameof(IsShowRedundancyTask))]
        [Description("Передача информации о квитировании сообщений на другие компьютеры (при использовании локальных архивов)")]
        [DisplayName("Синхронизация квитирования")]
        [SortedCategory(ReservTaskGroupName, ReservTaskGroupIndex, GroupsCount)]
        public bool SyncAckMessages
        {
            get { return _settings.SyncAckMessages; }
            set { _settings.SyncAckMessages = value; }
        }

        [Order(503)]
        [ReadOnlyProperty(nameof(InRuntime))]
        [BrowsableProperty(nameof(IsShowRedundancyTask))]
        [Description("Допустимое расхождение времени при синхронизации квитирования")]
        [DisplayName("Расхождение времени при синхронизации")]
        [SortedCategory(ReservTaskGroupName, ReservTaskGroupIndex, GroupsCount)]
        public TimeSpan SyncAckMessagesDelta
        {
            get { return _settings.SyncAckMessagesDelta; }
            set { _settings.SyncAckMessagesDelta = value; }
        }

        [Order(504)]
        [ReadOnlyProperty(nameof(InRuntime))]
        [BrowsableProperty(nameof(IsShowRedundancyTask))]
        [Description("Игнорировать различие текста сообщений на разных компьютерах")]
        [DisplayName("Игнорировать различие текста")]
        [SortedCategory(ReservTaskGroupName, ReservTaskGroupIndex, GroupsCount)]
        public bool SyncAckMessagesIgnoreText
        {
            get { return _settings.SyncAckMessagesIgnoreText; }
            set { _settings.SyncAckMessagesIgnoreText = value; }
        }

        #endregion


        #region Props Archiving

        /// <summary>
        /// Both archive limits are plain pass-through values with no range check in this wrapper.
        /// </summary>
        [Order(601)]
        [ReadOnlyProperty(nameof(InRuntime))]
        [Description("Максимальное общее количество значений в очереди записи")]
        [DisplayName("Максимальное общее количество значений в очереди записи")]
        [SortedCategory(ArchiveTaskGroupName, ArchiveTaskGroupIndex, GroupsCount)]
        public int MaxAllValuesInRtLayer
        {
            get { return _settings.MaxAllValuesInRtLayer; }
            set { _settings.MaxAllValuesInRtLayer = value; }
        }

        [Order(602)]
        [ReadOnlyProperty(nameof(InRuntime))]
        [Description("Максимальное общее количество значений в кеше")]
        [DisplayName("Максимальное общее количество значений в кеше")]
        [SortedCategory(ArchiveTaskGroupName, ArchiveTaskGroupIndex, GroupsCount)]
        public int MaxAllValuesInCache
        {
            get { return _settings.MaxAllValuesInCache; }
            set { _settings.MaxAllValuesInCache = value; }
        }

        #endregion
        

        /// <summary>
        /// First the declared properties are filtered against the requested attributes by
        /// AttributeHlp. Then the generated descriptors are appended, so they come after all
        /// declared properties in the returned collection.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            var propList = AttributeHlp.FilterPropertiesList(this, attributes);

            // Adds one descriptor per computer settings entry, in array order, so their number
            // follows ComputerNum. With zero entries, none are added.
            foreach (var oneComputerSettings in _settings.ComputersSettings)
            {
                propList.Add(new OneComputerProperty(oneComputerSettings, _settings));
            }

            // Connection entries are added only when manual connections are on and a host item
            // exists. The HostItem check also guards the access to its Project.
            if (ManualComputerConnections && _settings.HostItem != null)
            {
                foreach (var computer in _settings.HostItem.Project.Computers)
                {
                    // The host itself is skipped by reference identity, so a project with three
                    // computers adds two connection entries.
                    if (!ReferenceEquals(computer, _settings.HostItem))
                    {
                        propList.Add(new OneComputerConnectionProperty(computer, _settings));
                    }
                }
            }

            // A new collection is built on every call, so changes to ComputerNum or
            // ManualComputerConnections show up the next time the grid asks for properties.
            return new PropertyDescriptorCollection(propList.ToArray());
        }


        #region Implementation IComponent

        /// <summary>
        /// Part of IComponent. The grid may set and read Site, and Browsable(false) keeps it out of
        /// the property list.
        /// </summary>
        [Browsable(false)]
        public ISite Site { get; set; }

        public event EventHandler Disposed;
        /// <summary>
        /// Does nothing: the wrapper holds only a reference to the settings and does not dispose of
        /// that object.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
