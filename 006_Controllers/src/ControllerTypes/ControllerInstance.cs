using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FB.TreeStruct;
using SelbeLia.Hlp;
using SelbeLiaLib;
using AlvaVio.Library;
using Controllers.Configuration;
using Controllers.Ports;

namespace Controllers.ControllerTypes
{
    /// <summary>
    /// Экземпляр контроллера: настройки связи, архива и исполнения, которые читают драйверы и
    /// конфигурация. Основа экземпляров MasterLink, Windows, отладочного, автономного и панели.
    /// </summary>
    [Serializable, TypeConverter(typeof(PropDispNameTypeConverter))]
    public class ControllerInstance : CompositeInstance
    {
        private bool _debugMode;
        private int _defaultPriorityOfVisualControl;
        private int _foregroundReadTimeout = 1000;
        private int _forcedReadTimeout = 1000;
        private bool _doArchiving;
        private string _archiveStorePlace = string.Empty;
        private string _restartStorePlace = string.Empty;
        private uint _maxArchivSize;
        private bool _useDeadbandInArchive;
        private int _archiveByTimePeriod;
        private uint _maxArchivEventsSize;
        private TimeSpan _archiveDepthRestriction;
        private bool _archiveUseAsCurrentValues;
        private bool _storeArchiveConfig;
        private bool _disableAutoLoadConfig;
        private bool _includeRTValuesInConfig;
        private string _ipLoadConfigFilter = string.Empty;
        private bool _saveParamsID;
        private bool _hotRestartDiffVersion;
        private bool _directScanByClients;
        private bool _storeValuesConfig;
        private TimeSyncMethod _timeSyncMethod;
        private int _timeSyncPeriod;
        private string _ipTimeSyncFilter = string.Empty;
        private bool _use8ByteParam;
        private bool _useRedundancy;
        private bool _hotRestart;
        private int _udpRemotePort = 30550;
        private int _readTimeout;
        private bool _procBigEndian;
        private ushort _dataSaveTimeout;
        private uint _dataActualityTimeout;
        private uint _dataStoragePeriod;
        private TimeSpan _archiveTimeVariation;
        private int _reservedArchiveParamsCount;
        private bool _storeInFlash;
        private TimeSpan _storeInFlashPeriod;
        private bool _forceLoadConfig;
        private ControllerTimeFormat _contollerTimeFormat = ControllerTimeFormat.UTC;
        private double _contollerTimeCustomOffset;
        private uint _redundantPeriod = 1000;

        public ControllerInstance(string typeID)
            : base(typeID)
        {
        }

        public override ItemKind Kind
        {
            get { return ItemKind.Controller; }
        }

        /// <summary>
        /// Код системы для проверки защиты контроллера; даёт его исполняемая среда.
        /// </summary>
        [Browsable(false)]
        public virtual uint SystemCode
        {
            get { return Const.SystemCode; }
        }

