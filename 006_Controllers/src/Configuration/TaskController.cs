/*
 * Holds the configuration of an embedded-modules controller task: module items, their pins,
 * scaling parameters and function-block configs. ScanItem must receive each module group host
 * before its pins, because each pin is attached to the most recently added item. Output pins are
 * registered as global pins in the controller config, and module fault pins go to the events
 * archive when archiving allows. WriteTaskBody appends the scale table and a trailer after the
 * base body. The trailer holds flags, one length-prefixed record per module with optional
 * properties, and an optional length-prefixed block of FB configs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using FB.TreeStruct;
using FB.TreeStruct.Properties.Config;
using AlvaVio.Library;
using SelbeLia.Hlp;
using SelbeLiaLib;

using Controllers.ModuleTypes;
namespace Controllers.Configuration
{
    /// <summary>
    /// Задача контроллера, содержащая модули (простые, контроллеры, интерфейсы)
    /// </summary>
    public class TaskController : TaskConfig
    {
        /// <summary>
        /// Written into the FB config block and defaults to 0.
        /// </summary>
        public short FBTaskIndex = 0;
        public List<FBConfig> FBConfigs = new List<FBConfig>();
        ArrayList _scaleParams = new ArrayList();

        public TaskController()
        {
        }

        public TaskController(ControllerConfig config) : base(config)
        {
            TaskType = TaskTypes.EmbeddedModules;
        }

        public int NumberOfScaleParams { get { return _scaleParams.Count; } }

        [XmlArray("ScaleParams")]
        [XmlArrayItem("ScaleParam", typeof(ScaleParamConfig))]
        public ArrayList ScaleParams { get { return _scaleParams; } }

        public override void ScanItem(ITreeObjectHlp treeObject)
        {
            if (treeObject.ObjectType == EObjectType.ModuleGroupHost)
            {
                FBHostObject feHost = (FBHostObject) treeObject.FBObject;
                ControllerFBHostInstance controller = (ControllerFBHostInstance) feHost.Instance;
                _items.Add(controller.CreateItemConfig(this));
            }
            else if (treeObject is ITreePinHlp && _items.Count > 0)
                AddPinConfig((ItemConfig) _items[_items.Count - 1], (ITreePinHlp) treeObject);
        }

        bool IsModuleFaultPin(ITreePinHlp pin)
        {
            // A fault pin needs both FB ID 1000 and the name "Отказ", and its project parent must
            // be a module host or a module group host.
            if (pin.FBID == 1000 && pin.Name == "Отказ")
            {
                var parent = pin.GetParent(EParentType.ParentInProject);

                if (parent.ObjectType == EObjectType.ModuleHost ||
                    parent.ObjectType == EObjectType.ModuleGroupHost)
                    return true;
            }

            return false;
        }

        void AddPinConfig(ItemConfig item, ITreePinHlp pin)
        {
            Type convertType = pin.DesignType;
            switch (pin.ObjectType)
            {
                case EObjectType.InData:
                    PinIDInItem pinID = new PinIDInItem(pin.ID, 0, PinTypes.PT_PIN, ItemPinType.Data);
                    ITreePinHlp pout = CollectionUtils.GetFirstElem(pin.PoutsForPin);
                    // Inputs get only a task-local index and no global pin. The first output
                    // feeding the input is passed to the item.
                    int idLocal = AddTaskPin(null, pinID, false);
                    item.AddPin(idLocal, pinID, convertType, pout);
                    bool hasScale;
                    double sourceMin, sourceMax;
                    pin.GetIntervalScale(out hasScale, out sourceMin, out sourceMax);
                    if (hasScale)
                    {
                        ModuleTypes.ModuleInstance module = ((FBHostObject)(((ITreeObjectHlp)pin).GetParent(EParentType.ParentInProject)).FBObject).Instance as ModuleInstance;
                    }
                    break;

                case EObjectType.OutData:
                    PinIDInItem pinIDMSOut = new PinIDInItem(pin.ID, 0, PinTypes.PT_POUT,
                        ItemPinType.Data);
                    GlobalPinDef gpd;
                    bool fault = IsModuleFaultPin(pin);

                    // Fault pins go to the events archive only if archiving is on and the events
                    // archive has a nonzero maximum size. Otherwise they are registered like any
                    // other output.
                    if (fault && _config.Instance.DoArchiving && _config.Instance.MaxArchivEventsSize > 0u)
                    {
                        gpd = _config.AddGlobalPin(pinIDMSOut, convertType, _config.HasExternalConnections(pin), pin,
                            ControllerArchiveType.EventsArchive, false);

                    }
                    else
                    {
                        gpd = _config.AddGlobalPin(pinIDMSOut, convertType, _config.HasExternalConnections(pin), pin);

                    }

                    gpd.ModuleFaultPin = fault;
                    // The flag passed is true only when IncludeRTValuesInConfig is set and
                    // StoreValuesConfig is not.
                    gpd.InitialValue = pin.GetInitialValue(_config.Instance.IncludeRTValuesInConfig && !_config.Instance.StoreValuesConfig);
                    int idLocalOut = AddTaskPin(gpd, pinIDMSOut, true);
                    item.AddPin(idLocalOut, pinIDMSOut, convertType, null);
                    double targetMin, targetMax;
                    bool hasScaleOut;
                    pin.GetIntervalScale(out hasScaleOut, out targetMin, out targetMax);

                    if (hasScaleOut)
                    {
                        ModuleTypes.ModuleInstance module = ((FBHostObject)(((ITreeObjectHlp)pin).GetParent(EParentType.ParentInProject)).FBObject).Instance as ModuleInstance;                        
                    }
                    break;

                default:
                    // Any pin other than input or output data aborts the scan.
                    throw new InvalidOperationException("Недопустимый тип переменной " + pin.DisplayName);
            }
        }

        public void AddScaleParams(int idTask, double sourceMin, double sourceMax, double targetMin, double targetMax)
        {
            // The last constructor argument is always 0 here.
            _scaleParams.Add(new ScaleParamConfig(idTask, sourceMin, sourceMax, targetMin, targetMax, 0));
        }

        public override void WriteTaskBody(System.IO.BinaryWriter w)
        {
            base.WriteTaskBody(w);
            //Параметры масштабирования
            w.Write(NumberOfScaleParams);
            // Table byte size at 48 bytes per entry: for example, 3 parameters give 144.
            w.Write(NumberOfScaleParams * 48);
            foreach (ScaleParamConfig param in _scaleParams)
                param.WriteBinaryConfig(w);

            WriteTaskLastConfig(w);

        }

        protected virtual void WriteTaskLastConfig(System.IO.BinaryWriter w)
        {
            TaskConfigFlags flags = TaskConfigFlags.None;
            // HasSTConfig is set exactly when the FB config block below is written.
            if (FBConfigs.Count > 0)
                flags = flags | TaskConfigFlags.HasSTConfig;

            w.Write((ushort)flags);
            //Резерв
            w.Write((ushort)0);

            //Длина конфигурации
            w.Write(0);

            //Записываем конфигурации модулей
            w.Write((short)Items.Count);
            short moduleNumber = 0;
            foreach (ItemConfig itemConfig in Items)
            {
                // Each module record starts with its total length, including the length int, which
                // is patched afterwards. Example: a record without properties is 4 + 2 + 2 = 8
                // bytes.
                int posBegin = (int)w.BaseStream.Position;
                //Размер
                w.Write(0);

                // Simple modules never write properties, even when they have them.
                bool hasProperties = !(itemConfig is SimpleModuleConfig) && itemConfig.Properties != null;

                ModuleConfigFlags moduleFlags = ModuleConfigFlags.None;
                if (hasProperties)
                    moduleFlags = moduleFlags | ModuleConfigFlags.HasProperties;
                //Номер модуля
                w.Write(moduleNumber++);

                w.Write((ushort)moduleFlags);

                if (hasProperties)
                    PropertyConfig.WriteBinary(_config.BinaryWriter, w, itemConfig.Properties);

                int posEnd = (int)w.BaseStream.Position;
                w.Seek(posBegin, SeekOrigin.Begin);
                w.Write(posEnd - posBegin);
                w.Seek(posEnd, SeekOrigin.Begin);
            }

            //Конфигурации ST
            if (FBConfigs.Count > 0)
            {
                // Layout: a length that includes itself, the config count, FBTaskIndex, then each
                // FB config.
                int posBegin = (int)w.BaseStream.Position;
                //Размер
                w.Write(0);

                //Записываем конфигурации модулей
                w.Write((short)FBConfigs.Count);
                w.Write(FBTaskIndex);
                foreach (FBConfig fbConfig in FBConfigs)
                    fbConfig.WriteBinaryConfig(w);

                int posEnd = (int)w.BaseStream.Position;
                w.Seek(posBegin, SeekOrigin.Begin);
                w.Write(posEnd - posBegin);
                w.Seek(posEnd, SeekOrigin.Begin);
            }

        }

        public override void ResolveInnerReferences()
        {
            base.ResolveInnerReferences();
            // Base references are resolved before those of the FB configs.
            foreach (var fbConfig in FBConfigs)
                fbConfig.ResolveInnerReferences();
        }

        /// <summary>
        /// Bits written as a ushort into each module record.
        /// </summary>
        [Flags]
        private enum ModuleConfigFlags : ushort
        {
            None = 0,
            HasProperties = 1
        }

        [Flags]
        private enum TaskConfigFlags : ushort
        {
            None = 0,
            HasSTConfig = 1
        }

    }
}
