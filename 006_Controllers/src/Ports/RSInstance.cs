/*
 * Configures a controller's serial port: its mode (RS232, RS485 or modem), its number, its line
 * parameters and the protocol instance bound to it. SetModeAndProtocol is the central step. It
 * links the protocol to this port and to the protocol list of the RSType for the mode, and creates
 * or drops the modem interface. OnDeserialization repeats that linking after loading.
 * WriteBinaryConfig emits the base data, five bytes of port settings, and then the protocol's own
 * bytes unless the port is a modem. Custom actions go to the protocol when one is set.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using FB.TreeStruct;
using AlvaVio.Library;
using SelbeLia.Resources.Localization;
using AlvaVio.Library.Persistence;
using SelbeLia.Common;
using SelbeLia.Common.PropPage;
using SelbeLia.Hlp;
using SelbeLiaLib;

namespace Controllers.Ports
{
    /// <summary>
    /// Настройка соединения порта и устройства
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(RSPropConvertor))]
    public class RSInstance : PortInstance, IDeserializationCallback, INumberedInstance
    {
        /// <summary>
        /// This constructor leaves the mode at its default and sets no protocol. OnDeserialization
        /// later needs _protocolInstance to be filled in.
        /// </summary>
        public RSInstance()
            : base(null)
        {
        }

        /// <summary>
        /// The numeric codes 3 to 14 are the values WriteBinaryConfig writes as a byte.
        /// BaudRateValue reads the display text instead, so v9600 is written as 6 but reads back as
        /// 9600.
        /// </summary>
        [TypeConverter(typeof(LocalizedEnumConverter))]
        public enum BaudRateEnum
        {
            [MyDisplayName("1200")] v1200 = 3,
            [MyDisplayName("2400")] v2400 = 4,
            [MyDisplayName("4800")] v4800 = 5,
            [MyDisplayName("9600")] v9600 = 6,
            [MyDisplayName("19200")] v19200 = 7,
            [MyDisplayName("38400")] v38400 = 8,
            [MyDisplayName("57600")] v57600 = 9,
            [MyDisplayName("115200")] v115200 = 10,
            [MyDisplayName("250000")] v250000 = 11,
            [MyDisplayName("625000")] v625000 = 12,
            [MyDisplayName("1250000")] v1250000 = 13,
            [MyDisplayName("2500000")] v2500000 = 14
        }

        [TypeConverter(typeof(SelbeLiaLocalizedResourcesEnumConverter))]
        public enum ParityEnum
        {
            [Display(ResourceType = typeof(Properties.Resources), Name = "ParityEnum_No_Нет")] No = 0,
            [Display(ResourceType = typeof(Properties.Resources), Name = "ParityEnum_Even_Чет")] Even = 1,
            [Display(ResourceType = typeof(Properties.Resources), Name = "ParityEnum_Odd_Нечет")] Odd = 2
        }

        [TypeConverter(typeof(LocalizedEnumConverter))]
        public enum StopBitsEnum
        {
            /// <summary>
            /// The codes 0, 1 and 2 are written as one byte. The "1,5" option is code 1.
            /// </summary>
            [MyDisplayName("1")] v1 = 0,
            [MyDisplayName("1,5")] v15 = 1,
            [MyDisplayName("2")] v2 = 2
        }

        [TypeConverter(typeof(LocalizedEnumConverter))]
        public enum BitCountEnum
        {
            /// <summary>
            /// The code equals the bit count, so the byte written is 7 or 8.
            /// </summary>
            [MyDisplayName("7")] v7 = 7,
            [MyDisplayName("8")] v8 = 8
        }

        public RSInstance(string typeID)
            : base(typeID)
        {
            _mode = RSMode.RS485;
            // Without a ConfigManager instance, no protocol is assigned and CurrentProtocol stays
            // null.
            if (ConfigManager.HasInstance)
                SetModeAndProtocol(_mode, RSType.GetTypeForRSMode(_mode).ProtocolsCollection.Protocols[0].CreateInstance());
        }

        #region Fields
        private ProtocolInstance _protocolInstance;
        private RSMode _mode;
        private int _portNumber;
        private BaudRateEnum _baudRate = BaudRateEnum.v9600;
        private ParityEnum _parity;
        private StopBitsEnum _stopBits;
        private BitCountEnum _bitCount = BitCountEnum.v8;
        private PortInterface _interface;
        #endregion

        [Browsable(false)]
        [XmlIgnore]
        public PortInterface Interface
        {
            get
            {
                // The modem interface is created lazily, and only in modem mode. In other modes
                // this returns null.
                if (_interface == null && _mode == RSMode.Modem)
                    _interface = new Modem.ControllerModemInterface(this);

                return _interface;
            }
        }

        [Browsable(false)]
        [XmlIgnore]
        public object GridInterface => _mode == RSMode.Modem ? Interface : (object)this;

        [DisplayName("Номер порта")]
        public int Number
	    {
	        get => _portNumber;
	        set => _portNumber = value;
	    }

        [XmlIgnore]
        [Browsable(false)]
        public uint BaudRateValue => uint.Parse(LocalizedEnumConverter.GetDisplayValue(typeof(BaudRateEnum), _baudRate));

        [XmlIgnore]
        [Browsable(false)]
        public virtual int ModuleType => 0;

        [XmlIgnore]
        [Browsable(false)]
        public virtual int Dimension => 1;

        [XmlIgnore]
        [Browsable(false)]
        public virtual int MaxNumber => 255;

        [XmlIgnore]
        [Browsable(false)]
        public virtual int MinNumber => 1;

        [DisplayName("Скорость")]
        public BaudRateEnum BaudRate
        {
            get => _baudRate;
            set => _baudRate = value;
        }

        [DisplayName("Четность")]
        public ParityEnum Parity
        {
            get => _parity;
            set => _parity = value;
        }

        [DisplayName("Стоп бит")]
        public StopBitsEnum StopBits
        {
            get => _stopBits;
            set => _stopBits = value;
        }

        [DisplayName("Размер байта")]
        public BitCountEnum BitCount
        {
            get => _bitCount;
            set => _bitCount = value;
        }

        /// <summary>
        /// The protocol is linked to this port and to the mode's protocol list before _mode
        /// changes. Because _mode is compared to mode before it is updated below, the modem
        /// interface is rebuilt only when switching into modem mode. Staying in modem mode keeps
        /// the existing interface, and leaving modem mode drops it.
        /// </summary>
        public void SetModeAndProtocol(RSMode mode, ProtocolInstance currentProtocol)
        {
            currentProtocol.PortInstance = this;
            currentProtocol.ProtocolsCollection = RSType.GetTypeForRSMode(mode).ProtocolsCollection;
            _protocolInstance = currentProtocol;

            if (mode == RSMode.Modem)
            {
                if (_protocolInstance is Modem.ProtocolModemUpLevel)
                    ((Modem.ProtocolModemUpLevel)_protocolInstance).SetPort(this);

                if (_mode != mode)
                    _interface = new Modem.ControllerModemInterface(this);
            }
            else
                _interface = null;

            _mode = mode;
        }

        [XmlIgnore]
        [Browsable(false)]
        public ProtocolInstance CurrentProtocol
        {
            get => _protocolInstance;
            set => _protocolInstance = value;
        }

        [Browsable(false)]
        [XmlElement("ProtocolOptions")]
        public DynamicObject _xmlProtocol
        {
            // Wraps the protocol so its options are serialized under ProtocolOptions. Assigning a
            // value always throws.
            get => new DynamicObject(_protocolInstance);
            set => throw new NotSupportedException();
        }

        [XmlIgnore]
        [Browsable(false)]
        public override string Category => CurrentProtocol.Protocol.Category;

        [Browsable(false)]
        public RSMode Mode => _mode;

        [Browsable(false)]
        public override bool IsValidChild(ItemType childType, ChildReference childRef)
        {
            // Every mode falls through to the base check.
            switch (_mode)
            {
                default:
                    return base.IsValidChild(childType, childRef);
            }
        }

        /// <summary>
        /// Проверка подключения драйвера к порту RS
        /// </summary>
        /// <param name="protocolDriverID">DriverId драйвера проверяемого</param>
        public override bool IsSupportProtocol(ProtocolDrivers protocolDriverID)
        {
            // For None, a port with no protocol also matches; for a specific driver a protocol must
            // be set and match.
            return protocolDriverID == ProtocolDrivers.None
                ? _protocolInstance == null || _protocolInstance.DriverID == (int)protocolDriverID
                : _protocolInstance != null && _protocolInstance.DriverID == (int)protocolDriverID;
        }

        public override Type[] GetPropPages()
        {
            return new Type[] {typeof(RSPropPage)};
        }

        public override void OnInsertInProject()
        {
            base.OnInsertInProject();
            // Passes the host folder's tree item to CorrectNumber, which requires HostObject to be
            // a VavFolder.
            CorrectNumber(((VavFolder)HostObject).HostTreeItem);
        }

        public override void WriteBinaryConfig(BinaryWriter w)
        {
            base.WriteBinaryConfig(w);
            
            // Five bytes follow the base data in this order: number, baud code, bit count, parity,
            // stop bits. The defaults 9600, 8 bits, no parity and 1 stop bit give 6, 8, 0, 0 after
            // the number, and the number itself is truncated to one byte.
            w.Write((byte)Number);
            w.Write((byte)BaudRate);
            w.Write((byte)BitCount);
            w.Write((byte)Parity);
            w.Write((byte)StopBits);
            // In modem mode the protocol's basic configuration is not written here. The extended
            // configuration below is still delegated in every mode.
            if (_mode != RSMode.Modem)
                CurrentProtocol.WriteBinaryConfig(w);
        }

        public override void WriteBinaryExtendedConfig(BinaryWriter w, BinaryWriterHlp writerHlp)
        {
            CurrentProtocol.WriteBinaryExtendedConfig(w, writerHlp);
        }

        public void OnDeserialization(object sender)
        {
            // на случай, если фудет изменен тип драйвера в константах
            _protocolInstance.PortInstance = this;
            // Restores the links that are not stored in the serialized data. This requires a
            // protocol to have been loaded.
            _protocolInstance.ProtocolsCollection = RSType.GetTypeForRSMode(_mode).ProtocolsCollection;
        }

        public override object DoCustomAction(string action)
        {
            // The protocol takes precedence for custom actions, and the base handles them only
            // when no protocol is set.
            return _protocolInstance != null ? _protocolInstance.DoCustomAction(action) : base.DoCustomAction(action);
        }
        public override string[] GetCustomActionsList()
        {
            return _protocolInstance != null ? _protocolInstance.GetCustomActionsList() : base.GetCustomActionsList();
        }
    }
}