        public virtual bool DebugMode { get { return _debugMode; } set { _debugMode = value; } }
        public virtual int DefaultPriorityOfVisualControl { get { return _defaultPriorityOfVisualControl; } set { _defaultPriorityOfVisualControl = value; } }
        public virtual int ForegroundReadTimeout { get { return _foregroundReadTimeout; } set { _foregroundReadTimeout = value; } }
        public virtual int ForcedReadTimeout { get { return _forcedReadTimeout; } set { _forcedReadTimeout = value; } }
        public virtual bool DoArchiving { get { return _doArchiving; } set { _doArchiving = value; } }
        public virtual string ArchiveStorePlace { get { return _archiveStorePlace; } set { _archiveStorePlace = value; } }
        public virtual string RestartStorePlace { get { return _restartStorePlace; } set { _restartStorePlace = value; } }
        public virtual uint MaxArchivSize { get { return _maxArchivSize; } set { _maxArchivSize = value; } }
        public virtual bool UseDeadbandInArchive { get { return _useDeadbandInArchive; } set { _useDeadbandInArchive = value; } }
        public virtual int ArchiveByTimePeriod { get { return _archiveByTimePeriod; } set { _archiveByTimePeriod = value; } }
        public virtual uint MaxArchivEventsSize { get { return _maxArchivEventsSize; } set { _maxArchivEventsSize = value; } }
        public virtual TimeSpan ArchiveDepthRestriction { get { return _archiveDepthRestriction; } set { _archiveDepthRestriction = value; } }
        public virtual bool ArchiveUseAsCurrentValues { get { return _archiveUseAsCurrentValues; } set { _archiveUseAsCurrentValues = value; } }
        public virtual bool StoreArchiveConfig { get { return _storeArchiveConfig; } set { _storeArchiveConfig = value; } }
        public virtual bool DisableAutoLoadConfig { get { return _disableAutoLoadConfig; } set { _disableAutoLoadConfig = value; } }
        public virtual bool IncludeRTValuesInConfig { get { return _includeRTValuesInConfig; } set { _includeRTValuesInConfig = value; } }
        public virtual string IpLoadConfigFilter { get { return _ipLoadConfigFilter; } set { _ipLoadConfigFilter = value; } }
        public virtual bool SaveParamsID { get { return _saveParamsID; } set { _saveParamsID = value; } }
        public virtual bool HotRestartDiffVersion { get { return _hotRestartDiffVersion; } set { _hotRestartDiffVersion = value; } }
        public virtual bool DirectScanByClients { get { return _directScanByClients; } set { _directScanByClients = value; } }
        public virtual bool StoreValuesConfig { get { return _storeValuesConfig; } set { _storeValuesConfig = value; } }
        public virtual TimeSyncMethod TimeSyncMethod { get { return _timeSyncMethod; } set { _timeSyncMethod = value; } }
        public virtual int TimeSyncPeriod { get { return _timeSyncPeriod; } set { _timeSyncPeriod = value; } }
        public virtual string IpTimeSyncFilter { get { return _ipTimeSyncFilter; } set { _ipTimeSyncFilter = value; } }
        public virtual bool Use8ByteParam { get { return _use8ByteParam; } set { _use8ByteParam = value; } }
        public virtual bool UseRedundancy { get { return _useRedundancy; } set { _useRedundancy = value; } }
        public virtual bool HotRestart { get { return _hotRestart; } set { _hotRestart = value; } }
        public virtual int UDPRemotePort { get { return _udpRemotePort; } set { _udpRemotePort = value; } }

        /// <summary>
        /// Размер значения параметра в обмене с контроллером: 8 байт при 8-байтовых параметрах, иначе 4.
        /// </summary>
        [Browsable(false)]
        public int SizeParamValue
        {
            get { return Use8ByteParam ? 8 : 4; }
        }

        /// <summary>
        /// Размер полной записи параметра в ответе: флаги (2), id (2), резерв (4), время (8) и значение.
        /// </summary>
        [Browsable(false)]
        public int SizeParamTotal
        {
            get { return 16 + SizeParamValue; }
        }

        /// <summary>
        /// Период опроса (мс); 0 - берётся из свойств узла в дереве.
        /// </summary>
        public virtual int ReadTimeout { get { return _readTimeout; } set { _readTimeout = value; } }
        [Browsable(false)]
        public bool ProcBigEndian { get { return _procBigEndian; } set { _procBigEndian = value; } }
        public virtual ushort DataSaveTimeout { get { return _dataSaveTimeout; } set { _dataSaveTimeout = value; } }
        public virtual uint DataActualityTimeout { get { return _dataActualityTimeout; } set { _dataActualityTimeout = value; } }
        public virtual uint DataStoragePeriod { get { return _dataStoragePeriod; } set { _dataStoragePeriod = value; } }
        public virtual TimeSpan ArchiveTimeVariation { get { return _archiveTimeVariation; } set { _archiveTimeVariation = value; } }
        public virtual int ReservedArchiveParamsCount { get { return _reservedArchiveParamsCount; } set { _reservedArchiveParamsCount = value; } }
        public virtual bool StoreInFlash { get { return _storeInFlash; } set { _storeInFlash = value; } }
        public virtual TimeSpan StoreInFlashPeriod { get { return _storeInFlashPeriod; } set { _storeInFlashPeriod = value; } }
        public virtual bool ForceLoadConfig { get { return _forceLoadConfig; } set { _forceLoadConfig = value; } }
        public virtual ControllerTimeFormat ContollerTimeFormat { get { return _contollerTimeFormat; } set { _contollerTimeFormat = value; } }
        public virtual double ContollerTimeCustomOffset { get { return _contollerTimeCustomOffset; } set { _contollerTimeCustomOffset = value; } }
        public virtual uint RedundantPeriod { get { return _redundantPeriod; } set { _redundantPeriod = value; } }

