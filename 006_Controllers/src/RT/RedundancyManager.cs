using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SelbeLia.Common.Events;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Events;
using SelbeLia.RT;
using AlvaVio.Library;
using Controllers.Configuration;
using Controllers.ControllerTypes;
using Controllers.Ports;
using Controllers.RT.Commands;
using Controllers.RT.Debuging;

namespace Controllers.RT
{
    /// <summary>
    /// Связь прокси-FB контроллера с устройством через основной и резервный драйверы: выбирает
    /// текущий драйвер по состоянию связи (или вручную), держит общие для драйверов очереди
    /// (запись пинов, отладчик, внешние поставщики команд), двоичную конфигурацию и возможности
    /// контроллера.
    /// </summary>
    public class RedundancyManager : IDisposable
    {
        /// <summary>
        /// Как выбирается текущий драйвер: по состоянию связи (текущий ведущий) или вручную.
        /// </summary>
        public enum ChooseCurrentMode
        {
            CurrentMaster,
            Main,
            Reserv
        }

        private readonly ControllerProxyFB _proxyFB;
        private readonly ControllerInstance _instance;
        private readonly SystemAbility _ability = new SystemAbility();
        private readonly BinaryConfig _binaryConfig;
        private readonly ReadingManager _readingManager;
        private readonly ControllerDriver _mainDriver;
        private readonly ControllerDriver _reservDriver;
        private readonly bool _useRedundancy;
        private ControllerDriver _currentDriver;
        private ChooseCurrentMode _chooseMode = ChooseCurrentMode.CurrentMaster;
        private bool _sendingCheckStateCommandToOtherDriver;

        private readonly List<ControllerPin> _writingQueue = new List<ControllerPin>();
        private readonly Queue<DebugerCommand> _debugerCommands = new Queue<DebugerCommand>();
        private readonly Dictionary<int, TaskDebuger> _taskDebugers = new Dictionary<int, TaskDebuger>();
        private readonly List<IControllerCommandProvider> _commandProviders = new List<IControllerCommandProvider>();
        private readonly List<ControllerPin> _modulesFaultPins;

        public event EventHandler CurrentDriverChanged;

        public RedundancyManager(ControllerProxyFB proxyFB)
        {
            _proxyFB = proxyFB;
            _instance = proxyFB.Insatance;
            _useRedundancy = _instance.UseRedundancy;
            _binaryConfig = new BinaryConfig(proxyFB.ControllerTreeItem, proxyFB.Config, _useRedundancy);
            _modulesFaultPins = proxyFB.GlobalGroup.Items.OfType<ControllerPin>().Where(pin => pin.ModuleFaultPin).ToList();
            _readingManager = new ReadingManager(this);

            List<PortInstance> ports = _instance.GetPortForUpperScanDriver();
            string name = proxyFB.ControllerName;
            _mainDriver = ControllerDriver.CreateDriver(this, ports, false, name, name + (_useRedundancy ? " (основной)" : ""));
            _currentDriver = _mainDriver;
            if (_useRedundancy)
                _reservDriver = ControllerDriver.CreateDriver(this, ports, true, name, name + " (резервный)");
            foreach (var driver in Drivers)
                driver.Initialize();
            _currentDriver.SetSystemAbility(_ability);

            if (_instance.DebugMode)
            {
                foreach (TaskFB userTask in proxyFB.Config.UserTasks)
                    _taskDebugers[userTask.UserTaskNumber] = new TaskDebuger(userTask, _mainDriver);
            }
        }

        public ControllerProxyFB ProxyFB
        {
            get { return _proxyFB; }
        }

        public ControllerInstance Instance
        {
            get { return _instance; }
        }

        public int ControllerID
        {
            get { return _proxyFB.ControllerID; }
        }

        /// <summary>
        /// Идентификатор объекта, к которому относятся системные события узла.
        /// </summary>
        public long ObjectStateId
        {
            get { return _proxyFB.ControllerID; }
        }

        private AlarmManagerHlp _alarmManager;

        /// <summary>
        /// Куда идут системные события узла; по умолчанию - менеджер событий проекта.
        /// </summary>
        public AlarmManagerHlp AlarmManager
        {
            get { return _alarmManager ?? (_proxyFB.Project == null ? null : _proxyFB.Project.AlarmManager); }
            set { _alarmManager = value; }
        }

