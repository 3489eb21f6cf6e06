/*
 * Resource-level task whose task pins sit at fixed indexes taken from each tree pin's FBID, with
 * gaps filled by empty pins. ScanItem turns input variables into unbound task pins plus item pins
 * pointing at the first connected output. It turns output variables into global pins, output task
 * pins and item pins. All of these are kept in one ItemConfig, and ResolveInnerReferences binds
 * only that ItemConfig's pins.
 */
using System;
using System.Linq;
using SelbeLia.Hlp;
using AlvaVio.Library;
using FB;
using SelbeLiaLib;

namespace Controllers.Configuration
{
    public class ResourceTask: TaskConfig
    {
        const int PinIDSystemTimeCorrectionSec = 18; // ID выхода системного времени

        ItemConfig _itemConfig;

        public ResourceTask()
        {
        }

        public ResourceTask(ControllerConfig config):base(config)
        {
            TaskType = TaskTypes.Resource;
            // Only this constructor creates the ItemConfig that AddPinConfig, AddResourcePin and
            // ResolveInnerReferences rely on.
            _itemConfig = new ItemConfig(this);
        }

        public override bool IsEmpty
        {
            get { return false; }
        }

        public int ProgramFailureGlobalIndex
        {
            get
            {
                // Сначала найдем в ресурсах вход, определяющий отказ программы
                foreach (TaskPinDef taskPin in _taskPins)
                {
                    if (taskPin.PinID == 3) //IP_FAULT
                    {
                        return taskPin.IdGlobal;
                    }
                }
                // Missing this pin is an error, whereas IgnoreFailureGlobalIndex returns -1
                // instead. A found pin without a global pin also gives -1.
                throw new Exception("Немогу найти вход 'отказ' в ресурсах.");
            }
        }

        public int IgnoreFailureGlobalIndex
        {
            get
            {
                // Игнорирум статус по входу 
                foreach (TaskPinDef taskPin in _taskPins)
                {
                    if (taskPin.PinID == 15) //IP_FAULT_IGNORE
                    {
                        return taskPin.IdGlobal;
                    }
                }
                return -1;
            }
        }

        public ItemConfig ItemConfig
        {
            get { return _itemConfig; }
        }

        public override void ScanItem(ITreeObjectHlp treeObject)
        {
            if (treeObject is ITreePinHlp)
            {
                AddPinConfig((ITreePinHlp)treeObject);
            }
        }

        /// <summary>
        /// Places the pin at index PinID. With 2 pins present, PinID 1 replaces slot 1, while PinID
        /// 5 adds empty pins at 2, 3 and 4 and then the pin at 5; ArrayList.Add returns that index,
        /// 5.
        /// </summary>
        protected override int InsertTaskPin(TaskPinDef pin)
        {
            int PinID = pin.PinID;
            if (PinID == PinIDSystemTimeCorrectionSec)
            {
                pin.GlobalPin.UseRedundant = true;
            }
            int count = _taskPins.Count;

            // Если pin.PinID < того кол-ва, что уже есть
            if (PinID < count)
            {
                _taskPins[PinID] = pin;
                return PinID;
            }
            // Заполняем недостающие ячейки пустыми пинами и добавляем пин в конец массива
            for (int i = count; i < PinID; ++i)
            {
                _taskPins.Add(new TaskPinDef());
            }
            return _taskPins.Add(pin);
        }

        void AddPinConfig(ITreePinHlp pin)
        {
            Type pinType = pin.DesignType;
            switch (pin.ObjectType)
            {
                case EObjectType.INPUT_VARIABLE:
                    PinIDInItem idInput = new PinIDInItem(pin.ID, 0, PinTypes.InteriorInput, ItemPinType.Any);

                    ITreePinHlp connectedPout = CollectionUtils.GetFirstElem<ITreePinHlp>(pin.PoutsForPin);

                    AddResourcePin(pin.FBID, idInput, pinType, connectedPout);
                    break;

                case EObjectType.OUTPUT_VARIABLE:
                    PinIDInItem idOutput = new PinIDInItem(pin.ID, 0, PinTypes.PT_POUT, ItemPinType.Any);

                    // The global pin is flagged as externally connected when the config reports
                    // external connections. Its initial value includes runtime values only when
                    // IncludeRTValuesInConfig is set and StoreValuesConfig is not.
                    GlobalPinDef globalPin = _config.AddGlobalPin(idOutput, pinType, _config.HasExternalConnections(pin), pin);
                    globalPin.InitialValue = pin.GetInitialValue(_config.Instance.IncludeRTValuesInConfig && !_config.Instance.StoreValuesConfig);

                    int taskPinIndex = AddTaskPin(globalPin, idOutput, true, pin.FBID);

                    ItemConfig.AddPin(taskPinIndex, idOutput, pinType, null);
                    break;

                default:
                    throw new InvalidOperationException("Недопустимый тип переменной " + pin.DisplayName);
            }
        }

        //Ссылка на коннектор в задачах
        public void AddResourcePin(int pinFBID, PinIDInItem idMS, Type pinType, ITreePinHlp connectedPout)
        {
            // The task pin starts without a global pin. ItemConfig.ResolvePinReference later fills
            // it in, by the connected output's ID or by creating a new one.
            int taskPinIndex = AddTaskPin(null, idMS, false, pinFBID);

            ItemConfig.AddPin(taskPinIndex, idMS, pinType, connectedPout);
        }

        public override void ResolveInnerReferences()
        {
            ItemConfig.ResolveInnerReferences();
        }
    }
}