        /// <summary>
        /// Имя узла в дереве проекта.
        /// </summary>
        [Browsable(false)]
        public virtual string Name
        {
            get { return HostObject == null ? TypeID : ((VavFolder)HostObject).HostTreeItem.Name; }
        }

        private int _otherControllerPeriod = 1000;
        private int _otherControllerPriority = 100;

        /// <summary>
        /// Период (мс) и приоритет задачи опроса других узлов.
        /// </summary>
        public virtual int OtherControllerPeriod { get { return _otherControllerPeriod; } set { _otherControllerPeriod = value; } }
        public virtual int OtherControllerPriority { get { return _otherControllerPriority; } set { _otherControllerPriority = value; } }

        /// <summary>
        /// Исполнительная система узла принимает загрузку конфигурации.
        /// </summary>
        [Browsable(false)]
        public virtual bool CanLoadControllerConfig
        {
            get { return true; }
        }

        /// <summary>
        /// Время узла синхронизируется с компьютером.
        /// </summary>
        [Browsable(false)]
        public virtual bool CanSyncTime
        {
            get { return true; }
        }

        [Browsable(false)]
        public virtual bool UseOtherControllerConnection
        {
            get { return true; }
        }

        [Browsable(false)]
        public virtual bool IgnoreConnectionErrors
        {
            get { return false; }
        }

        [Browsable(false)]
        public virtual PrefferedPortForDriversTypeDescriptor PrefferedPortForDrivers
        {
            get { return new PrefferedPortForDriversTypeDescriptor(this, new Dictionary<ProtocolDrivers, string>()); }
        }

        /// <summary>
        /// Порты, через которые драйвер верхнего уровня опрашивает контроллер.
        /// </summary>
        public virtual List<PortInstance> GetPortForUpperScanDriver()
        {
            return GetPortInstances().OfType<EthernetInstance>()
                .Where(port => port.ProtocolInstances != null && port.ProtocolInstances.OfType<ProtocolUpLevel>().Any())
                .Cast<PortInstance>().ToList();
        }

        /// <summary>
        /// Порты узла, на которых назначен протокол с данным драйвером; portType - только порты этого типа.
        /// </summary>
        public virtual List<PortInstance> FindRawPortsByDriverID(ProtocolDrivers protocolDriverId, Type portType)
        {
            var result = new List<PortInstance>();
            foreach (var port in GetPortInstances())
            {
                if (portType != null && !portType.IsInstanceOfType(port))
                    continue;
                IEnumerable<ProtocolInstance> protocols = port is EthernetInstance
                    ? ((EthernetInstance)port).ProtocolInstances ?? new ProtocolInstance[0]
                    : port is RSInstance ? new[] { ((RSInstance)port).CurrentProtocol } : new ProtocolInstance[0];
                if (protocols.Any(protocol => protocol != null && protocol.DriverID == (int)protocolDriverId))
                    result.Add(port);
            }
            return result;
        }

        /// <summary>
        /// На портах узла назначен протокол резервирования.
        /// </summary>
        public virtual bool FindRedundancyProtocol()
        {
            return FindRawPortsByDriverID(ProtocolDrivers.Redundancy, null).Count > 0;
        }

        /// <summary>
        /// Конфигурация, построенная для узла последней.
        /// </summary>
        [Browsable(false)]
        public ControllerConfig CurrentConfig { get; set; }

        private IEnumerable<PortInstance> GetPortInstances()
        {
            if (HostObject == null)
                yield break;
            foreach (ITreeObjectHlp child in ((VavFolder)HostObject).HostTreeItem.EnumHlpChilds(TreeItemMask.All))
            {
                var portHostObject = child.FBObject as PortHostObject;
                if (portHostObject != null && portHostObject.Instance is PortInstance)
                    yield return (PortInstance)portHostObject.Instance;
            }
        }

        /// <summary>
        /// Проверка конфигурации перед загрузкой: бросает InvalidOperationException, если
        /// контроллер её не примет.
        /// </summary>
        public virtual void CheckConfig(ControllerConfig config)
        {
        }

        public virtual void ToRuntime()
        {
        }

        public virtual void ToDesign()
        {
        }

        public virtual void OnChangeConnectionState(bool newState, bool oldState)
        {
        }
    }
}
