using System;
using System.Collections.Generic;
using System.Text;
using AlvaVio.Library.Network;
using AlvaVio.Library.Persistence;
using SelbeLia.Common;
using SelbeLia.Hlp.Settings.Reduplication;

namespace SelbeLia.Hlp.Settings
{
    /// <summary>
    /// Settings for one computer, loaded from property 5 of the Computer category; UseReserv is
    /// kept separately in property 3.
    /// </summary>
    public sealed class ConnectionSettings : SettingsBase
    {
        /// <summary>
        /// Set by Load and never serialized; Save dereferences it, so a settings object not made by
        /// Load cannot be saved.
        /// </summary>
        [NonSerialized, System.Xml.Serialization.XmlIgnore]
        public ComputerHlp HostItem;


        /// <summary>
        /// Excluded from XML because Load and Save keep it in its own property rather than in the
        /// serialized class.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public bool UseReserv { get; set; }

        private bool _opcUaServerEnabled = false;

        /// <summary> Включение компонента OpcUaServer</summary>
        public bool OpcUaServerEnabled
        {
            get { return _opcUaServerEnabled; }
            set { _opcUaServerEnabled = value; }
        }
        private bool _useUaNetClientConnection = false;

        /// <summary> Определяет, использовать ли .Net Framework клиент, или компоненты с C++.  </summary>
        public bool UseUaNetClientConnection
        {
            get { return _useUaNetClientConnection; }
            set { _useUaNetClientConnection = value; }
        }

        private bool _uaNetWaitInitData = false;
        public bool UaNetWaitInitData
        {
            get { return _uaNetWaitInitData; }
            set { _uaNetWaitInitData = value; }
        }


        private bool _opcUaServerInSlave = false;

        /// <summary> Если включено это свойство, то OPC UA сервер будет запущен и на резервном компьютере</summary>
        public bool OpcUaServerInSlave
        {
            get { return _opcUaServerInSlave; }
            set { _opcUaServerInSlave = value; }
        }
        private bool _opcUaLog = false;
        /// <summary> Логгирование опроса OPC UA сервера </summary>
        public bool OpcUaLog
        {
            get { return _opcUaLog; }
            set { _opcUaLog = value; }
        }

        private int _opcUaServerPort = 55100;
        /// <summary> Порт OPC UA сервера</summary>
        public int OpcUaServerPort
        {
            get { return _opcUaServerPort; }
            set { _opcUaServerPort = value; }
        }
        /// <summary>
        /// Zero means unset; the getter then reports 1000, so a stored 0 can never be read back as
        /// 0.
        /// </summary>
        private int _opcUaServerMaxSessionCount = 0;

        /// <summary> Максимальное количество сессий в OPC UA сервере. По умолчанию: 1000</summary>
        public int OpcUaServerMaxSessionCount
        {
            get { return (_opcUaServerMaxSessionCount != 0) ? _opcUaServerMaxSessionCount : 1000; }
            set { _opcUaServerMaxSessionCount = value; }
        }
        private int _opcUaServerMaxSessionsForFault = 0;
        /// <summary> Количество сессий OPC UA сервера, учитываемых при отказе</summary>
        public int OpcUaServerMaxSessionsForFault
        {
            get { return _opcUaServerMaxSessionsForFault; }
            set { _opcUaServerMaxSessionsForFault = value; }
        }

        /// <summary>
        /// Zero means unset; the getter then reports 200 threads.
        /// </summary>
        private int _opcUaServerMaxRequestThreadCount = 0;

        /// <summary> Максимальное количество потоков обработки запросов OPC UA сервера. По умолчанию: 200</summary>
        public int OpcUaServerMaxRequestThreadCount
        {
            get { return (_opcUaServerMaxRequestThreadCount != 0) ? _opcUaServerMaxRequestThreadCount : 200; }
            set { _opcUaServerMaxRequestThreadCount = value; }
        }
        /// <summary>
        /// Zero means unset; the getter then reports 5000 queued requests.
        /// </summary>
        private int _opcUaServerMaxQueuedRequestCount = 0;