        public SystemAbility Ability
        {
            get { return _ability; }
        }

        public BinaryConfig BinaryConfig
        {
            get { return _binaryConfig; }
        }

        public ReadingManager ReadingManager
        {
            get { return _readingManager; }
        }

        public bool UseRedundancy
        {
            get { return _useRedundancy; }
        }

        public ControllerDriver MainDriver
        {
            get { return _mainDriver; }
        }

        public ControllerDriver ReservDriver
        {
            get { return _reservDriver; }
        }

        public ControllerDriver CurrentDriver
        {
            get { return _currentDriver; }
        }

        public ChooseCurrentMode ChooseMode
        {
            get { return _chooseMode; }
            set
            {
                _chooseMode = value;
                ChangeDriverIfNeed();
            }
        }

        /// <summary>
        /// Сообщение о переключении драйверов не показывается, пока флаг стоит.
        /// </summary>
        public bool DontShowSwitchMessage { get; set; }

        /// <summary>
        /// Компьютер ведёт узел (загрузки и запись идут только от ведущего компьютера): без
        /// исполнения или без резервирования компьютеров он ведущий.
        /// </summary>
        public bool CompInMasterMode
        {
            get { return !RTManager.HasInstance || RTManager.Instance.ScanManager.MasterMode; }
        }

        public GlobalPinAddressType CurrentPinAddressType
        {
            get
            {
                return _currentDriver.State.CanAccessParamsByID ? GlobalPinAddressType.UniqueId8 : GlobalPinAddressType.Index;
            }
        }

        public GlobalPinDef ProgramFailureGlobalPin
        {
            get { return _proxyFB.Config.GlobalPins[_proxyFB.Config.ResourceTask.ProgramFailureGlobalIndex]; }
        }

        public GlobalPinDef IgnoreFailureGlobalPin
        {
            get
            {
                int index = _proxyFB.Config.ResourceTask.IgnoreFailureGlobalIndex;
                return index < 0 ? null : _proxyFB.Config.GlobalPins[index];
            }
        }

        public List<ControllerPin> ModulesFaultPins
        {
            get { return _modulesFaultPins; }
        }

        #region Выбор текущего драйвера

