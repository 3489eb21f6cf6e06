/*
 * Describes the pins of one configuration item and the properties stored with it, and binds those
 * pins to the owning task and to global pins. AddPin appends a pin and returns its index in Pins.
 * ResolveInnerReferences later walks the interior inputs and, through ResolvePinReference, finds
 * or creates their task pins and global pins in the task's ControllerConfig. Subclasses override
 * WriteBinaryConfig and AfterGlobalArrayCreated, which TaskConfig calls for each item.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SelbeLia;
using SelbeLia.Common;
using SelbeLia.Hlp;
using SelbeLia.Common.Hlp;
using SelbeLiaLib;
using FB;
using FB.TreeStruct;
using FB.VisualFB;
using Controllers.ModuleTypes;
using FB.TreeStruct.Properties;
using FB.TreeStruct.Properties.Config;

namespace Controllers.Configuration
{
    public class ItemConfig
    {
        /// <summary>
        /// Owning task. Name, IdGlobal and ResolvePinReference all reach the task and its
        /// ControllerConfig through this field, so it must be set by the constructor or the Task
        /// setter before any of them run.
        /// </summary>
        protected TaskConfig _task;
        protected List<ItemPinDef> _pins = new List<ItemPinDef>();
        public List<PropertyConfig> Properties = new List<PropertyConfig>();
 
        public ItemConfig() { }
  
        public ItemConfig(TaskConfig task)
        {
            _task = task;
        }

        /// <summary>
        /// A get-only list still serializes, because XmlSerializer handles collections through the
        /// getter; each entry becomes an ItemPin element.
        /// </summary>
        [System.Xml.Serialization.XmlArray("ItemPins")]
        [System.Xml.Serialization.XmlArrayItem("ItemPin", typeof(ItemPinDef))]
        public List<ItemPinDef> Pins
        {
            get { return _pins; }
        }

        [System.Xml.Serialization.XmlIgnore]
        public TaskConfig Task
        {
            get { return _task; }
            set { _task = value; }
        }

        /// <summary>
        /// When pout is given, the source is that output's ID tagged PT_POUT. Otherwise the source
        /// stays default(PinIDInItem).
        /// </summary>
        public int AddPin(int idTask, PinIDInItem idMS, Type type, ITreePinHlp pout)
        {
            PinIDInItem idSource = default(PinIDInItem);
            if (pout != null)
                idSource = new PinIDInItem(pout.ID, 0, PinTypes.PT_POUT, ItemPinType.Any);
            _pins.Add(new ItemPinDef(idTask, idMS, type, idSource, this));
            return _pins.Count - 1;
        }

        public int AddPin(int idTask, PinIDInItem idMS, Type type, PinIDInItem idSource)
        {
            _pins.Add(new ItemPinDef(idTask, idMS, type, idSource, this));
            return _pins.Count - 1;
        }

        /// <summary>
        /// One pin of the item: its task pin index, its own ID, its value type and the ID of the
        /// output feeding it. The throwing setters exist only so that XmlSerializer, which writes
        /// public properties with both accessors, includes these values; reading XML back into them
        /// would throw.
        /// </summary>
        public class ItemPinDef
        {
            int _idTask;
            PinIDInItem _idMS;
            Type _type;
            PinIDInItem _idSource;
            ItemConfig _itemConfig;

            public ItemPinDef() { }

            public ItemPinDef(int idTask, PinIDInItem idMS, Type type,
                PinIDInItem idSource, ItemConfig itemConfig)
            {
                _idTask = idTask;
                _idMS = idMS;
                _type = type;
                _idSource = idSource;
                _itemConfig = itemConfig;
            }

            public int IdTask
            {
                get { return _idTask; }
                set { _idTask = value; }
            }

            public PinIDInItem IdMS
            {
                get { return _idMS; }
                set { throw new NotSupportedException();}
            }

            [System.Xml.Serialization.XmlIgnore]
            public Type Type
            {
                get { return _type; }
            }
            [System.Xml.Serialization.XmlElement("ValueType")]
            public string _xmlType
            {
                get { return (_type != null) ? _type.Name : "Unknown"; }
                set { throw new NotSupportedException(); }
            }
            
            public PinIDInItem IdSource
            {
                get { return _idSource; }
                set { throw new NotSupportedException(); }
            }

            public string Name
            {
                get {
                    // Looks the global pin up by this pin's own ID, not by its task index. An
                    // empty name means that no global pin matches.
                    GlobalPinDef globalPin = _itemConfig._task.Config.FindPinForMSId(_idMS);
                    return (globalPin == null) ? "" : globalPin.Name;
                }
                set { throw new NotSupportedException(); }
            }
            public int IdGlobal
            {
                get {
                    // Returns 0 when IdTask is outside the task's pin list, while a task pin that
                    // has no global pin yields -1 from TaskPinDef.IdGlobal.
                    TaskConfig.TaskPinDef taskPin = _itemConfig._task.FindPin(IdTask);
                    return (taskPin == null) ? 0 : taskPin.IdGlobal;
                }
                set {
                    throw new NotSupportedException();
                }
            }
        }

        /// <summary>
        /// Only InteriorInput pins are resolved; outputs keep the task pins they were added with.
        /// </summary>
        public virtual void ResolveInnerReferences()
        {
            foreach (ItemPinDef p in _pins)
            {
                // Внутренние входы или локальные переменные
                if (p.IdMS.PinType == PinTypes.InteriorInput)
                {
                    ResolvePinReference(p);
                }
            }
        }

        /// <summary>
        /// Binds a pin in three steps: find or create its task pin, make sure that task pin has a
        /// global pin, then register an external-access parameter when the pin belongs to a
        /// different item than its global pin.
        /// </summary>
        public virtual void ResolvePinReference(ItemPinDef itemPin)
        {
            if (itemPin.IdTask < 0) // Не привязана ссылка, задачи нет в задаче
                itemPin.IdTask = _task.FindPinForMSId(itemPin.IdSource);
            // Найдем глобальную переменную
            GlobalPinDef globalPin;
            if (itemPin.IdTask < 0)
            {
                // Not found in the task, so config-wide resolution is tried first and a global pin
                // is created only if that fails. The third argument is true when the pin has a
                // source. The new task pin is mapped under IdMS, so later lookups by this pin's ID
                // find it.
                globalPin = _task.Config.ResolvePin(itemPin.IdMS, itemPin.IdSource);
                if (globalPin == null)
                {
                    globalPin = _task.Config.AddGlobalPin(itemPin.IdMS, itemPin.Type, !itemPin.IdSource.IsNull);
                }
                itemPin.IdTask = _task.AddTaskPin(globalPin, itemPin.IdMS, false);
            }
            else
            {
                // For an existing task pin, its global pin is reused; if it has none, one is found
                // by source ID, or created as a last resort.
                TaskConfig.TaskPinDef taskPin = (TaskConfig.TaskPinDef)_task.Pins[itemPin.IdTask];
                if (taskPin.GlobalPin == null) {
                    taskPin.GlobalPin = _task.Config.FindPinForMSId(itemPin.IdSource);
                    if (taskPin.GlobalPin == null)
                        taskPin.GlobalPin = _task.Config.AddGlobalPin(itemPin.IdMS, itemPin.Type, !itemPin.IdSource.IsNull);
                }
                globalPin = taskPin.GlobalPin;
                   
            }
            // тут дополняем число параметров для обращения к внешним переменным 
            _task.Config.EnableAddExternalAccessParam = true;
            // The flag above is set for every resolved pin. A parameter is added only when
            // external access is on and both item IDs are positive and different, for example a
            // pin in item 7 bound to a global pin of item 4.
            if (_task.Config.EnableExternalAccess && itemPin.IdMS.ItemID > 0 && globalPin.IdMS.ItemID > 0 && itemPin.IdMS.ItemID != globalPin.IdMS.ItemID)
            {

                ITreeObjectHlp varItem =  _task.Config.Project.ItemByID(itemPin.IdMS.ItemID);
                // Only a tree item that is both ITreePinHlp and of type PIN gets a parameter. It
                // is described by a new GlobalPinDef built from the variable's design type and
                // display name, paired with the resolved global pin.
                if (varItem is ITreePinHlp && varItem.ObjectType == EObjectType.PIN)
                {
                    ITreePinHlp variable = varItem as ITreePinHlp;
                    _task.Config.extAccessTask.AddTaskParam (varItem, itemPin.IdMS, new GlobalPinDef(_task.Config, itemPin.IdMS, variable.DesignType, false, variable.DisplayName, false, false, varItem, false), globalPin);
                }
            }
        }

        /// <summary>
        /// The base item writes nothing. TaskConfig.WriteTaskBody calls this for each item in list
        /// order.
        /// </summary>
        public virtual void WriteBinaryConfig(BinaryWriter w)
        {
        }

        public virtual void AfterGlobalArrayCreated()
        {
        }

        /// <summary>
        /// Pin properties on an instance that has a host object also carry the IDs of the host
        /// items, from GetAllItems(true), for which the instance reports the property as valid.
        /// Other properties, and pin properties without a host, are stored alone.
        /// </summary>
        protected void AddProperties(ModuleInstance instance)
        {
            if (instance.Properties == null) return;
            foreach (PropertyInstance property in instance.Properties)
            {
                if (property.Category == PropertyCategory.NotStoreInConfig)
                    continue;

                if (property is PinPropertyInstance && instance.HostObject != null)
                {
                    //инициализация structrure для передачи в классы только необходимых параметров
                    int[] idArray = instance.HostObject.GetAllItems(true)
                        .Where(def => instance.IsPropertyValidForItem(property, def))
                        .Select(def => def.ID)
                        .ToArray();

                    Properties.Add(new PropertyConfig((PinPropertyInstance)property, 
                        idArray));
                }
                else
                {
                    Properties.Add(new PropertyConfig(property));
                }
            }
        }
    }
}
