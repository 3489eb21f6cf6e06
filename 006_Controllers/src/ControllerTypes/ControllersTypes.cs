/*
 * Defines the controller types and instances of a configuration tree, along with the property-grid
 * pieces that let a user choose a preferred port for each protocol driver. A controller type's
 * host object wraps whatever instance its CreateInstance builds, and VariablePortsType swaps in
 * VariablePortsInstance as its default instance. The MasterLink instance locks most of its
 * settings to fixed values and, in CheckConfig, checks the serial drivers its tasks use against
 * the enabled program features. PrefferedPortForDriversTypeDescriptor builds one property row per
 * protocol driver, and all rows read and write a single driver-to-port-name dictionary.
 * VariablePortsInstance, when inserted into a project, makes its child port objects match its
 * configured serial count and Ethernet flag.
 */
using FB.VisualFB;
using SelbeLiaLib;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using FB;
using FB.TreeStruct;
using Controllers.Configuration;
using Controllers.Ports;
using AlvaVio.Library;
using SelbeLia.Common;
using SelbeLia.Hlp;
using System.Linq;
using Controllers.ControllerTypes;
using System.Net;

namespace Controllers.ControllerTypes
{
    public class ControllerType : FB.TreeStruct.ItemType
    {
        public string InternalModulesProtocol;
        /// <summary>
        /// путь к исполняемому файлу для типа контроллера основанного на коммуникационном процессоре
        /// </summary>
        public string PathToExec = string.Empty;

        /// <summary>
        /// Ethernet limits on parameter count, written-parameter count and context size; the Serial
        /// trio below caps the same quantities with much smaller defaults.
        /// </summary>
        public int EthernetMaxNumberOfParameters = 666;
        public int EthernetMaxNumberOfWritingParam = 100;
        public int EthernetMaxContextSize = 16000;

        public int SerialMaxNumberOfParameters = 100;
        public int SerialMaxNumberOfWritingParam = 30;
        public int SerialMaxContextSize = 598;

        public int MaxNumberOfSerialTask = 255;
        public int MaxNumberOfFbTask = 255;


        public ControllerType()
            : base()
        {
        }

        public override ItemKind Kind
        {
            get { return ItemKind.Controller; }
        }

        /// <summary>
        /// With no InstanceClass configured, the type builds a plain ControllerInstance carrying
        /// this TypeID; otherwise the base type decides which class to build.
        /// </summary>
        public override ItemInstance CreateInstance()
        {
            if (InstanceClass == null)
                return new ControllerInstance(TypeID);
            else
                return base.CreateInstance();
        }

        /// <summary>
        /// The cast requires that whatever CreateInstance returns, including an InstanceClass-built
        /// object, is a CompositeInstance; anything else throws InvalidCastException here.
        /// </summary>
        public override object CreateHostObject()
        {
            ControllerHostObject r = new ControllerHostObject();
            r.Instance = (CompositeInstance)CreateInstance();
            return r;
        }
    }

    /// <summary>
    /// Windows-hosted controller whose Browsable(false) overrides hide almost every setting from
    /// the property grid; most setters are empty, so writes are dropped and the fixed getter value
    /// wins, while the archive place, archive period, event size, depth and current-values
    /// properties still pass through to the base.
    /// </summary>
    [Serializable, TypeConverter(typeof(PropDispNameTypeConverter))]
    public class MasterLinkControllerInstance : WindowsControllerInstance
    {
        public MasterLinkControllerInstance(string typeID)
            : base(typeID) { }

        /// <summary>
        /// Builds a fresh Ethernet port instance that is not placed in the project tree and returns
        /// it as the only element of the list. If the Ethernet type has no UpperLevel protocol, the
        /// instance comes back with its default protocols and address untouched.
        /// </summary>
        public override List<Controllers.Ports.PortInstance> GetPortForUpperScanDriver()
        {
            var ethernetType = (PortType)ConfigManager.Instance.GetItem(ItemKind.Port, "Ethernet");
            var ethernetInstance = (EthernetInstance)ethernetType.CreateInstance();
            foreach (Protocol p in ethernetType.ProtocolsCollection.Protocols)
            {
                if (p.ProtocolDriverID == ProtocolDrivers.UpperLevel)
                {
                    var protocolInstance = p.CreateInstance();
                    protocolInstance.PortInstance = ethernetInstance;
                    protocolInstance.ProtocolsCollection = ethernetType.ProtocolsCollection;
                    // This replaces the instance's whole protocol list, so the port carries only
                    // the UpperLevel protocol.
                    ethernetInstance.ProtocolInstances = new[] { protocolInstance };
                    ethernetInstance.MainIPAddress = IPAddress.Loopback;
                    // Only the first UpperLevel protocol found is attached.
                    break;
                }
            }

            return new List<Controllers.Ports.PortInstance> { ethernetInstance };
        }