        /// <summary> Максимальное количество запросов в очереди OPC UA сервера. По умолчанию: 5000 </summary>
        public int OpcUaServerMaxQueuedRequestCount
        {
            get { return (_opcUaServerMaxQueuedRequestCount != 0) ? _opcUaServerMaxQueuedRequestCount : 5000; }
            set { _opcUaServerMaxQueuedRequestCount = value; }
        }
        private int _numDummyConnections = 0;

        public int NumDummyConnections
        {
            get { return _numDummyConnections; }
            set { _numDummyConnections = value; }
        }
        private string _mainIP = string.Empty;

        /// <summary> Адрес основного компьютера</summary>
        public string MainIP
        {
            // Dynamic computers hide the address entirely; otherwise the computer list, when not
            // empty, takes precedence over the stored value.
            get 
            { 
                if (_allowDynamicComps) 
                    return string.Empty;

                if (_computersSettings == null || _computersSettings.Length < 1)
                    return MainIPInternal;


                // The first listed entry whose Ips contain a local address wins, so order in
                // ComputersSettings matters.
                foreach (var o in _computersSettings)
                {
                    if (!string.IsNullOrEmpty(o.Ips) && IPAddressHlp.ContainLocalAddress(o.Ips))
                        return o.Ips;
                }

                StringBuilder sb = new StringBuilder();
                foreach (var o in _computersSettings)
                {
                    if (!string.IsNullOrEmpty(o.Ips))
                    {
                        if (sb.Length > 0)
                            sb.Append(',');
                        sb.Append(o.Ips.Trim());
                    }
                }

                return sb.ToString();
            }
            set 
            {
                // While a computer list exists the address is derived from it, so assignments are
                // silently dropped.
                if (_computersSettings != null && _computersSettings.Length > 0)
                    return;

                _mainIP = value; 
            }
        }

        /// <summary>
        /// Raw stored address that bypasses the computer list; an empty or null assignment is
        /// ignored to keep the previous value.
        /// </summary>
        public string MainIPInternal
        {
            get { return _mainIP; }
            set 
            {
                if (!string.IsNullOrEmpty(value))
                    _mainIP = value; 
            }
        }

        /// <summary>
        /// Unlike MainIPInternal, this accepts empty or null and can clear the address.
        /// </summary>
        internal void SetMainIPInternal(string newVal)
        {
            _mainIP = newVal;
        }

        private string _redundantIP = string.Empty;

        /// <summary> Адрес резервного компьютера </summary>
        public string RedundantIP
        {
            // Returns empty while dynamic computers are allowed, even if an address is stored.
            get { return _allowDynamicComps ? string.Empty : _redundantIP; }
            set { _redundantIP = value; }
        }


        private bool _allowDynamicComps = false;

        /// <summary> Разрешить динамическое изменение первичного и вторичного компьютеров  на основе их настроек</summary>
        public bool AllowDynamicComps
        {
            get
            {
                // Two or more listed computers force dynamic mode regardless of the stored flag.
                if (_computersSettings != null && _computersSettings.Length >1)
                    return true;
                return _allowDynamicComps;
            }
            set { _allowDynamicComps = value; }
        }

        private bool _disableSyncConfigFiles = true;

        /// <summary> Отключить синхронизацию файлов конфигурации в резерве</summary>
        public bool DisableSyncConfigFiles
        {
            // Uses the raw flag, not the AllowDynamicComps getter, so a computer list alone does
            // not disable sync here.
            get { return _allowDynamicComps ||_disableSyncConfigFiles; }
            set { _disableSyncConfigFiles = value; }
        }

        private string _networkAddress = string.Empty;

        /// <summary> MAC-адреса сетки</summary>
        public string NetworkAddress
        {
            get { return _networkAddress; }
            set { _networkAddress = value; }
        }

        private string _usedNetworkAddresses = String.Empty;

        /// <summary> Используемые MAC-адреса сетки</summary>
        public string UsedNetworkAddresses
        {
            get { return _usedNetworkAddresses; }
            set { _usedNetworkAddresses = value; }
        }

