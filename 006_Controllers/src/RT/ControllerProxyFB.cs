/*
 * Wraps one controller as a function block whose "Global" input group holds a ControllerPin for
 * each global pin in the controller config, and moves that controller between design and runtime.
 * Assigning Config reinitialises the object through DoInitObject; CreatePinMap builds the pin
 * group only once a config is present, and GlobalGroup later reads that group back from Root. At
 * runtime start the proxy registers archived pins, makes sure the runtime has a modem manager, and
 * creates a RedundancyManager whose reading and driver workers run in the RT cycle, so RtCycle has
 * to be assigned before ToRuntimeController is called. Controller events are turned into alarm
 * manager calls on the project.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Reflection;

using SelbeLiaLib;
using SelbeLia.Hlp;
using SelbeLia.Common;
using SelbeLia.Common.Events;
using AlvaVio.OPC;
using FB;
using FB.VisualFB;
using Controllers.Configuration;
using Controllers.ControllerTypes;
using Controllers.Modem;
using Controllers.RT.Commands;
using Controllers.RT.Modem;
using SelbeLia.Archive.Data;

namespace Controllers.RT
{
    [ComVisible(true)]
    [Guid("6A2FFC20-DF81-42e9-9BF6-E9B285A8D9E9")]
    public class ControllerProxyFB : FB.FBBase, INotifyPropertyChanged
    {
        private ControllerHostObject _host;
        private RedundancyManager _manager;
        private ControllerConfig _config;
        private ITreeItemHlp _controllerTreeItem;
        private IProjectHlp _project;
        string _controllerName;
        private readonly ControllerInstance _instance;
        private SelbeLia.Cycles.RTCycle _rtCycle;
        private CycleHlp _scadaCycle;
        private FBGroup _globalGroup;
        private bool _isLocalController;

        public int ControllerID;

        private int _controllerIndex;

        #region Конструктор
        /// <summary>
        /// Registers itself as the host's ProxyFB and takes the instance from the host; the
        /// controller index is the last dot-separated segment of OrderedKey, so "3.1.7" gives 7, a
        /// key with no dot such as "5" gives 5, and a non-numeric segment makes int.Parse throw.
        /// </summary>
        public ControllerProxyFB(ITreeItemHlp controllerTreeItem, ControllerHostObject host)
        {
            _controllerName = controllerTreeItem.Name;
            ControllerID = controllerTreeItem.ID;
            _useMultiPinMode = true;
            _host = host;
            _host.ProxyFB = this;
            _controllerTreeItem = controllerTreeItem;
            _project = controllerTreeItem.Project;
            _instance = (ControllerInstance)_host.Instance;

            string orderedKey = _controllerTreeItem.OrderedKey;
            int i = orderedKey.LastIndexOf('.');
            _controllerIndex = int.Parse(orderedKey.Substring(i + 1));
        }

        /// <summary>
        /// Unlike the tree-item constructor, this one leaves the host, tree item and ControllerID
        /// unset and does not turn on multi-pin mode.
        /// </summary>
        public ControllerProxyFB(string controllerName, ControllerInstance instance, IProjectHlp project, int controllerIndex)
        {
            _controllerName = controllerName;
            _instance = instance;
            _project = project;
            _controllerIndex = controllerIndex;
        }

        public void Init(ControllerConfig config)
        {
            Config = config;
        }

        public string ControllerName
        {
            get
            {
                return _controllerName;
            }
        }

        public ControllerHostObject Host
        {
            get
            {
                return _host;
            }
        }

        public int ControllerIndex
        {
            get
            {
                return _controllerIndex;
            }
        }
        #endregion


        #region Общие методы
        /// <summary>
        /// Only externally referenced output pins whose quality, masked by QT_MASK, is still
        /// good-nonspecific get the new quality, so pins that already carry a non-good quality keep
        /// it.
        /// </summary>
        public  void SetQualityOnPouts(OpcQuality quality)
        {
            foreach (ControllerPin pin in GlobalGroup.Items)
            {
                if (pin.ExternalReference && pin.Type ==  PinType.Pout && ((int)pin.GetQuality() & (int)SelbeLiaLib.EQuality.QT_MASK) == (int)SelbeLiaLib.EQuality.QTM_GOOD_NONSPECIFIC)
                {
                    pin.SetQuality(quality);
                }
            }
        }
        #endregion

        public RedundancyManager Manager
        {
            get {return _manager;}
        }

        public ITreeItemHlp ControllerTreeItem
        {
            get { return _controllerTreeItem; }
        }

        public ControllerConfig Config
        {
            get
            {
                return _config;
            }
            set
            {
                // DoInitObject runs on every assignment, including the null that Dispose assigns.
                _config = value;
                this.DoInitObject();
            }
        }

        public FBGroup GlobalGroup
        {
            get 
            {
                // Caches Root[0] on first access, which relies on the "Global" group from
                // CreatePinMap being the first group under Root.
                if (_globalGroup == null)
                    _globalGroup = (FBGroup)Root[0];
                return _globalGroup;
            }
        }

        protected override void CreatePinMap(bool newObject)
        {
            // With no config no group is created, so GlobalGroup must not be read before Config
            // has been assigned.
            if (_config == null)
                return;
            FBGroup grp = this.Root.AddGroup((int)EPinGroupType.pgtInputs, "Global");
            int internalId = 0;
            foreach (var globalPin in _config.GlobalPins)
            {
                // Pin IDs combine a running counter with the group ID, so pins get consecutive
                // internal IDs 0, 1, 2… in the order of GlobalPins.
                int ID = ItemDef.CreateID(internalId++, ((ItemDef)grp).ID);
                ControllerPin pin = new ControllerPin(this, ID, globalPin);
                grp.AddItem(pin);
            }

        }

        /// <summary>
        /// Order matters: the instance goes to runtime first, then archive registration, then the
        /// modem service, and only then the manager whose workers are added to _rtCycle, which
        /// throws NullReferenceException if RtCycle was never set.
        /// </summary>
        public void ToRuntimeController()
        {
            ControllerInstance inst = this.Insatance;
            inst.ToRuntime();
            DataServer dataServer = _project.GetService<DataServer>();
            // Регистрация в кеше значений, если стоит флаг ведения архива
            if (inst.DoArchiving && IsLocalController)
            {
                foreach (ControllerPin pin in GlobalGroup.Items)
                {
                    GlobalPinDef globalPin = pin.GlobalPin;
                    if (globalPin.WriteArchiveToServer)
                    {
                        ITreePinHlp treeItem = (ITreePinHlp)globalPin.TreeObject;
                        // With a DataServer service the pin's value cache is fetched by its
                        // archive handle; without one the pin's runtime archive is switched to
                        // automatic write mode instead.
                        if (dataServer != null)
                            dataServer.GetPinCache(treeItem.ArchiveHandle);
                        else
                            treeItem.RuntimeArchive.SetItemWriteMode(EDataArchiveWriteMode.Automatic, 0, 0, 0);
                    }
                }
            }

            // The runtime's modem manager, one per runtime, from the runtime computer's modem
            // settings; its cycle stops with the runtime and releases the modems.
            if (SelbeLia.RT.RTManager.HasInstance && SelbeLia.RT.RTManager.Instance.GetService(typeof(ModemManager)) == null)
            {
                var modemManager = new ModemManager(ModemsSettings.GetSettings(_project.CurrentComputer));
                SelbeLia.RT.RTManager.Instance.AddService(modemManager);
                modemManager.ToRuntime();
            }

            // A new manager is created on every call, and the change notification lets bound views
            // pick up the new instance.
            _manager = new RedundancyManager(this);
            NotifyPropertyChanged("Manager");

            _rtCycle.AddWorker(_manager.ReadingManager);
            _rtCycle.AddWorker(_manager.MainDriver);
            // The reserve driver is added as a worker only when the manager reports that
            // redundancy is in use.
            if (_manager.UseRedundancy)
                _rtCycle.AddWorker(_manager.ReservDriver);
        }

        public ControllerInstance Insatance
        {
            get
            {
                return _instance;
            }
        }

        public void ToDesignController()
        {
            // The instance is returned to design even when no manager exists; the manager is
            // disposed and cleared only if runtime had created one.
            this.Insatance.ToDesign();
            if (_manager == null)
                return;
            _manager.Dispose();
            _manager = null;
            NotifyPropertyChanged("Manager");
        }

        public override void Dispose()
        {
            // The base is disposed first; clearing Config afterwards runs DoInitObject once more
            // with a null config.
            base.Dispose();
            this.Config = null;
        }

        protected override void OnPinReceive(int pinID, bool valueChanged)
        {
        }

        public void WriteConstsToController()
        {
            // Отправляем в контроллер константы и выходы, задействованные через резервирование
            if (!Insatance.CanLoadControllerConfig)
                return;
            // During a hot restart with a differing version nothing is sent; during any other hot
            // restart the loop runs but the !HotRestart test rejects every pin.
            if (Insatance.HotRestart && Insatance.HotRestartDiffVersion)
                return;
            foreach (ControllerPin pin in GlobalGroup)
            {
                // A pin is queued only if it is a plain Pin marked redundant and for resending,
                // with a non-null value of good-nonspecific quality.
                if (!Insatance.HotRestart && pin.Type == PinType.Pin && pin.GlobalPin.UseRedundant 
                    && pin.GetValue() != null && ((int)pin.GetQuality() & (int)SelbeLiaLib.EQuality.QT_MASK) == (int)SelbeLiaLib.EQuality.QTM_GOOD_NONSPECIFIC 
                    && pin.GlobalPin.ResendingPinInController)
                {
                    _manager.AddPinToWritingQueue(pin);
                    // Reading from the controller is switched off for the queued pin so that
                    // polled values do not overwrite the value waiting to be written.
                    pin.AllowReadFromController = false;
                }
            }
        }

        #region Запись сообщений
        public void SetEventState(int itemId, int eventId, bool eventOn)
        {
            // Maps the flag to EventOn or EventOff and passes DateTime.MinValue as the event time.
            SetEventState(itemId, eventId, eventOn ? EventStatus.EventOn : EventStatus.EventOff, DateTime.MinValue);
        }

        public void SetEventState(int itemId, int eventId, EventStatus eventStatus, DateTime time)
        {
            ITreeObjectHlp item = this.Project.ItemByID(itemId);
            IFBEvents eventsFB = (IFBEvents)item.FBObject;
            int index;
            FBDesignBase designFB = eventsFB as FBDesignBase;
            // For design-time function blocks eventId is an event ID that is looked up to get its
            // array index; for other blocks eventId is used directly as the index and checked
            // against get_EventCount.
            if (designFB != null)
            {
                index = Array.FindIndex(designFB.GetEvents(), (e) => e.ID == eventId);
                if (index < 0)
                    throw new ArgumentException("Сообщение " + item.DisplayName + " с id = " + eventId.ToString() + " не найдено");
            }
            else
            {
                index = eventId;
                int numEvents;
                eventsFB.get_EventCount(out numEvents);
                if (index >= numEvents)
                    throw new ArgumentOutOfRangeException("Индекс сообщения", index, "Индекс сообщения " + item.DisplayName + " должен быть меньше " + numEvents);
            }
            string eventName;
            int eventGroup;
            uint eventID;
            // The event name comes from the block at the resolved index and is passed to the alarm
            // manager with good-nonspecific quality.
            eventsFB.get_Event(index, out eventName, out eventGroup, out eventID);
            
            this.Project.AlarmManager.OnFBEventTimed(eventsFB.AlarmID, eventName,
                index, (short)(int)eventStatus, (uint)EQuality.QTM_GOOD_NONSPECIFIC, time, 0);
        }

        public void FireControllerEvent(int itemId, uint eventIDWithTextIndex, DateTime time)
        {
            ITreeObjectHlp item = this.Project.ItemByID(itemId);
            FBDesignBase designFB = item.FBObject as FBDesignBase;
            // Returns without raising anything when the item is not a design-time block or has no
            // events; only an unknown event ID throws.
            if (designFB == null)
                return;
            var events = designFB.GetEvents();
            if (events == null)
                return;

            // The argument packs the block's event ID in the upper 16 bits and a text index in the
            // lower 16: 0x00030002 gives event ID 3 and text index 2.
            int fbEventId = (int)(eventIDWithTextIndex >> 16);
            int index = Array.FindIndex(events, (e) => e.ID == fbEventId);
            if (index < 0)
                throw new ArgumentException("Сообщение " + item.DisplayName + " с id = " + fbEventId.ToString() + " не найдено");
            
            var modemEvent = events[index];
            // Taking the remainder modulo 65536 keeps the lower 16 bits, which select which text
            // of the event is reported.
            int eventTextIndex = (int)(eventIDWithTextIndex % 65536);
            IFBEvents eventsFB = (IFBEvents)designFB;
            
            this.Project.AlarmManager.OnFBEventTimed(eventsFB.AlarmID, modemEvent.GetText(eventTextIndex), 
                index, (short)EventStatus.SimpleEvent, (uint)EQuality.QTM_GOOD_NONSPECIFIC, time, 0);
        }
        #endregion

        public IProjectHlp Project
        {
            get
            {
                return this._project;
            }
        }

        public SelbeLia.Cycles.RTCycle RtCycle
        {
            get
            {
                return _rtCycle;
            }
            set
            {
                _rtCycle = value;
            }
        }
        
        public bool IsLocalController
        {
            get
            {
                return _isLocalController;
            }
        }

        // Пробуждает расчётный цикл воркера для отправки запросов в контроллер
        public void NeededUpdate()
        {
            _rtCycle.SkipWaitingEndOfCycle();
        }
        
        #region Методы обновления результата вычислений контроллера
        public void OnNewDataReceived()
        {
            // Passes -1 and true to the SCADA cycle's Update so that newly received controller
            // data is recalculated.
            if (this._scadaCycle != null)
                this._scadaCycle.Update(-1, true);
        }

        /// <summary>
        /// Вызывается во время выполнения обработки нажатия кнопки "Обновить"
        /// </summary>
        protected override void UpdateData()
        {
        }
        #endregion
        #region Реализация интерфейса INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string name)
        {
            // Raised synchronously on the calling thread; only the "Manager" property is announced
            // by this class.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
        #endregion
    }
}