        protected override string ProcessFileName
        {
            get { return $@"MasterPLC\MasterLink\MasterLink.EXE"; }
        }

        protected override int DefaultUDPRemotePort
        {
            get { return 30548; }
        }

        public override uint SystemCode
        {
            get { return 0xa4f345bb; }
        }

        /// <summary>
        /// Rejects the configuration when none of the three MasterLink-related features is active.
        /// An active UpperLevel feature accepts any configuration without counting drivers.
        /// Otherwise the number of distinct qualifying serial drivers may not exceed 1 with the
        /// RTU-slave feature on, or 0 without it.
        /// </summary>
        public override void CheckConfig(ControllerConfig config)
        {
            bool featureMasterLinkActive = SelbeLia.Config.ProgramFeatures.IsFeatureActive(EProgramFeature.pfUseMasterLinkBase);
            bool featureMasterLinkRTUSlaveActive = SelbeLia.Config.ProgramFeatures.IsFeatureActive(EProgramFeature.pfUsePLCDrv_MODBUS_SLAVE);
            bool featureUpperlevelActive = SelbeLia.Config.ProgramFeatures.IsFeatureActive(EProgramFeature.FTR_UpperLevel);

            if (!featureMasterLinkActive && !featureMasterLinkRTUSlaveActive && !featureUpperlevelActive)
                throw new InvalidOperationException($"{((VavFolder)HostObject).HostTreeItem.Name} : модуль MasterLink не включен в данную версию");
            else
            {
                if (featureUpperlevelActive)
                    return;
                else
                {
                    // Worked example: with the slave feature on, two serial tasks sharing driver
                    // ID 20 count as 1 and pass. A third task with driver ID 21 raises the count
                    // to 2, which exceeds 1 and throws.
                    int maxSerialNetworksCount = (featureMasterLinkRTUSlaveActive) ? 1 : 0;
                    var driversInUseCount = new Dictionary<ProtocolDrivers, int>();
                    // Only TaskSerial entries whose InterfaceOptions is an RSInstance are counted;
                    // every other task is ignored.
                    foreach (TaskConfig taskConfig in config.Tasks)
                    {
                        if (taskConfig is TaskSerial)
                        {
                            var serialInstanceOptions = ((TaskSerial)taskConfig).InterfaceOptions as RSInstance;
                            if (serialInstanceOptions != null)
                            {
                                var driverID = serialInstanceOptions.CurrentProtocol.Protocol.ProtocolDriverID;
                                // Counts only driver IDs from 13 up to but not including 50, and
                                // never ModbusRTUMaster, so a Modbus RTU master task does not use
                                // up the allowance.
                                if ((int)driverID >= 13 && (int)driverID < 50 && driverID != ProtocolDrivers.ModbusRTUMaster)
                                    driversInUseCount[driverID] = 1; // не используем значение, главное, ключ существует
                            }
                        }
                    }
                    // The dictionary's key count equals the number of distinct drivers, so reusing
                    // one driver across several tasks costs only one slot.
                    if (driversInUseCount.Count > maxSerialNetworksCount)
                        throw new System.InvalidOperationException($"{((VavFolder)HostObject).HostTreeItem.Name} : превышено допустимое количество драйверов (используется - {driversInUseCount.Count}, доступно - {maxSerialNetworksCount})");
                }
            }
        }

        /// <summary>
        /// The empty setter means AutostartPLC always reads true, no matter what is assigned or
        /// loaded.
        /// </summary>
        [Browsable(false)]
        public override bool AutostartPLC
        {
            get { return true; }
            set { return; }
        }

        /// <summary>
        /// Always false. This hides the UseEthernet property inherited through the controller
        /// chain, so Ethernet-related behaviour keyed on it stays off for MasterLink.
        /// </summary>
        [Browsable(false)]
        public override bool UseEthernet
        {
            get { return false; }
            set { return; }
        }

        [Browsable(false)]
        public override bool DebugMode
        {
            get { return true; }
            set { return; }
        }

        [Browsable(false)]
        public override int DefaultPriorityOfVisualControl
        {
            get { return 0; }
            set { return; }
        }

        [Browsable(false)]
        public override int ForegroundReadTimeout
        {
            get { return 0; }
            set { return; }
        }

        [Browsable(false)]
        public override int ForcedReadTimeout
        {
            get { return 0; }
            set { return; }
        }