        private double _reportServiceTimeout = 60;

        /// <summary> Таймаут сохранения отчета службой отчетов, секунд </summary>
        public double ReportServiceTimeout
        {
            get { return _reportServiceTimeout; }
            set { _reportServiceTimeout = value; }
        }

        private int _reportServiceRetryCount = 3;

        /// <summary> Количество попыток сохранения отчета </summary>
        public int ReportServiceRetryCount
        {
            get { return _reportServiceRetryCount; }
            set { _reportServiceRetryCount = value; }
        }

        private int _tcpChannelPort = 0;

        /// <summary> Порт TCP канала. По умолчанию 3675</summary>
        public int TcpChannelPort
        {
            // Zero means unset; the getter then reports 3675.
            get { return _tcpChannelPort != 0 ? _tcpChannelPort : 3675; }
            set { _tcpChannelPort = value; }
        }

        private bool _bindToIP = false;

        /// <summary> Определяет параметры tcp соединения с сервером. true - используется соединения только по ip адресу, по MAC - отключен</summary>
        public bool BindToIP
        {
            get { return _bindToIP; }
            set { _bindToIP = value; }
        }
        
        private bool _tcpChannelSecure = false;

        /// <summary> Использовать защищенный TCP канал </summary>
        public bool TcpChannelSecure
        {
            get { return _tcpChannelSecure; }
            set { _tcpChannelSecure = value; }
        }

        private bool _networkScanByChange = false;

        /// <summary> Пересканировать сеть при изменении её параметров </summary>
        public bool NetworkScanByChange
        {
            get { return _networkScanByChange; }
            set { _networkScanByChange = value; }
        }


        private bool _disableAccessArchiveDb = true;

        /// <summary> для резервного компьютера. Отключить доступ со стороны слейв к БД </summary>
        public bool DisableAccessArchiveDb
        {
            get { return _disableAccessArchiveDb; }
            set { _disableAccessArchiveDb = value; }
        }

        /// <summary>
        /// Milliseconds; a stored zero reads back as 60000.
        /// </summary>
        private int _netTimeout = 60 * 1000;

        /// <summary> Таймаут сетевого соединения </summary>
        public int NetTimeout
        {
            get { return _netTimeout != 0 ? _netTimeout : 60 * 1000; }
            set { _netTimeout = value; }
        }

        /// <summary>
        /// Milliseconds; a stored zero reads back as 30000.
        /// </summary>
        private int _netScanPeriod = 30 * 1000;

        /// <summary> Таймаут сетевого сканирования </summary>
        public int NetScanPeriod
        {
            get { return _netScanPeriod != 0 ? _netScanPeriod : 30 * 1000; }
            set { _netScanPeriod = value; }
        }

        private int _maxBufferSize = 256000;

        /// <summary> Максимальный размер пакета передачи в байтах</summary>
        public int MaxBufferSize
        {
            get { return _maxBufferSize; }
            set { _maxBufferSize = value; }
        }

        private bool _manualComputerConnections = false;

        /// <summary> Для распределенного проекта можно вручную указать связи между компьютерами</summary>
        public bool ManualComputerConnections
        {
            get { return _manualComputerConnections; }
            set { _manualComputerConnections = value; }
        }

        private List<int> _manualConnectToCompIDs = null;

        /// <summary> Связи между компьютерами</summary>
        public List<int> ManualConnectToCompIDs
        {
            // Created lazily so callers can add to it without a null check; the created list is
            // kept in the field.
            get { return _manualConnectToCompIDs ?? (_manualConnectToCompIDs = new List<int>()); }
            set { _manualConnectToCompIDs = value; }
        }

        private bool _redundancyDontSwitchToMaster ;

        /// <summary> Не пытаться переключиться в основное состояние, если работает резервный компьютер</summary>
        public bool RedundancyDontSwitchToMaster
        {
            get { return _redundancyDontSwitchToMaster; }
            set { _redundancyDontSwitchToMaster = value; }
        }


        private int _redundancyRetryCount = 3;

