/*
 * Builds the external-access table of a controller task and writes it into the controller's binary
 * configuration. Each qualifying tree pin becomes one ExtAccessTaskParams entry with a Modbus
 * address, and the table can also be exported as a CSV map. Both AddTaskParam overloads create
 * entries through CreateNewParam, which advances separate address counters for bit and register
 * entries. The tree-object overload merges input and output pins that share an external-access ID
 * into a single entry. WriteTaskBody must run after all entries are collected, because it creates
 * the task pins on first use and fills each entry's fidvis before writing.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using Controllers.Protocols.ModbusMaster;
using SelbeLia.Common;

namespace Controllers.Configuration
{
    /// <summary>
    /// The order of entries in _taskParams is the order of records in the binary body and of lines
    /// in the CSV export.
    /// </summary>
    public class ExtAccessTask : TaskConfig
    {
        /// <summary>
        ///     Длина блока внешнего доступа
        /// </summary>
        private uint _maxExtAccessSize;

        /// <summary>
        /// Written as the first ushort of the task body; the configuring constructor sets
        /// UseExtendedConfig, the parameterless one leaves it zero.
        /// </summary>
        private ExtAccessTaskFlags _flags;

        /// <summary>
        /// Next free Modbus address for logical (bit cell) entries and for register entries; both
        /// start at 0 and CreateNewParam only ever moves them forward.
        /// </summary>
        private int _nextBoolAddress;
        private int _nextIntAddress;

        /// <summary>
        /// Entries are only appended here, never removed, and lookups by ExtAccessID scan the list
        /// linearly.
        /// </summary>
        protected ArrayList _taskParams = new ArrayList();

        /// <summary>
        /// The block length kept here is written by WriteTaskBody as a ushort, so values above
        /// 65535 are truncated there.
        /// </summary>
        public ExtAccessTask(ControllerConfig config, uint maxExtAccessSize) : base(config)
        {
            TaskType = TaskTypes.ExtAccess;
            _maxExtAccessSize = maxExtAccessSize;

            _period = 1000; //1сек
            _flags = ExtAccessTaskFlags.UseExtendedConfig;
        }


        /// <summary>
        /// Leaves task type, period, flags and block length at their defaults.
        /// </summary>
        public ExtAccessTask()
        {
        }

        #region  Параметры в БЕ

        public ExtAccessTaskParams[] TaskParams
        {
            // Each read returns a new typed array, so adding or replacing elements in it does not
            // affect the task; the entry objects themselves are shared.
            get { return (ExtAccessTaskParams[]) _taskParams.ToArray(typeof(ExtAccessTaskParams)); }
            set { }
        }

        #endregion

        /// <summary>
        /// Количество записей в главной конфигурации
        /// </summary>
        public int CountParamsInMainConfig => _taskPins.Count;

        #region  Поля

        public uint MaxExtAccessSize
        {
            get { return _maxExtAccessSize; }
            set { _maxExtAccessSize = value; }
        }

        /// <summary>
        /// Reports non-empty even when no parameter has been added.
        /// </summary>
        public override bool IsEmpty
        {
            get { return false; }
        }

        public ExtAccessTaskFlags Flags
        {
            get { return _flags; }
        }

        #endregion

        

        /// <summary>
        /// Merges one pin of a tree object into the entry keyed by the object's ID. Only
        /// ITreePinHlp objects are accepted, and only when their server property
        /// AvailableExtendedIO is set and their design type is primitive or DateTime. Missing
        /// properties, any other object or an exception while checking all return without a change.
        /// The first pin for an ID creates the entry, taking the value type and write permission
        /// from the object's ExtAddress properties; later pins fill its input or output slot.
        /// </summary>
        public void AddTaskParam(SelbeLia.Hlp.ITreeObjectHlp treeObject, SelbeLia.Hlp.PinIDInItem idMS, GlobalPinDef pin,GlobalPinDef LinkGlobalPin)
        {
            ExtAccessTaskParams param = null;

            SelbeLia.Hlp.ITreePinHlp _treePinHlp = null;

            int kind;
            string name;
            int idexaccess;

            try
            {
                if (treeObject is SelbeLia.Hlp.ITreePinHlp)
                {
                    _treePinHlp = treeObject as SelbeLia.Hlp.ITreePinHlp;
                    var treeItemProperties = _treePinHlp.Properties;
                    if (treeItemProperties == null)
                    {
                        return;
                    }
                    else if (treeItemProperties.GetBoolProperty(CatID.Server, (int)SelbeLia.Interfaces.ServerOptionsTypes.AvailableExtendedIO, true, false) == false)
                    {
                        return;
                    }
                    else if (_treePinHlp.DesignType.IsPrimitive == false && _treePinHlp.DesignType != typeof(DateTime))
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception)
            {
                return;
            }


            // Maps object type to entry kind: item history to ItemHistory, collection to Alarm,
            // item value to Defaulte, anything else to Web.
            if (treeObject.ObjectType == SelbeLiaLib.EObjectType.clsDouItemHistory)
                kind = (int)ExtAccessTaskParams.KindServPin.ItemHistory;
            else if (treeObject.ObjectType == SelbeLiaLib.EObjectType.clsDouCollection)
                kind = (int)ExtAccessTaskParams.KindServPin.Alarm;
            else if (treeObject.ObjectType == SelbeLiaLib.EObjectType.clsDouItemValue)
                kind = (int)ExtAccessTaskParams.KindServPin.Defaulte;
            else kind = (int)ExtAccessTaskParams.KindServPin.Web;

            name = _treePinHlp.DisplayName;
            idexaccess = _treePinHlp.ID;

            param = null;

            // Finds an existing entry with the same ID, so that the input and output pins of one
            // object end up in a single record.
            foreach (ExtAccessTaskParams _param in _taskParams)
            {
                if(_param.ExtAccessID == idexaccess)
                {
                    param = _param;
                    break;
                }
            }
                     
            if (param == null)
            {
                // A new entry is created with address -1, so its Modbus address comes from the
                // running counter of its class.
                var valueType = _treePinHlp.Properties.GetIntProperty(CatID.ExtAddress, (int)SelbeLia.Interfaces.ExtInfoOptionsTypes.ModbusValueType);
                var disableWrite = _treePinHlp.Properties.GetBoolProperty(CatID.ExtAddress, (int)SelbeLia.Interfaces.ExtInfoOptionsTypes.ModbusDisableWrite);
                param = CreateNewParam(idexaccess, (ModbusValueType)valueType, -1, disableWrite);
            }

            // When both slots are filled, the only replacement allowed is a PT_PIN value pin with
            // index 1 displacing an input pin that is not a value pin. Otherwise an output-type
            // link pin is attached only if no link is set yet. The method returns here in every
            // case.
            if ((param.pin != null && param.pout != null))
            {
                if (idMS.PinType == SelbeLiaLib.PinTypes.PT_PIN && idMS.ItemPinType == SelbeLia.Hlp.ItemPinType.Value && idMS.IndexInItem == 1 && param.idMSpin.ItemPinType != SelbeLia.Hlp.ItemPinType.Value)
                {
                    param.kind = kind;
                    param.ident = name;
                    param.ExtAccessID = idexaccess;
                    param.fidvis = 0;
                    param.pin = pin;
                    param.idMSpin = idMS;
                    if (LinkGlobalPin != null)
                    {
                        param.LinkGlobalPin = LinkGlobalPin;
                    }
                }
                else
                    if (LinkGlobalPin != null && LinkGlobalPin.IdMS.PinType == SelbeLiaLib.PinTypes.PT_POUT && param.LinkGlobalPin == null)
                    param.LinkGlobalPin = LinkGlobalPin;
                return;

            }
            else if (idMS.PinType == SelbeLiaLib.PinTypes.PT_PIN)
            {
                // An input pin fills an empty input slot, or overwrites the current one when the
                // object is an item value (kind Defaulte).
                if (param.pin == null || kind == (int)ExtAccessTaskParams.KindServPin.Defaulte)
                {
                    param.kind = kind;
                    param.ident = name;
                    param.ExtAccessID = idexaccess;
                    param.fidvis = 0;
                    param.pin = pin;
                    param.idMSpin = idMS;
                    param.LinkGlobalPin = LinkGlobalPin;
                    return;
                }
            }
            // An output pin is stored only into an empty output slot; a second output pin for the
            // same ID is ignored, and an input pin that falls through to here changes nothing.
            if (idMS.PinType == SelbeLiaLib.PinTypes.PT_POUT && param.pout == null)
            {
                param.kind = kind;
                param.ident = name;
                param.ExtAccessID = idexaccess;
                param.fidvis = 0;
                param.pout = pin;
                param.idMSpout = idMS;
            }

        }

        /// <summary>
        /// Logical types use bit cells and all others use holding registers, each with its own
        /// counter. A negative address takes the next free address and advances the counter by the
        /// type's cell span. A manual address at or past the counter moves the counter to just
        /// beyond it; a lower one leaves the counter unchanged. For example, with the register
        /// counter at 10 and a 2-register type, an automatic entry gets 10 and the counter becomes
        /// 12; a manual address 20 then moves it to 22.
        /// </summary>
        private ExtAccessTaskParams CreateNewParam(int ExtAccessID, ModbusValueType valueType, int extAccessMBAddress, bool disableWrite)
        {

            ExtAccessTaskParams newparam = new ExtAccessTaskParams();

            newparam.ExtAccessID = ExtAccessID;
            newparam.MBType = valueType;
            bool isLogical = (newparam.MBType == ModbusValueType.Логический);
            int capacity = ModbusModuleConfig.GetSpanCellsCount((isLogical ? ModbusParamType.ЛогическаяЯчейка : ModbusParamType.РегистрХранения), newparam.MBType);
            //1 - бит 16bit 2- 32bit 4 -IEEE
            //Указывается адрес внешнего доступа для Modbus – на , который выставлено значения из OPC
            //Адреса заполняются автоматически, но могут быть и заполнены вручную

            if (extAccessMBAddress < 0)
            {
                if (isLogical)
                {
                    extAccessMBAddress = _nextBoolAddress;
                    _nextBoolAddress += capacity;
                }
                else
                {
                    extAccessMBAddress = _nextIntAddress;
                    _nextIntAddress += capacity;
                }
            }
            else
            {
                if (isLogical)
                {
                    if (extAccessMBAddress >= _nextBoolAddress)
                        _nextBoolAddress = extAccessMBAddress + capacity;
                }
                else
                {
                    if (extAccessMBAddress >= _nextIntAddress)
                        _nextIntAddress = extAccessMBAddress + capacity;
                }
            }

            // The cast keeps the low 16 bits, so addresses above 65535 wrap.
            newparam.MBAddress = (ushort)extAccessMBAddress;
            // Write permission is stored inverted from disableWrite into the entry's EnableWrite
            // flag bit.
            newparam.EnableWrite = !disableWrite;

            _taskParams.Add(newparam);
            return newparam;
        }

        /// <summary>
        /// Adds an entry from explicit pins, with no tree-object checks and no merging by ID, so
        /// two calls with the same ID give two entries. Kind is Web without a write pin and
        /// ItemHistory with one. readPin must not be null, because its IdMS is read.
        /// </summary>
        public ExtAccessTaskParams AddTaskParam(GlobalPinDef readPin, GlobalPinDef writePin, int extAccessID, String name, ModbusValueType valueType, int extAccessMBAddress, bool disableWrite)
        {
            ExtAccessTaskParams param = CreateNewParam(extAccessID, valueType, extAccessMBAddress, disableWrite);
            param.kind = (int) (writePin == null ? ExtAccessTaskParams.KindServPin.Web : ExtAccessTaskParams.KindServPin.ItemHistory);
            param.ident = name;
            param.idMSpin = readPin.IdMS;
            param.pin = readPin;
            param.LinkGlobalPin = writePin;

            return param;
        }

        /// <summary>
        /// Encodes with code page 1251 into a zero-filled buffer of exactly length bytes,
        /// truncating the string to length characters; a null string yields length zero bytes. For
        /// example, "Pump" with length 6 gives four encoded bytes followed by two zeros.
        /// WriteTaskBody passes each name's own length, so names are written there without padding.
        /// </summary>
        public byte[] GetUNICODEString(string s, int length)
        {
            if (s == null)
            {
                return new byte[length];
            }
            string t = s.Substring(0, Math.Min(s.Length, length));
            byte[] Str = new byte[length];
            System.Text.Encoding.GetEncoding(1251).GetBytes(t, 0, t.Length, Str, 0);
            return Str;
        }

        

        /// <summary>
        /// Writes four parts in order: a header (flags, block length, entry count and a fixed
        /// 0x14), one record per entry, all entry names back to back, and the task pin list.
        /// </summary>
        public override void WriteTaskBody(System.IO.BinaryWriter w)
        {
            int i = 0;
            int identsize = 0;
            w.Write((ushort)Flags);
            w.Write((ushort)_maxExtAccessSize);
            w.Write((ushort)_taskParams.Count);
            w.Write((ushort)0x14);
            // Task pins are created only when none exist yet, one AddTaskPin call per entry in
            // entry order; later calls reuse them.
            bool updatePins = (_taskPins.Count == 0);

            foreach (ExtAccessTaskParams param in _taskParams)
            {
                // The output pin is preferred and the input pin is the fallback; the output flag
                // passed to AddTaskPin follows the chosen pin's type.
                GlobalPinDef _pin = param.pout;
                SelbeLia.Hlp.PinIDInItem idMS = param.idMSpout;
                if (_pin == null)
                {
                    _pin = param.pin;
                    idMS = param.idMSpin;
                }
     
                if (updatePins)
                    AddTaskPin(_pin, idMS, idMS.PinType == SelbeLiaLib.PinTypes.PT_POUT);
                // fidvis is recomputed on every write. It is the link pin's global index when that
                // index is positive, else the input pin's index, else 0 for an entry without an
                // input pin.
                param.fidvis = 0;
                if(param.pin!=null)
                { 
                    if (param.LinkGlobalPin!=null&&param.LinkGlobalPin.IdGlobal > 0)
                        param.fidvis = param.LinkGlobalPin.IdGlobal;
                    else                      
                        param.fidvis = param.pin.IdGlobal;
                }
            }

            foreach (ExtAccessTaskParams param in _taskParams)
            {
                // kind, fidvis and the name offset and length are narrowed to ushort, while
                // ExtAccessID and Iec104Address keep 32 bits.
                w.Write((ushort)param.kind);
                w.Write((Int32)param.ExtAccessID);
                w.Write(param.MBAddress);
                w.Write((ushort)param.fidvis);
                w.Write((Byte)param.Flags);
                w.Write((Byte)param.MBType);
                // identsize accumulates name lengths, so each record holds its name's start offset
                // in the name area; names of 3 and 5 characters get offsets 0 and 3.
                w.Write((ushort)identsize);
                w.Write((ushort)param.ident.Length);
                identsize += param.ident.Length;
                w.Write(param.Iec104Address);
            }

            foreach (ExtAccessTaskParams param in _taskParams)
            {
                // Names follow in record order, each exactly its character count in bytes, which
                // matches the offsets written above.
                w.Write(GetUNICODEString(param.ident, param.ident.Length));
            }

            // Writes each task pin's global index as a ushort and its flags as a byte, in task-pin
            // order.
            w.Write((ushort)_taskPins.Count);
            for (i = 0; i < _taskPins.Count; i++)
            {
                TaskPinDef param = (TaskPinDef)_taskPins[i];
                ExtAccessTaskParams param2 = ((ExtAccessTaskParams)_taskParams[i]);
                w.Write((ushort)param.IdGlobal);
                w.Write((byte)param.Flags);
                
            }
        }

        /// <summary>
        /// Opens a WPF save dialog defaulting to the host item's full name and returns if the user
        /// cancels. It then writes a header line and one semicolon-separated line per entry in code
        /// page 1251.
        /// </summary>
        public void DoSaveExternalAccessMap(SelbeLia.Hlp.ITreeItemHlp hostTreeItem)
        {
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();

            dlg.FileName = hostTreeItem.FullName + ".csv"; 
            dlg.DefaultExt = ".csv"; 
            dlg.Filter = "Список параметров CSV (.csv)|*.csv";
            if (dlg.ShowDialog() != true)
                return;

            using (var f = new System.IO.StreamWriter(dlg.FileName, false, System.Text.Encoding.GetEncoding("windows-1251")))
            {
                f.WriteLine("Группа;Параметр;Адрес;Адрес(hex);Адрес IEC104;Направление;Тип;Тип значения;Комментарий");
                foreach (ExtAccessTaskParams config in _taskParams)
                {
                    var paramType = config.MBType == ModbusValueType.Логический ? ModbusParamType.ЛогическаяЯчейка : ModbusParamType.РегистрХранения;
                  
                    Type type = config.MBType.ToType();

                    // The group is the part before the last dot and the parameter the rest.
                    // "Boiler.Temp" gives "Boiler" and "Temp", "Temp" gives an empty group, and a
                    // leading dot also gives an empty group.
                    int idx = config.ident.LastIndexOf('.');
                    String group = idx > 0 ? config.ident.Substring(0, idx) : "";
                    String ident = config.ident.Substring(idx + 1);

                    // The comment comes from the project item with the entry's ID, with line
                    // breaks turned into spaces so each record stays on one line; a missing item
                    // gives an empty comment.
                    var extItem = hostTreeItem.Project.SafeItemByID(config.ExtAccessID);
                    var comment = extItem != null ? extItem.Comment.Replace('\n', ' ').Replace('\r',' ') : "";

                    // The address is written in decimal and as four-digit hex, so 300 appears as
                    // 300 and 0x012C.
                    f.WriteLine("{0};{1};{2};0x{3};{4};{5};{6};{7};{8}", group, ident, config.MBAddress, config.MBAddress.ToString("X4"), config.Iec104Address, config.EnableWrite ? "Чтение/Запись" : "Чтение", paramType, type, comment);
                }                    
            }

        }

        #region Nested type: ExtAccessTaskFlags

        /// <summary>
        /// Cast to ushort as the first field of the task body.
        /// </summary>
        public enum ExtAccessTaskFlags
        {
            UseExtendedConfig = 0x0001,
        }

        #endregion

    }

}