        [Browsable(false)]
        public override bool DoArchiving
        {
            get { return true; }
            set { return; }
        }

        /// <summary>
        /// ArchiveStorePlace is hidden from the grid but not fixed, so a value set from code still
        /// reaches the base.
        /// </summary>
        [Browsable(false)]
        public override string ArchiveStorePlace
        {
            get => base.ArchiveStorePlace;
            set => base.ArchiveStorePlace = value;
        }

        /// <summary>
        /// Archive size is pinned at 1024 and cannot be changed through the setter.
        /// </summary>
        [Browsable(false)]
        public override uint MaxArchivSize
        {
            get => 1024;
            set { return; }
        }

        [Browsable(false)]
        public override bool UseDeadbandInArchive
        {
            get => true;
            set { return; }
        }

        [Browsable(false)]
        public override int ArchiveByTimePeriod
        {
            get => base.ArchiveByTimePeriod;
            set => base.ArchiveByTimePeriod = value;
        }

        [Browsable(false)]
        public override uint MaxArchivEventsSize
        {
            get => base.MaxArchivEventsSize;
            set => base.MaxArchivEventsSize = value;
        }



        [Browsable(false)]
        public override TimeSpan ArchiveDepthRestriction
        {
            get => base.ArchiveDepthRestriction;
            set => base.ArchiveDepthRestriction = value;
        }

        [Browsable(false)]
        public override bool ArchiveUseAsCurrentValues
        {
            get => base.ArchiveUseAsCurrentValues;
            set => base.ArchiveUseAsCurrentValues = value;
        }

        [Browsable(false)]
        public override bool StoreArchiveConfig
        {
            get => false;
            set { return; }
        }

        [Browsable(false)]
        public override bool DisableAutoLoadConfig
        {
            get => false;
            set { return; }
        }

        [Browsable(false)]
        public override bool IncludeRTValuesInConfig
        {
            get => false;
            set { return; }
        }

        [Browsable(false)]
        public override string IpLoadConfigFilter
        {
            get => null;
            set { return; }
        }

        [Browsable(false)]
        public override bool SaveParamsID
        {
            get => true;
            set { return; }
        }

        [Browsable(false)]
        public override bool HotRestartDiffVersion
        {
            get => true;
            set { return; }
        }

        /// <summary>
        /// With no getter value, MasterLink offers no preferred-port editor.
        /// </summary>
        [Browsable(false)]
        public override PrefferedPortForDriversTypeDescriptor PrefferedPortForDrivers
        {
            get => null;
        }

        [Browsable(false)]
        public override bool UseOtherControllerConnection
        {
            get => false;
        }
        [Browsable(false)]
        public override bool DirectScanByClients
        {
            get => false;
            set { return; }
        }

        [Browsable(false)]
        public override bool StoreValuesConfig
        {
            get => false;
            set { return; }
        }

        [Browsable(false)]
        public override TimeSyncMethod TimeSyncMethod
        {
            get => TimeSyncMethod.None;
            set { return; }
        }

        /// <summary>
        /// The getter defers to the base, but writes are dropped, so the period stays at whatever
        /// the base reports.
        /// </summary>
        [Browsable(false)]
        public override int TimeSyncPeriod
        {
            get => base.TimeSyncPeriod;
            set { return; }
        }

        [Browsable(false)]
        public override string IpTimeSyncFilter
        {
            get => null;
            set { return; }
        }

        [Browsable(false)]
        public override bool Use8ByteParam
        {
            get => true;
            set { return; }
        }
    }

    /// <summary>
    /// One property-grid row per protocol driver ID. It holds the names of all ports that can host
    /// that driver and offers them as a fixed drop-down through both the converter and the editor.
    /// </summary>
    public class PrefferedPortForDriversPropDescriptor : BasePropertyDescriptor, AlvaVio.Library.Property.ICollectionProvider
    {
        readonly Protocol _protocolType;
        List<string> _portNames = new List<string>();

        public PrefferedPortForDriversPropDescriptor(Protocol protocolType)
            : base(typeof(PrefferedPortForDriversTypeDescriptor), protocolType.Name, typeof(string))
        {
            _protocolType = protocolType;
        }

        public Protocol ProtocolType { get { return _protocolType; } }

        /// <summary>
        /// Looks up this driver's chosen port in the shared dictionary; when the entry is missing
        /// or empty, the first collected port name is shown instead. GetProperties adds a row only
        /// after it finds at least one port, so PortNames[0] exists for rows it builds.
        /// </summary>
        public override object GetValue(object component)
        {
            var descriptor = (PrefferedPortForDriversTypeDescriptor)component;
            string result;
            descriptor.DriverIDToPortName.TryGetValue((ProtocolDrivers)_protocolType.DriverID, out result);
            return !string.IsNullOrEmpty(result) ? result : PortNames[0];
        }