        /// <summary> Количество попыток при резервировании</summary>
        public int RedundancyRetryCount
        {
            // A stored zero reads back as 3 retries; negative values pass through.
            get { return _redundancyRetryCount != 0 ? _redundancyRetryCount : 3; }
            set { _redundancyRetryCount = value; }
        }


        private int _redundancyMaxRequestArchiveValues = 1000;

        /// <summary> Количество значений, передаваемых по сети при резервировании FB.ArhPar.ArhObj.IArchiveVal, IArchiveBlock </summary>
        public int RedundancyMaxRequestArchiveValues
        {
            get { return _redundancyMaxRequestArchiveValues; }
            set { _redundancyMaxRequestArchiveValues = value; }
        }


        private int _redundancySyncPeriod = 1000;

        /// <summary> Период синхронизации при резервировании по сети</summary>
        public int RedundancySyncPeriod
        {
            get { return _redundancySyncPeriod; }
            set { _redundancySyncPeriod = value; }
        }

        private double _redundancyTimeSyncPeriod = 1;

        /// <summary> Период синхронизации времени </summary>
        public double RedundancyTimeSyncPeriod
        {
            get { return _redundancyTimeSyncPeriod; }
            set { _redundancyTimeSyncPeriod = value; }
        }

        private double _faultSwitchTimeout = 10.0;
        /// <summary> Таймаут переключения при отказе </summary>
        public double FaultSwitchTimeout
        {
            get { return _faultSwitchTimeout; }
            set { _faultSwitchTimeout = value; }
        }

        private double _redundancyRestartTimeout = 0.0;

        /// <summary> Таймаут перезапуска при резервировании</summary>
        public double RedundancyRestartTimeout
        {
            get { return _redundancyRestartTimeout; }
            set { _redundancyRestartTimeout = value; }
        }


        private int _redundancyTimeout = 10*1000;

        /// <summary> Таймаут резервирования. По умолчанию 10 сек. </summary>
        public int RedundancyTimeout
        {
            // Milliseconds; a stored zero reads back as 10000.
            get { return _redundancyTimeout != 0 ? _redundancyTimeout : 10*1000; }
            set { _redundancyTimeout = value; }
        }


        private double _redundancyWaitForStopedRestartTimeout  = 30.0;

        /// <summary> Задержка ожидания остановки перед перезапуском при резервировании</summary>
        public double RedundancyWaitForStopedRestartTimeout
        {
            get { return _redundancyWaitForStopedRestartTimeout; }
            set { _redundancyWaitForStopedRestartTimeout = value; }
        }


        /// <summary>
        /// The TimeSpan is excluded from XML and persisted through RedundancySwitchStateTimeoutSec.
        /// </summary>
        private TimeSpan _redundancySwitchStateTimeout = TimeSpan.FromMinutes(1);

        /// <summary> Длительность промежуточного состояния при переключении резервного компьютера.</summary>
        [System.Xml.Serialization.XmlIgnore]
        public TimeSpan RedundancySwitchStateTimeout
        {
            get { return _redundancySwitchStateTimeout; }
            set { _redundancySwitchStateTimeout = value; }
        }

        /// <summary>
        /// Nullable so that a missing value falls back to one minute in the getter.
        /// </summary>
        private TimeSpan? _ignoreFaultAfterSwitchTimeout = TimeSpan.FromMinutes(1);

        /// <summary> Время игнорирования отказов после переключения.</summary>
        [System.Xml.Serialization.XmlIgnore]
        public TimeSpan IgnoreFaultAfterSwitchTimeout
        {
            get { return _ignoreFaultAfterSwitchTimeout ?? TimeSpan.FromMinutes(1); }
            set { _ignoreFaultAfterSwitchTimeout = value; }
        }


        /// <summary>
        /// Serialized seconds form of RedundancySwitchStateTimeout, e.g. 90 sets a 1 min 30 s
        /// timeout.
        /// </summary>
        public double RedundancySwitchStateTimeoutSec
        {
            get { return _redundancySwitchStateTimeout.TotalSeconds; }
            set { _redundancySwitchStateTimeout = TimeSpan.FromSeconds(value); }
        }


