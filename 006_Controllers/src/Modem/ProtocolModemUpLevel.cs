/*
 * Holds the upper-level modem settings of a controller protocol: which configured modems are used
 * for polling and which for callback, the timing limits, the recall count and the per-command
 * handling for callbacks. Modem selections are stored as GUID lists, and the Settings property
 * resolves them against the ModemsSettings of the computer that hosts the port. Because of that,
 * SetPort has to be called before anything reads Settings. For the property grid, GridModems wraps
 * the live ID list and shows one checkbox per configured modem. Each checkbox is a GridModemCheck
 * descriptor that adds or removes its ID directly in that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;
using Controllers;
using Controllers.Ports;
using FB.VisualFB;
using AlvaVio.Library;
using SelbeLiaLib;
using FB.TreeStruct;
using System.Windows.Forms;
using SelbeLia.Hlp;
using ModemLib;


namespace Controllers.Modem
{
    [TypeConverter(typeof(PropDispNameTypeConverter))]
    [Serializable]
    public class ProtocolModemUpLevel : ProtocolInstance
    {
        #region Поля
        /// <summary>
        /// These single-ID fields are read only by CheckPersist. When the matching list is null, a
        /// non-empty ID here becomes the list's first entry and the field is reset to Guid.Empty.
        /// </summary>
        private Guid _callbackModemID = System.Guid.Empty;
        private Guid _modemID = System.Guid.Empty;

        int _address = 1;
        private int _onPeriod = 60;
        RSInstance _port;

        int _timeoutForConnectionAttempts = 60;
        int _maxConnectionTime;

        List<Guid> _callbackModemIDs = new List<Guid>();
        List<Guid> _modemIDs = new List<Guid>();

        /// <summary>
        /// A null value makes the NumberOfRecalls getter load the count from the port's interface
        /// the first time it is read.
        /// </summary>
        private ushort? _numberOfRecalls = 3;

        private bool _splitBondAfterCommandsSetDone = true;

        private int _callbackAttemptRepeatPeriod;

        private CommandsWorkUpTypes _commandsWorkUpTypes;

        #endregion

        #region Конструкторы
        public ProtocolModemUpLevel()
            : base(null)
        {
        }

        public ProtocolModemUpLevel(Protocol protocol)
            : base(protocol)
        {

        }
        #endregion

        /// <summary>
        /// The port is the only route to the modem settings, so Settings,
        /// CallbackModemPhoneNumbers, CallbackModem, Modem and a null NumberOfRecalls all depend on
        /// this call having been made first.
        /// </summary>
        public void SetPort(RSInstance port)
        {
            _port = port;
        }

        /// <summary>
        /// Goes from the port's host object to its tree item and then to the hosting computer, so
        /// all modem lookups are scoped to that computer's settings.
        /// </summary>
        ModemsSettings Settings
        {
            get
            {
                var rs = _port.HostObject;
                return ModemsSettings.GetSettings(rs.HostTreeItem.HostComputer);
            }
        }
        #region Свойства

        [Browsable(false)]
        [XmlIgnore]
        public string[] CallbackModemPhoneNumbers
        {
            // IDs with no matching modem in the settings are skipped. The result can therefore be
            // shorter than CallbackModemsID and is not index-aligned with it.
            get
            {
                var phoneNumbers = new List<string>();
                foreach (Guid id in CallbackModemIDs)
                {
                    var modemSettings=Settings.FindModemSettingsByID(id);
                    if (modemSettings!=null)
                    {
                        phoneNumbers.Add(modemSettings.PhoneNumber);
                    }
                }
                return phoneNumbers.ToArray();
            }
        }

        [Browsable(false)]
        [XmlIgnore]
        public bool HasModem
        {
            get
            {
                return ModemIDs.Count != 0;
            }
        }

        [Browsable(false)]
        [XmlIgnore]
        public Guid[] ModemsID
        {
            get
            {
                // ToArray hands out a snapshot, so changing the returned array leaves the stored
                // selection untouched.
                return ModemIDs.ToArray();
            }
        }

        [Browsable(false)]
        [XmlIgnore]
        public Guid[] CallbackModemsID
        {
            get
            {
                return CallbackModemIDs.ToArray();
            }
        }


        [DisplayName("Минимальный интервал между дозвонами (с)")]
        public int TimeoutForConnectionAttempts
        {
            get { return _timeoutForConnectionAttempts; }
            set
            {
                if (value < 0)
                {
                    throw new Exception("Должно быть не отрицательным.");
                }

                _timeoutForConnectionAttempts = value;
            }
        }

        [DisplayName("Период опроса (с)")]
        public int OnPeriod
        {
            get { return _onPeriod; }
            set
            {
                if (value < 0)
                {
                    throw new Exception("Должно быть не отрицательным.");
                }

                _onPeriod = value;
            }
        }

        [DisplayName("Максимальное время соединения (с)")]
        public int MaxConnectionTime
        {
            get { return _maxConnectionTime; }
            set
            {
                if (value < 0)
                {
                    throw new Exception("Должно быть не отрицательным.");
                }
                _maxConnectionTime = value;
            }
        }

        [DisplayName("Модемы для инициативного вызова")]
        public GridModems CallbackModem
        {
            get {
                // The grid receives the live list rather than a copy. Ticking a box therefore
                // edits this protocol's callback selection directly, and building the grid also
                // prunes IDs whose modems no longer exist.
                return new GridModems(CallbackModemIDs, Settings);
            }
        }

        [DisplayName("Модемы для опроса")]
        public GridModems Modem
        {
            get {
                return new GridModems(ModemIDs, Settings);
            }
        }

        [Browsable(false)]
        [DisplayName("Номер устройства")]
        public int Address
        {
            get { return _address; }
            set
            {
                // Accepted range is 1 to 247 inclusive, so 0 or 248 throws and the previous
                // address is kept.
                if (value < 1 || value > 247)
                {
                    throw new Exception("Допустимые значения от 1 до 247");
                }
                _address = value;
            }
        }

        [DisplayName("Количество попыток инициативного вызова")]
        public ushort NumberOfRecalls
        {
            get {
                // After the lazy load, the cached value is returned on later reads. The cast
                // requires the port's interface to be a ControllerModemInterface.
                if (!_numberOfRecalls.HasValue)
                {
                    _numberOfRecalls = ((ControllerModemInterface)_port.Interface).NumberOfRecalls;
                }
                return _numberOfRecalls.Value; 
            }
            set
            {
                // Values from 0 to 10 are accepted; for example, 11 throws and the stored count
                // stays as it was.
                if (value < 0 || value > 10)
                {
                    throw new Exception("Допустимые значения от 0 до 10");
                }
                _numberOfRecalls = value;
            }
        }

        [DisplayName("Разрывать связь после выполнения набора команд")]
        public bool SplitBondAfterCommandsSetDone
        {
            get { return _splitBondAfterCommandsSetDone; }
            set { _splitBondAfterCommandsSetDone = value; }
        }

        [DisplayName("Период повторения попыток инициативного дозвона")]
        public int CallbackAttemptRepeatPeriod
        {
            get { return _callbackAttemptRepeatPeriod; }
            set
            {
                if (value < 0)
                {
                    throw new Exception("Должно быть не отрицательным.");
                }

                _callbackAttemptRepeatPeriod = value;
            }
        }


        [DisplayName("Команды при инициативном вызове")]
        public CommandsWorkUpTypes CommandsWorkUpTypesProp
        {
            get
            {
                // Created on first access, so the grid always has an object to expand, even when
                // the field is null.
                if (_commandsWorkUpTypes == null)
                {
                    _commandsWorkUpTypes = new CommandsWorkUpTypes();
                }
                return _commandsWorkUpTypes;
            }
        }

        #endregion

        #region Методы
        /// <summary>
        /// Both arguments are passed by ref so the backing fields themselves are replaced. Example:
        /// list null and modemID = X gives list [X] with modemID empty. List null and modemID empty
        /// gives an empty list. A non-null list is left alone and modemID is ignored.
        /// </summary>
        void CheckPersist(ref Guid modemID, ref List<Guid> modemIDs)
        {
            if (modemIDs == null)
            {
                modemIDs = new List<Guid>();
                if (modemID != Guid.Empty)
                {
                    modemIDs.Add(modemID);
                    modemID = Guid.Empty;
                }
            }
        }

        /// <summary>
        /// Every read goes through CheckPersist, so callers never see a null list.
        /// </summary>
        List<Guid> CallbackModemIDs
        {
            get
            {
                CheckPersist(ref _callbackModemID, ref _callbackModemIDs);
                return _callbackModemIDs;
            }
        }

        List<Guid> ModemIDs
        {
            get
            {
                CheckPersist(ref _modemID, ref _modemIDs);
                return _modemIDs;
            }
        }
        #endregion

        public override void WriteBinaryConfig(System.IO.BinaryWriter w)
        {
            
        }

        /// <summary>
        /// Groups the CommandWorkUpType chosen for reading, writing and archive reading when a
        /// callback call arrives. Each field stays at its default until set.
        /// </summary>
        [TypeConverter(typeof(PropDispNameTypeConverter))]
        [Serializable]
        public class CommandsWorkUpTypes
        {
            private CommandWorkUpType _readData;
            private CommandWorkUpType _write;
            private CommandWorkUpType _readArchive;

            #region Свойства

            [DisplayName("Чтение")]
            public CommandWorkUpType ReadData
            {
                get
                {
                    return _readData;
                }
                set
                {
                    _readData = value;
                }
            }

            [DisplayName("Запись")]
            public CommandWorkUpType Write
            {
                get { return _write; }
                set { _write = value; }
            }

            [DisplayName("Чтение архива")]
            public CommandWorkUpType ReadArchive
            {
                get { return _readArchive; }
                set { _readArchive = value; }
            }

            #endregion

            /// <summary>
            /// An empty string keeps the collapsed grid row for this expandable object blank.
            /// </summary>
            public override string ToString()
            {
                return string.Empty;
            }
        }
    }


    /// <summary>
    /// A boolean pseudo-property for one modem. Its value is whether that modem's ID is in the
    /// grid's SettingsIDs list, so reading and writing the checkbox goes straight to the protocol's
    /// list.
    /// </summary>
    class  GridModemCheck : BasePropertyDescriptor
    {
        readonly Guid _id;
        public GridModemCheck(string name,Guid id)
            : base(typeof(GridModems), name, typeof(bool))
        {
            _id = id;
        }

        public override object GetValue(object component)
        {
            var gridModems = ((GridModems)component);
            return gridModems.SettingsIDs.Contains(_id);
        }

        public override void SetValue(object component, object value)
        {
            var modem = (GridModems)component;
            // Add does not check for an existing entry. List.Remove in the other branch drops only
            // the first occurrence of the ID.
            if ((bool)value)
            {
                modem.SettingsIDs.Add(_id);
            }
            else
            {
                modem.SettingsIDs.Remove(_id);
            }
        }
    }

    [TypeConverter(typeof(PropDispNameTypeConverter))]
    public class GridModems : CustomTypeDescriptorBase
    {

        /// <summary>
        /// This is the caller's list, shared by reference, so every edit here is seen by the owning
        /// ProtocolModemUpLevel.
        /// </summary>
        public readonly List<Guid>  SettingsIDs;
        readonly ModemsSettings _settings;


        public GridModems(List<Guid> settingsIDs,ModemsSettings settings)
        {
            SettingsIDs = settingsIDs;
            _settings = settings;
            // Pruning runs before any checkbox is shown, so stale IDs never count as selected and
            // are removed from the stored selection as well.
            SynchronizeSettings();
        }

        public override string ToString()
        {
            return string.Empty;
        }

        void SynchronizeSettings()
        {
            // Removes every ID for which the settings hold no modem; for example, [A, B] with only
            // A configured becomes [A].
            SettingsIDs.RemoveAll((id) =>{return _settings.FindModemSettingsByID(id) == null;});
        }
        #region Methods

        /// <summary>
        /// Builds one checkbox descriptor per configured modem, named by the modem's Name and keyed
        /// by its ID. The attributes filter is not applied, so the same set is returned for any
        /// argument.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            var properties = new List<GridModemCheck>();
            foreach (ModemSettings ms in _settings.Settings)
            {
                properties.Add(new GridModemCheck(ms.Name,ms.ID));
            }
            var res=properties.ToArray();
            return new PropertyDescriptorCollection(res);
        }
        #endregion
    }
}