        /// <summary>
        /// The write goes into the dictionary given to the type descriptor's constructor, so the
        /// choice lands wherever the caller holds that dictionary, keyed by driver ID.
        /// </summary>
        public override void SetValue(object component, object value)
        {
            var descriptor = (PrefferedPortForDriversTypeDescriptor)component;
            descriptor.DriverIDToPortName[(ProtocolDrivers)_protocolType.DriverID] = (string)value;
        }

        /// <summary>
        /// A new converter is built on each access from the current name list, so names added later
        /// still appear.
        /// </summary>
        public override TypeConverter Converter
        {
            get { return new AlvaVio.Library.GUI.FromObjectArrayConverter(PortNames); }
        }

        public List<string> PortNames { get { return _portNames; } }

        ICollection AlvaVio.Library.Property.ICollectionProvider.Collection
        {
            get { return PortNames; }
        }

        bool AlvaVio.Library.Property.ICollectionProvider.IsEditableCollection
        {
            get { return false; }
        }

        public override object GetEditor(Type editorBaseType)
        {
            return new AlvaVio.Library.GUI.SelectFromArrayEditor(PortNames);
        }

        /// <summary>
        /// Names are kept in first-seen order without duplicates, so the first port name added
        /// becomes the default GetValue falls back to.
        /// </summary>
        public void AddPortInstances(List<PortInstance> portInstances)
        {
            foreach (var portInstance in portInstances)
            {
                string name = ((VavFolder)portInstance.HostObject).HostTreeItem.Name;
                if (!PortNames.Contains(name))
                    PortNames.Add(name);
            }
        }
    }