        /// <summary> Список папок для синхронизации при резервировании </summary>
        public string[] RedundancyFoldersForSync {get;set;}

        /// <summary>
        /// Never null through the getter; an assigned null is replaced by an empty array on next
        /// read.
        /// </summary>
        private OneComputerSettings[] _computersSettings = new OneComputerSettings[0];

        public OneComputerSettings[] ComputersSettings
        {
            get { return _computersSettings ?? (_computersSettings = new OneComputerSettings[0]); }
            set { _computersSettings = value; }
        }

        private bool _syncAckMessages;

        public bool SyncAckMessages
        {
            get { return _syncAckMessages; }
            set { _syncAckMessages = value; }
        }

        private TimeSpan _syncAckMessagesDelta = TimeSpan.FromMinutes(1);

        /// <summary> Границы квитирования сообщений, в диапазоне которых между приложениями определяется
        /// одно и тоже сообщение (разница во времени срабатывания сообщений и их квитирования не больше указанного значения). </summary>
        [System.Xml.Serialization.XmlIgnore]
        public TimeSpan SyncAckMessagesDelta
        {
            get { return _syncAckMessagesDelta; }
            set { _syncAckMessagesDelta = value; }
        }

        /// <summary>
        /// Serialized seconds form of SyncAckMessagesDelta, e.g. 60 is one minute.
        /// </summary>
        public double SyncAckMessagesDeltaXml
        {
            get { return _syncAckMessagesDelta.TotalSeconds; }
            set { _syncAckMessagesDelta = TimeSpan.FromSeconds(value); }
        }

        private bool _syncAckMessagesIgnoreText;

        /// <summary> Если флаг установлен, то при определении одинаковых сообщений квитирование
        /// будет выполнено без проверки совпадения текста сообщений </summary>
        public bool SyncAckMessagesIgnoreText
        {
            get { return _syncAckMessagesIgnoreText; }
            set { _syncAckMessagesIgnoreText = value; }
        }


        private int _redundancyIPPort = 0;

        /// <summary> Порт ip redundancy</summary>
        public int RedundancyIpPort
        {
            // Zero means unset; the getter then reports 3676, one above the default TCP channel
            // port.
            get { return _redundancyIPPort != 0 ? _redundancyIPPort : 3676; }
            set { _redundancyIPPort = value; }
        }

        private int _notRespondingFormTimeout = 0;

        /// <summary> Таймаут формы ожидания</summary>
        public int NotRespondingFormTimeout
        {
            // A stored zero reads back as 60.
            get { return _notRespondingFormTimeout != 0 ? _notRespondingFormTimeout : 60; }
            set { _notRespondingFormTimeout = value; }
        }

        private int _allowedMemoryUsage = 0;

        /// <summary> Макс. объем памяти программы, Мб (0 - без ограничения) </summary>
        public int AllowedMemoryUsage
        {
            get { return _allowedMemoryUsage; }
            // Negative values are clamped to 0, which means no limit.
            set { _allowedMemoryUsage = value >= 0 ? value : 0; }
        }


        private bool _includeNetMemoryInStatistics = true;

        /// <summary> Признак расчета занимаемой памяти программы </summary>
        public bool IncludeNetMemoryInStatistics
        {
            get { return _includeNetMemoryInStatistics; }
            set { _includeNetMemoryInStatistics = value; }
        }

        private TimeSpan _maxTasksTimeout = TimeSpan.Zero;

        /// <summary> Таймаут задач в SystemRoot. </summary>
        [System.Xml.Serialization.XmlIgnore]
        public TimeSpan MaxTasksTimeout
        {
            get { return _maxTasksTimeout; }
            set { _maxTasksTimeout = value; }
        }

        /// <summary>
        /// Serialized seconds form of MaxTasksTimeout; zero is kept as zero.
        /// </summary>
        public double MaxTasksTimeoutSec
        {
            get { return _maxTasksTimeout.TotalSeconds; }
            set { _maxTasksTimeout = TimeSpan.FromSeconds(value); }
        }


