/*
 * Base task of a controller configuration. It owns the task pins, which link to global pins, a map
 * from pin IDs to task pin indexes, and the items. Items add pins through AddTaskPin and look them
 * up with FindPinForMSId, and ResolveInnerReferences binds them to global pins. WriteBinaryConfig
 * then writes a length-prefixed header and a body that subclasses can replace or extend through
 * the write hooks.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml.Serialization;
using Controllers.Configuration.OtherControllerConnections;
using SelbeLia.Hlp;

namespace Controllers.Configuration
{
    /// <summary>
    /// XmlInclude lets XmlSerializer write these subclasses wherever a TaskConfig is expected.
    /// </summary>
    [XmlInclude(typeof(TaskFB)), XmlInclude(typeof(TaskController)), XmlInclude(typeof(TaskSerial)), XmlInclude(typeof(TaskEthernet)), XmlInclude(typeof(TaskUpLevelConnection)), XmlInclude(typeof(ModemUpLevelTask))]
    [XmlInclude(typeof(ExtAccessTask)), XmlInclude(typeof(RedundancyTask)), XmlInclude(typeof(ResourceTask)), XmlInclude(typeof(HotRestartTask)), XmlInclude(typeof(ArchivTask)), XmlInclude(typeof(TaskOtherControllerConnection))]
    public class TaskConfig
    {
        protected readonly ControllerConfig _config;
        protected int _period;
        public TaskTypes TaskType;
        public int TaskIndex;
        [System.Xml.Serialization.XmlIgnore]
        public object TaskMetadata;
        /// <summary>
        /// Holds TaskPinDef entries; an entry's position is the task-local index stored in its
        /// IdTask.
        /// </summary>
        protected ArrayList _taskPins = new ArrayList();
        /// <summary>
        /// Keys are PinIDInItem values and values are task pin indexes; null IDs are never added.
        /// </summary>
        protected Hashtable _pinToIndexMap = new Hashtable();
        protected ArrayList _items = new ArrayList();
        /// <summary>
        /// Stays -1 until DummyPinIndex first adds the dummy pin.
        /// </summary>
        int _dummyPinIndex = -1;
        public int Priority = 100;

        public TaskConfig()
        {
        }

        public TaskConfig(ControllerConfig config)
        {
            _config = config;
        }

        public ControllerConfig Config
        {
            get { return _config; }
        }

        /// <summary>
        /// Index in the config's task list, or -1 if the task is not there. The setter exists only
        /// so that XmlSerializer writes the value.
        /// </summary>
        public int Number
        {
            get { return _config.Tasks.IndexOf(this); }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Counts earlier tasks whose runtime type name equals this one's. In [TaskFB,
        /// ResourceTask, TaskFB], the second TaskFB gets 1. A task missing from the list throws.
        /// </summary>
        public int NumberSameType
        {
            get
            {
                int number = 0;
                foreach (TaskConfig task in _config.Tasks)
                {
                    if (task == this)
                        return number;
                    if (task.GetType().ToString() == GetType().ToString())
                        number++;
                }
                throw new InvalidOperationException("Задача не нашла себя в _config.Tasks");
            }
            set { throw new NotSupportedException(); }
        }

        public int Period
        {
            get { return _period; }
            set { _period = value; }
        }

        /// <summary>
        /// Adds the config's dummy pin on first read and returns the same index on every later
        /// read.
        /// </summary>
        public int DummyPinIndex
        {
            get
            {
                if (_dummyPinIndex < 0)
                    _dummyPinIndex = AddTaskPin(_config.DummyPin, PinIDInItem.Null, false);
                return _dummyPinIndex;
            }
        }

        [System.Xml.Serialization.XmlArray("Items")]
        [System.Xml.Serialization.XmlArrayItem("FB", typeof(FBConfig))]
        [System.Xml.Serialization.XmlArrayItem("AssignFB", typeof(Controllers.Configuration.SpecialFBConfigs.AssignFBConfig))]
        [System.Xml.Serialization.XmlArrayItem("ADAMModule", typeof(Controllers.ModuleTypes.ADAMModuleConfig))]
        [System.Xml.Serialization.XmlArrayItem("MFCModule", typeof(Controllers.ModuleTypes.MFCModuleConfig))]
        [System.Xml.Serialization.XmlArrayItem("SimpleModule", typeof(Controllers.ModuleTypes.SimpleModuleConfig))]
        [System.Xml.Serialization.XmlArrayItem("ModbusModuleConfig", typeof(Controllers.Protocols.ModbusMaster.ModbusModuleConfig))]
        [System.Xml.Serialization.XmlArrayItem("TREI5B05ModuleConfig", typeof(Controllers.Protocols.TREI5B05.TREI5B05ModuleConfig))]
        public ArrayList Items
        {
            get { return _items; }
        }

        [System.Xml.Serialization.XmlArray("TaskPins")]
        [System.Xml.Serialization.XmlArrayItem("TaskPin", typeof(TaskPinDef))]
        public ArrayList Pins
        {
            get { return _taskPins; }
        }

        /// <summary>
        /// Returns null for any index outside 0..Count-1, so callers may pass -1.
        /// </summary>
        public TaskPinDef FindPin(int index)
        {
            if (index < 0 || index > _taskPins.Count - 1)
                return null;
            return (TaskPinDef)_taskPins[index];
        }

        public virtual void ScanItem(ITreeObjectHlp treeObject)
        {
        }

        public virtual void ResolveInnerReferences()
        {
            foreach (ItemConfig item in _items)
            {
                item.ResolveInnerReferences();
            }
        }

        public virtual bool IsEmpty
        {
            get { return _items.Count == 0; }
        }

        /// <summary>
        /// Subclasses may choose the slot; the base appends and returns the new index.
        /// </summary>
        protected virtual int InsertTaskPin(TaskPinDef pin)
        {
            return _taskPins.Add(pin);
        }

        public int AddTaskPin(GlobalPinDef globalPin, PinIDInItem idMS, bool output)
        {
            return AddTaskPin(globalPin, idMS, output, -1);
        }

        /// <summary>
        /// Only a positive PinID is stored on the pin. The index from InsertTaskPin becomes IdTask,
        /// and a non-null idMS is mapped to it, replacing any earlier entry for the same ID.
        /// </summary>
        public int AddTaskPin(GlobalPinDef globalPin, PinIDInItem idMS, bool output, int PinID)
        {
            TaskPinDef pin = new TaskPinDef();
            pin.GlobalPin = globalPin;
            if (PinID > 0)
                pin.PinID = PinID;
            if (output)
                pin.Flags |= TaskPinFlags.Output;
            pin.IdTask = InsertTaskPin(pin);
            if (!idMS.IsNull)
                _pinToIndexMap[idMS] = pin.IdTask;
            return pin.IdTask;
        }

        /// <summary>
        /// -1 means the ID has no task pin; a Hashtable returns null for a missing key.
        /// </summary>
        public virtual int FindPinForMSId(PinIDInItem idMS)
        {
            object index = _pinToIndexMap[idMS];
            if (index != null)
                return (int)index;
            return -1;
        }

        public virtual void WriteTaskSettings(BinaryWriter w)
        {
        }

        public virtual void WriteTaskExtendedSettings(BinaryWriter w)
        {
        }

        /// <summary>
        /// Default body: the pin count as a ushort, then each pin's global index and flags, then
        /// task settings, the item count, each item's record and the extended settings. Pins
        /// without a global pin report IdGlobal -1.
        /// </summary>
        public virtual void WriteTaskBody(BinaryWriter w)
        {
            w.Write((ushort)_taskPins.Count);
            foreach (TaskPinDef pin in _taskPins)
            {
                w.Write((ushort)pin.IdGlobal);
                w.Write((byte)pin.Flags);
            }
            WriteTaskSettings(w);
            w.Write((ushort)_items.Count);
            foreach (ItemConfig item in _items)
            {
                item.WriteBinaryConfig(w);
            }
            WriteTaskExtendedSettings(w);
        }

        /// <summary>
        /// The length slot is written as 0 first and patched after the body. If the task ends 60
        /// bytes after its start, 60 is written, which counts the slot itself and the rest of the
        /// 12-byte header. The stream must support seeking.
        /// </summary>
        public virtual void WriteBinaryConfig(BinaryWriter w)
        {
            int startPosition = (int)w.BaseStream.Position;
            w.Write((int)0);
            w.Write((ushort)Number);
            w.Write((byte)Priority);
            w.Write((uint)Period);
            w.Write((byte)TaskType);
            WriteTaskBody(w);
            int endPosition = (int)w.BaseStream.Position;
            w.Seek(startPosition, SeekOrigin.Begin);
            w.Write(endPosition - startPosition);
            w.Seek(endPosition, SeekOrigin.Begin);
        }

        public virtual void AfterGlobalArrayCreated()
        {
            foreach (ItemConfig item in _items)
            {
                item.AfterGlobalArrayCreated();
            }
        }

        /// <summary>
        /// Numbers each FBConfig by its position among all items, so other items leave gaps: [FB,
        /// module, FB] gives 0 and 2.
        /// </summary>
        public void UpdateFBIndexes()
        {
            for (int i = 0; i < _items.Count; i++)
            {
                FBConfig fbConfig = _items[i] as FBConfig;
                if (fbConfig != null)
                    fbConfig.Number = i;
            }
        }

        /// <summary>
        /// Entry of the task's pin list. PinID, GlobalPin and VarDef are kept out of XML, while
        /// IdGlobal, InitialValue and Name are derived from them and written.
        /// </summary>
        public class TaskPinDef
        {
            [System.Xml.Serialization.XmlIgnore]
            public int PinID;
            [System.Xml.Serialization.XmlIgnore]
            public GlobalPinDef GlobalPin;
            public int IdTask;
            [System.Xml.Serialization.XmlIgnore]
            public object VarDef;
            public TaskPinFlags Flags;

            public int IdGlobal
            {
                get { return (GlobalPin != null) ? GlobalPin.IdGlobal : -1; }
                set { throw new NotSupportedException(); }
            }

            public string InitialValue
            {
                get { return (VarDef != null) ? VarDef.ToString() : ""; }
                set { throw new NotSupportedException(); }
            }

            public string Name
            {
                get { return (GlobalPin != null) ? GlobalPin.Name : ""; }
                set { throw new NotSupportedException(); }
            }
        }

        /// <summary>
        /// Written as one byte per pin in WriteTaskBody.
        /// </summary>
        [Flags]
        public enum TaskPinFlags
        {
            Output = 1,
            DisableArchivingByChange = 2
        }

        /// <summary>
        /// Written as a byte in the task header.
        /// </summary>
        public enum TaskTypes
        {
            FB = 0,
            SerialModules = 1,
            UpLevelConnection = 2,
            EmbeddedModules = 3,
            EthernetModules = 4,
            Redundancy = 5,
            ModemUpLevelConnection = 6,
            Resource = 7,
            HotRestart = 8,
            Archiv = 9,
            OtherControllerConnection = 10,
            ExtAccess = 11
        }
    }
}