    /// <summary>
    /// Expandable grid node that presents one property for each protocol driver present on the
    /// controller's ports.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class PrefferedPortForDriversTypeDescriptor : CustomTypeDescriptorBase
    {
        readonly ControllerInstance _instance;
        readonly Dictionary<ProtocolDrivers, string> _driverIDToPortName;

        public PrefferedPortForDriversTypeDescriptor(ControllerInstance instance, Dictionary<ProtocolDrivers, string> driverIDToPortName)
        {
            _instance = instance;
            _driverIDToPortName = driverIDToPortName;
        }

        public Dictionary<ProtocolDrivers, string> DriverIDToPortName { get { return _driverIDToPortName; } }

        public override string ToString()
        {
            return string.Empty; // чтобы одинокий торчащий треугольник не раздражал
        }

        /// <summary>
        /// Walks every protocol in the configuration, skipping those with no driver and drivers
        /// without matching ports on this controller. Protocols sharing a driver ID merge into a
        /// single row named after the first one met. For example, two protocols of one driver with
        /// ports A,B and B,C give one row with choices A, B, C and default A.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            var list = new List<PrefferedPortForDriversPropDescriptor>();
            foreach (Protocol protocolType in ConfigManager.Instance.GetItemsByKind(ItemKind.Protocol))
            {
                if (protocolType.ProtocolDriverID == ProtocolDrivers.None)
                    continue;
                var portInstances = _instance.FindRawPortsByDriverID(protocolType.ProtocolDriverID, null);
                if (portInstances.Count == 0)
                    continue;
                // Rows are matched by driver ID, not by protocol, so the dictionary keeps one port
                // per driver.
                PrefferedPortForDriversPropDescriptor descriptor = list.Find(descriptor_ => descriptor_.ProtocolType.ProtocolDriverID == protocolType.ProtocolDriverID);
                if (descriptor == null)
                {
                    descriptor = new PrefferedPortForDriversPropDescriptor(protocolType);
                    list.Add(descriptor);
                }
                descriptor.AddPortInstances(portInstances);
            }
            PropertyDescriptor[] arr = list.ToArray();
            return new PropertyDescriptorCollection(arr);
        }
    }

    ///<summary> Контроллер переменного числа портов </summary>
    [Serializable, TypeConverter(typeof(PropDispNameTypeConverter))]
    public class VariablePortsInstance : ControllerInstance
    {
        private int _rsCount;
        private bool _useEthernet;

        /// <summary>
        /// Defaults come from the VariablePortsType only when SelbeLiaHlp has an instance;
        /// otherwise the count starts at 0 and Ethernet off. The cast requires Type to be a
        /// VariablePortsType.
        /// </summary>
        public VariablePortsInstance(string typeID)
            : base(typeID)
        {
            if (SelbeLiaHlp.HasInstance)
            {
                _rsCount = ((VariablePortsType)Type).DefaultRSCount;
                _useEthernet = ((VariablePortsType)Type).DefaultUseEthernet;
            }
        }

        [DisplayName("Количество последовательных портов")]
        public int RSCount
        {
            get { return _rsCount; }
            set { _rsCount = value; }
        }

        [DisplayName("Использовать Ethernet")]
        public virtual bool UseEthernet
        {
            get { return _useEthernet; }
            set { _useEthernet = value; }
        }

        /// <summary>
        /// Makes the child ports match RSCount and UseEthernet: first deletes extras, then creates
        /// what is missing, then runs the base handling. Serial ports are counted in enumeration
        /// order, so those past the count are deleted. Any Ethernet port is deleted when Ethernet
        /// is off.
        /// </summary>
        public override void OnInsertInProject()
        {
            int currentRSCount = 0;
            bool searchEthernet = false;
            foreach (var childObject in ((VavFolder)HostObject).HostTreeItem.EnumHlpChilds(TreeItemMask.VisibleObjects))
            {
                var portHostObject = childObject.FBObject as PortHostObject;
                if (portHostObject != null)
                {
                    bool needDelete = false;
                    if (portHostObject.Instance is RSInstance)
                    {
                        // Deleted ports stay in the count. With RSCount 2 and three existing
                        // serial ports, the count ends at 3, and the add loop below creates none.
                        ++currentRSCount;
                        if (currentRSCount > _rsCount)
                            needDelete = true;
                    }
                    else if (portHostObject.Instance is EthernetInstance)
                    {
                        // Set even when the port is deleted; that only happens with Ethernet off,
                        // when no port would be added anyway.
                        searchEthernet = true;
                        if (!_useEthernet)
                            needDelete = true;
                    }
                    if (needDelete)
                        childObject.Project.Project.DeleteItems(new object[] { childObject.TreeObject });
                }
            }
            // Adds ports from the current count up to RSCount. With RSCount 4 and two existing
            // serial ports, two new "RS232/485" ports are inserted.
            var type = ConfigManager.Instance.GetItem(ItemKind.Port, "RS232/485");
            for (int i = currentRSCount; i < _rsCount; ++i)
            {
                var hostObject = type.CreateHostObject();
                ((VavFolder)HostObject).HostTreeItem.TreeItem.InsertExistingObject(hostObject, hostObject.GetType().GUID.ToString("B"), type.Name, null);
            }
            // A new Ethernet port is added only when Ethernet is wanted and none was found among
            // the children.
            if (_useEthernet && !searchEthernet)
            {
                type = ConfigManager.Instance.GetItem(ItemKind.Port, "Ethernet");
                var hostObject = type.CreateHostObject();
                // Windows controllers get the new Ethernet port preset to the first UpperLevel
                // protocol on loopback, the same setup the MasterLink scan-driver port uses.
                if (this is WindowsControllerInstance)
                {
                    var eth = (EthernetInstance)((PortHostObject)hostObject).Instance;
                    var portType = (PortType)eth.Type;
                    foreach (Protocol p in portType.ProtocolsCollection.Protocols)
                    {
                        if (p.ProtocolDriverID == ProtocolDrivers.UpperLevel)
                        {
                            var protocolInstance = (ProtocolInstance)p.CreateInstance();
                            protocolInstance.PortInstance = eth;
                            protocolInstance.ProtocolsCollection = portType.ProtocolsCollection;
                            eth.ProtocolInstances = new[] { protocolInstance };
                            eth.MainIPAddress = IPAddress.Loopback;
                            break;
                        }
                    }
                }
                ((VavFolder)HostObject).HostTreeItem.TreeItem.InsertExistingObject(hostObject, hostObject.GetType().GUID.ToString("B"), type.Name, null);
            }
            // The base runs only after the child ports have been reconciled.
            base.OnInsertInProject();
        }
    }

    /// <summary>
    /// Default settings give new variable-port controllers two serial ports and no Ethernet.
    /// </summary>
    public class VariablePortsType : ControllerType
    {
        public bool DefaultUseEthernet;
        public int DefaultRSCount = 2;

        public VariablePortsType()
            : base()
        {
        }

        /// <summary>
        /// Like ControllerType, but with VariablePortsInstance as the instance built when no
        /// InstanceClass is set.
        /// </summary>
        public override ItemInstance CreateInstance()
        {
            if (InstanceClass == null)
                return new VariablePortsInstance(TypeID);
            else
                return base.CreateInstance();
        }
    }

}