        private string _redundancyControlNetworks = string.Empty;

        /// <summary> Список адресов, используемых при резервировании контроля для определения живого компьютера, в формате IP;IP. </summary>
        public string RedundancyControlNetworks
        {
            get
            {
                return _redundancyControlNetworks;
            }
            set
            {
                _redundancyControlNetworks = value;
            }
        }


        private bool _redundancyNotStartIfControlNetworksFail;

        /// <summary> Запретить запуск резервного компьютера при отказе резервных сетей контроля (указанных в RedundancyControlNetworks)? </summary>
        public bool RedundancyNotStartIfControlNetworksFail
        {
            get
            {
                return _redundancyNotStartIfControlNetworksFail;
            }
            set
            {
                _redundancyNotStartIfControlNetworksFail = value;
            }
        }


        private bool _isUseAppControl;

        /// <summary> Использовать контроль приложений </summary>
        public bool IsUseAppControl
        {
            get 
            {
                return _isUseAppControl;
            }
            set
            {
                _isUseAppControl = value; 
            }
        }


        private bool _controlCanAppManage = true;

        /// <summary> Позволить управлять компьютером удаленно? </summary>
        public bool ControlCanAppManage
        {
            get
            {
                return _controlCanAppManage;
            }
            set
            {
                _controlCanAppManage = value; 
            }
        }

        private TimeSpan _controlUdpTimeout = TimeSpan.FromSeconds(10);

        /// <summary> Таймаут, с которым опрашиваются клиенты</summary>
        [System.Xml.Serialization.XmlIgnore]
        public TimeSpan ControlUdpTimeout
        {
            get
            {
                return _controlUdpTimeout;
            }
            set
            {
                _controlUdpTimeout = value; 
            }
        }


        /// <summary>
        /// Serialized seconds form of ControlUdpTimeout, e.g. 10 gives ten seconds.
        /// </summary>
        public double ControlUdpTimeoutSec
        {
            get { return _controlUdpTimeout.TotalSeconds; }
            set { _controlUdpTimeout = TimeSpan.FromSeconds(value); }
        }


        private int _controlUdpAttemptsCount = 3;

        /// <summary> Количество попыток опросить клиента</summary>
        public int ControlUdpAttemptsCount
        {
            get
            {
                return _controlUdpAttemptsCount;
            }
            set
            {
                // Zero or negative assignments fall back to 3 attempts.
                _controlUdpAttemptsCount = value > 0 ? value : 3;
            }
        }


        private int _controlAllowedMemoryUsage;

        /// <summary> Макс. объем памяти программы, Мб (0 - без ограничения) </summary>
        public int ControlAllowedMemoryUsage
        {
            get
            {
                return _controlAllowedMemoryUsage;
            }
            set
            {
                // Negative values are clamped to 0, which means no limit.
                _controlAllowedMemoryUsage = value >= 0 ? value : 0;
            }
        }


        private bool _controlNeedScreenshot = true;

        /// <summary> Сохранять скриншот при переполнении памяти? </summary>
        public bool ControlNeedScreenshot
        {
            get
            {
                return _controlNeedScreenshot;
            }
            set
            {
                _controlNeedScreenshot = value;
            }
        }


        private bool _controlNeedFullDump = true;

        /// <summary> Сохранять полный дамп памяти при переполнении памяти? </summary>
        public bool ControlNeedFullDump
        {
            get
            {
                return _controlNeedFullDump;
            }
            set
            {
                _controlNeedFullDump = value;
            }
        }


        private int _controlDumpsCount = 10;

        /// <summary> Количество сохраняемых дампов</summary>
        public int ControlDumpsCount
        {
            get
            {
                return _controlDumpsCount;
            }
            set
            {
                // Zero or negative assignments fall back to 10 dumps.
                _controlDumpsCount = value > 0 ? value : 10;
            }
        }


        private string _opcUaServerUserName = null;