        /// <summary>
        /// Текущим становится драйвер, который может им быть (связь в порядке или выбран вручную),
        /// если текущий перестал им быть.
        /// </summary>
        public void ChangeDriverIfNeed()
        {
            if (!_useRedundancy)
                return;
            ControllerDriver newDriver = _currentDriver;
            if (!_currentDriver.CanBeCurrentDriver && _currentDriver.OtherDriver.CanBeCurrentDriver)
                newDriver = _currentDriver.OtherDriver;
            if (newDriver == _currentDriver)
                return;

            _currentDriver = newDriver;
            _currentDriver.SetSystemAbility(_ability);
            TimedTrace.WriteTimed(string.Format("{0}: текущим стал {1}", _proxyFB.ControllerName, newDriver.FullName));
            CurrentDriverChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Пока текущий драйвер ошибается при хорошей связи, другой драйвер опрашивает состояние
        /// своего контроллера, чтобы было на кого переключиться.
        /// </summary>
        public bool SendingCheckStateCommandToOtherDriver
        {
            get { return _sendingCheckStateCommandToOtherDriver; }
        }

        public void StartSendCheckStateCommandToOtherDriver()
        {
            _sendingCheckStateCommandToOtherDriver = true;
            if (_useRedundancy)
                _currentDriver.OtherDriver.PutCheckConnectionCommandToCommandsQueue();
        }

        public void EndSendCheckStateCommandToOtherDriver()
        {
            _sendingCheckStateCommandToOtherDriver = false;
        }

        #endregion

        #region Очереди команд

        public List<ControllerPin> WritinqQueue
        {
            get { return _writingQueue; }
        }

        public void AddPinToWritingQueue(ControllerPin pin)
        {
            lock (_writingQueue)
            {
                if (!_writingQueue.Contains(pin))
                    _writingQueue.Add(pin);
            }
            _proxyFB.NeededUpdate();
        }

        public bool NeedToSendWriteCommand
        {
            get
            {
                lock (_writingQueue)
                    return _writingQueue.Count > 0;
            }
        }

        /// <summary>
        /// Команда записи первых пинов очереди, не больше, чем контроллер принимает за раз;
        /// пины уходят из очереди, когда контроллер подтвердит запись.
        /// </summary>
        public ControllerCommand GetNextWriteCommand()
        {
            List<ControllerPin> pins;
            lock (_writingQueue)
            {
                int count = _ability.MaxNumberOfWritingParam > 0 ? Math.Min(_ability.MaxNumberOfWritingParam, _writingQueue.Count) : _writingQueue.Count;
                pins = _writingQueue.GetRange(0, count);
            }
            return new WriteGroupCommand(pins, _currentDriver, CurrentPinAddressType);
        }

        public TaskDebuger GetTaskDebuger(int userTaskNumber)
        {
            TaskDebuger debuger;
            _taskDebugers.TryGetValue(userTaskNumber, out debuger);
            return debuger;
        }

        public void SendDebugerCommand(DebugerCommand command)
        {
            lock (_debugerCommands)
                _debugerCommands.Enqueue(command);
            _proxyFB.NeededUpdate();
        }

        public bool NeedToSendDebugerCommand
        {
            get
            {
                lock (_debugerCommands)
                    return _debugerCommands.Count > 0;
            }
        }

        public ControllerCommand GetNextDebugerCommand()
        {
            lock (_debugerCommands)
                return _debugerCommands.Dequeue();
        }

        public bool NeedToSendCheckDebugersStateCommand
        {
            get { return _taskDebugers.Values.Any(debuger => debuger.NeedToSendCheckDebugersStateCommand); }
        }

        public ControllerCommand CreateCheckDebugersStateCommand()
        {
            return new DebugerCommand(_currentDriver);
        }

        /// <summary>
        /// Поставщик команд, которые драйвер отправляет между своими (загрузки файлов, опрос
        /// других служб).
        /// </summary>
        public void AddCommandProvider(IControllerCommandProvider provider)
        {
            lock (_commandProviders)
                _commandProviders.Add(provider);
        }

        public void RemoveCommandProvider(IControllerCommandProvider provider)
        {
            lock (_commandProviders)
                _commandProviders.Remove(provider);
        }

        private IControllerCommandProvider[] Providers
        {
            get
            {
                lock (_commandProviders)
                    return _commandProviders.ToArray();
            }
        }

        public int GetExternalCommandPriority(ControllerDriver driver)
        {
            int priority = 0;
            foreach (var provider in Providers)
                priority = Math.Max(priority, provider.GetCommandPriority(driver));
            return priority;
        }

        /// <summary>
        /// Команда поставщика с наибольшим приоритетом; null, если команд нет.
        /// </summary>
        public ControllerCommand GetNextExternalCommand(ControllerDriver driver)
        {
            var provider = Providers.OrderByDescending(p => p.GetCommandPriority(driver)).FirstOrDefault();
            return provider == null ? null : provider.GetNextCommand(driver);
        }

        public void OnDriverStageChanged(ControllerDriver driver, EControllerDriverStage stage)
        {
            foreach (var provider in Providers)
                provider.OnDriverStageChanged(driver, stage);
        }

        public void PutLoadConfigCommandToCommandsQueue(bool forceReloading = true, ConfigLoadingStatus status = ConfigLoadingStatus.UserLoading, ControllerRestartFlags restartFlags = ControllerRestartFlags.None)
        {
            foreach (var driver in Drivers)
                driver.PutLoadConfigCommandToCommandsQueue(forceReloading, status, restartFlags);
        }

        public void PutLoadExecFileCommandToCommandsQueue(bool forceReloading = true, ConfigLoadingStatus status = ConfigLoadingStatus.UserLoading, ControllerRestartFlags restartFlags = ControllerRestartFlags.None, string fileName = null)
        {
            foreach (var driver in Drivers)
                driver.PutLoadExecFileCommandToCommandsQueue(forceReloading, status, restartFlags, fileName);
        }

        public void PutLoadValuesConfigCommandToCommandsQueue(bool forceReloading, ConfigLoadingStatus status)
        {
            foreach (var driver in Drivers)
                driver.PutLoadValuesConfigCommandToCommandsQueue(forceReloading, status, null);
        }

        public void PutLoadArchiveConfigCommandToCommandsQueue(bool forceReloading, ConfigLoadingStatus status)
        {
            foreach (var driver in Drivers)
                driver.PutLoadArchiveConfigCommandToCommandsQueue(forceReloading, status, null);
        }

        /// <summary>
        /// Файл уходит в контроллеры узла; каждому драйверу - своя копия содержимого потока.
        /// </summary>
        public void PutLoadFileCommandToCommandsQueue(Stream stream, string controllerFile, LoadFileCommand.Options options, int checkByteCount, ConfigLoadingStatus status)
        {
            var content = new MemoryStream();
            using (stream)
                stream.CopyTo(content);
            foreach (var driver in Drivers)
                driver.PutLoadFileCommandToCommandsQueue(new LoadFileCommand(driver, new MemoryStream(content.ToArray()), controllerFile, options, checkByteCount, status));
        }

        /// <summary>
        /// Запрос связи с контроллерами узла (для последовательных линий и модема - в очередь
        /// порта или с прерыванием текущего сеанса).
        /// </summary>
        public void RequestConnection(RequestConnectionType requestConnectionType)
        {
            foreach (var driver in Drivers)
                driver.CacheAndFlags.RequestConnection(requestConnectionType);
            _proxyFB.NeededUpdate();
        }

        private IEnumerable<ControllerDriver> Drivers
        {
            get
            {
                yield return _mainDriver;
                if (_reservDriver != null)
                    yield return _reservDriver;
            }
        }

        #endregion

        #region Изменения конфигурации

        private readonly List<ControllerPin> _changedHotrestartPins = new List<ControllerPin>();
        private readonly List<ITreeItemHlp> _changedFBConfigs = new List<ITreeItemHlp>();

        /// <summary>
        /// Пины с горячим рестартом, значения которых изменились в исполнении; их значения уходят
        /// в конфигурацию значений.
        /// </summary>
        public ControllerPin[] ChangedHotrestartPins
        {
            get
            {
                lock (_changedHotrestartPins)
                    return _changedHotrestartPins.ToArray();
            }
        }

        /// <summary>
        /// Функциональные блоки, настройки которых изменились в исполнении.
        /// </summary>
        public ITreeItemHlp[] ChangedFBConfigs
        {
            get
            {
                lock (_changedFBConfigs)
                    return _changedFBConfigs.ToArray();
            }
        }

        /// <summary>
        /// Пересобирает конфигурацию из проекта; драйверы загружают её при следующей проверке.
        /// </summary>
        public void ResetConfig()
        {
            _binaryConfig.ResetConfig();
        }

        #endregion

        /// <summary>
        /// Имя основного или резервного контроллера, как его показывает драйвер.
        /// </summary>
        public string GetControllerName(bool isMain)
        {
            return (isMain ? _mainDriver : _reservDriver).FullName;
        }

        /// <summary>
        /// Драйвер основного или резервного контроллера.
        /// </summary>
        public ControllerDriver GetDriver(bool isMain)
        {
            return isMain ? _mainDriver : _reservDriver;
        }

        public void SetEventState(ESysConditions condition, string message, EventStatus status, DateTime time)
        {
            var alarmManager = AlarmManager;
            if (alarmManager == null)
                return;
            alarmManager.OnSystemConditionTimed(condition, ControllerID, message, status, time, ObjectStateId);
        }

        /// <summary>
        /// Системное событие от элемента узла (модуля) с его идентификатором.
        /// </summary>
        public void SetEventState(ESysConditions condition, string message, EventStatus status, int elementID, DateTime time)
        {
            var alarmManager = AlarmManager;
            if (alarmManager == null)
                return;
            alarmManager.OnSystemConditionTimed(condition, elementID, message, status, time, ObjectStateId);
        }

        public void Dispose()
        {
            foreach (var driver in Drivers)
                driver.Dispose();
        }
    }
}