        /// <summary> Имя пользователя на OPC UA сервере</summary>
        public string OpcUaServerUserName
        {
            get
            {
                return _opcUaServerUserName;
            }
            set
            {
                _opcUaServerUserName = value;
            }
        }


        private string _opcUaServerPassword = null;

        /// <summary> Пароль пользователя на OPC UA сервере</summary>
        public string OpcUaServerPassword
        {
            get
            {
                return _opcUaServerPassword;
            }
            set
            {
                _opcUaServerPassword = value;
            }
        }


        private bool _opcUaServerRequireEncrypt = false;

        /// <summary> Нужно ли шифрование подключения к OPC UA серверу</summary>
        public bool OpcUaServerRequireEncrypt
        {
            get
            {
                return _opcUaServerRequireEncrypt;
            }
            set
            {
                _opcUaServerRequireEncrypt = value;
            }
        }


        private string _opcUaInternalPassword = null;

        public string OpcUaInternalPassword
        {
            get
            {
                return _opcUaInternalPassword;
            }
            set
            {
                _opcUaInternalPassword = value;
            }
        }


        private bool _disableAckDisconnectedServer = true;

        /// <summary> Запретить квитирование и сброс квитирования для возможности корректного квитирования на резервном компьютере,
        /// если основной компьютер выключен и при этом остается работать проект </summary>
        public bool DisableAckDisconnectedServer
        {
            get
            {
                return _disableAckDisconnectedServer;
            }
            set
            {
                _disableAckDisconnectedServer = value;
            }
        }

        private int _maxAllValuesInCache = 1000000;

        /// <summary>Максимальное количество значений в кэше элемента</summary>
        public int MaxAllValuesInCache
        {
            // A stored zero reads back as one million values.
            get { return _maxAllValuesInCache != 0 ? _maxAllValuesInCache : 1000000; }
            set { _maxAllValuesInCache = value; }
        }

        private int _maxAllValuesInRTLayer = 1000000;

        /// <summary>Максимальное количество значений в слое реального времени</summary>
        public int MaxAllValuesInRtLayer
        {
            // A stored zero reads back as one million values.
            get { return _maxAllValuesInRTLayer != 0 ? _maxAllValuesInRTLayer : 1000000; }
            set { _maxAllValuesInRTLayer = value; }
        }

        #region Дополнительный код
        /// <summary>
        /// The base Load falls back to a fresh default instance when the property is absent;
        /// HostItem and UseReserv are filled in afterwards.
        /// </summary>
        public static ConnectionSettings Load(ComputerHlp item)
        {
            var settings = (ConnectionSettings)Load(item, new ConnectionSettings(), CatID.Computer, (int)PropID.Computer.ConnectionSettings);
            settings.HostItem = item;
            settings.UseReserv = item.Properties.GetBoolProperty(CatID.Computer, (int)PropID.Computer.EnableCompReserve, false, false);
            return settings;
        }


        /// <summary>
        /// A null list means checking this object's own ComputersSettings; names are compared
        /// exactly and case-sensitively.
        /// </summary>
        public bool HasThisComputerName(string name, List<OneComputerSettings> settings)
        {
            if (settings == null)
                settings = new List<OneComputerSettings>(ComputersSettings);

            foreach (var os in settings)
            {
                if (os.Name == name)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the lowest free numbered name, e.g. with "Компьютер 1" and "Компьютер 3" taken
        /// it returns "Компьютер 2".
        /// </summary>
        public string GenerateNextComputerName(List<OneComputerSettings> settings)
        {
            int index = 1;
            while (HasThisComputerName(CreateName(index), settings))
                index++;

            return CreateName(index);
        }

        private static string CreateName(int index)
        {
            return "Компьютер " + index;
        }
        #endregion Дополнительный код

        /// <summary>
        /// UseReserv is written to its own property before the class itself, since it is excluded
        /// from XML.
        /// </summary>
        public override void Save()
        {
            HostItem.Properties.SetProperty(CatID.Computer, (int)PropID.Computer.EnableCompReserve, UseReserv);

            base.Save();
        }
    }
}
