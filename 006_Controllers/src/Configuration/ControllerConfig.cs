using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using SelbeLia.Hlp;
using SelbeLiaLib;
using AlvaVio.Library;
using Controllers.Configuration.AdditionFiles;
using Controllers.Configuration.ExtraBlockConfig;
using Controllers.Configuration.OtherControllerConnections;
using Controllers.ControllerTypes;
using Controllers.Ports;
using Controllers.RT.ControllerFeatures;

namespace Controllers.Configuration
{
    /// <summary>
    /// Конфигурация контроллера, собранная из проекта: глобальные пины, задачи (пользовательские,
    /// опроса, ресурсы, резервирование, горячий рестарт, архивы, связи с другими узлами) и
    /// дополнительные блоки. Пишется в двоичный вид, который загружается в контроллер:
    /// <code>
    /// 0   int     длина конфигурации
    /// 4   uint    версия формата (Const.CurrentVersion)
    /// 8   byte[16] идентификатор версии конфигурации (MD5 всего, что дальше 24-го байта)
    /// 24  ushort  число глобальных пинов, затем на пин: ushort флаги, значение (SizeParamValue байт)
    ///     ushort  число задач, затем задачи (TaskConfig.WriteBinaryConfig)
    ///     ushort  число доп. блоков, затем блоки (ExtraBlockBase.WriteBinaryConfig)
    /// </code>
    /// </summary>
    public class ControllerConfig : IControllerConfig
    {
        public const int VersionIDOffset = 8;
        public const int HeaderSize = 24;

        private ControllerInstance _instance;
        private IMSController _controller;
        private ITreeItemHlp _controllerTreeItem;
        private string _controllerName;

        private readonly List<TaskConfig> _tasks = new List<TaskConfig>();
        private readonly List<GlobalPinDef> _globalPins = new List<GlobalPinDef>();
        private readonly Dictionary<PinIDInItem, GlobalPinDef> _pinsByMSId = new Dictionary<PinIDInItem, GlobalPinDef>();
        private Dictionary<GlobalPinDef, int> _pinIndexes;
        private GlobalPinDef _dummyPin;

        private readonly List<ExtraBlockBase> _extraBlocks = new List<ExtraBlockBase>();
        private ExtraBlockProps _extraBlockProps;
        private ExtraBlockData _dataBlocks;

        private readonly ControllerFeaturesManager _featuresManager = new ControllerFeaturesManager();
        private readonly Dictionary<string, string> _additionalFiles = new Dictionary<string, string>();
        private AllOtherControllerConnections _otherControllerConnections;

        private int _boolUseRedundant;
        private int _intUseRedundant;
        private int _floatUseRedundant;

        public readonly BinaryWriterHlp BinaryWriter = new BinaryWriterHlp(null);
        public readonly BinaryWriterHlp BinaryWriterUTF8 = new BinaryWriterHlp(null, Encoding.UTF8);

        /// <summary>
        /// Номер устройства в кадрах обмена с контроллером.
        /// </summary>
        public int ModbusDeviceNum;

        /// <summary>
        /// Адрес узла в сети Ethernet (номер для связи узлов между собой).
        /// </summary>
        public int EthAddress;

        /// <summary>
        /// Протокол встроенных модулей; null - модули опрашивает задача контроллера.
        /// </summary>
        public Protocol InternalModulesProtocol;

        /// <summary>
        /// Внешний доступ к параметрам (задача ExtAccess) включён.
        /// </summary>
        public bool EnableExternalAccess;

        /// <summary>
        /// Параметры внешнего доступа добавлены хотя бы одним пином.
        /// </summary>
        public bool EnableAddExternalAccessParam;

        public ExtAccessTask extAccessTask;

        /// <summary>
        /// Узел не принимает запросы других узлов (они его не опрашивают).
        /// </summary>
        public bool DisableIncomingRequests;

        public ControllerConfig()
        {
            _otherControllerConnections = new AllOtherControllerConnections(this);
        }

        #region Узел

        [XmlIgnore]
        public ControllerInstance Instance
        {
            get { return _instance; }
            set { _instance = value; }
        }

        [XmlIgnore]
        public IMSController Controller
        {
            get { return _controller; }
            set
            {
                _controller = value;
                var host = value as ControllerHostObject;
                if (host != null)
                {
                    _instance = host.ControllerInstance;
                    _controllerTreeItem = host.HostTreeItem;
                    _controllerName = _controllerTreeItem?.Name;
                }
            }
        }

        [XmlIgnore]
        public ControllerHostObject ControllerHost
        {
            get { return _controller as ControllerHostObject; }
        }

        [XmlIgnore]
        public ITreeItemHlp ControllerTreeItem
        {
            get { return _controllerTreeItem; }
        }

        [XmlIgnore]
        public IProjectHlp Project
        {
            get { return _controllerTreeItem?.Project; }
        }

        public string ControllerName
        {
            get { return _controllerName; }
            set { _controllerName = value; }
        }

        #endregion

        #region Задачи

        [XmlIgnore]
        public List<TaskConfig> Tasks
        {
            get { return _tasks; }
        }

        [XmlIgnore]
        public List<TaskFB> UserTasks
        {
            get { return _tasks.OfType<TaskFB>().ToList(); }
        }

        /// <summary>
        /// Задачи архива: первой - архив сообщений, второй - архив данных.
        /// </summary>
        [XmlIgnore]
        public List<ArchivTask> ArchivTasks
        {
            get { return _tasks.OfType<ArchivTask>().ToList(); }
        }

        [XmlIgnore]
        public RedundancyTask RedundancyTask
        {
            get { return _tasks.OfType<RedundancyTask>().FirstOrDefault(); }
        }

        [XmlIgnore]
        public ResourceTask ResourceTask
        {
            get { return _tasks.OfType<ResourceTask>().FirstOrDefault(); }
        }

        [XmlIgnore]
        public AllOtherControllerConnections OtherControllerConnections
        {
            get { return _otherControllerConnections; }
        }

        public void AddTask(TaskConfig task)
        {
            task.TaskIndex = _tasks.Count;
            _tasks.Add(task);
        }

        /// <summary>
        /// Пользовательская задача, в которой исполняется данный объект; null, если такой нет.
        /// </summary>
        public TaskFB GetUserTask(ITreeObjectHlp item)
        {
            return UserTasks.FirstOrDefault(task => task.HasItem(item.ID));
        }

        /// <summary>
        /// Индекс задачи архива: -2 - архив сообщений, -1 - архив данных, иначе сам индекс;
        /// -1, если такого архива нет.
        /// </summary>
        public int GetArchiveTaskIndex(int archiveType)
        {
            if (archiveType >= 0)
                return archiveType;
            var archives = ArchivTasks;
            int position = archiveType == (int)ControllerArchiveType.EventsArchive ? 0 : 1;
            return position < archives.Count ? archives[position].TaskIndex : -1;
        }

        /// <summary>
        /// Пересобирает конфигурации FB пользовательских задач из их объектов (после смены
        /// формата значений контроллера).
        /// </summary>
        public void RecreateFBConfigs()
        {
            foreach (TaskFB task in UserTasks)
            {
                for (int i = 0; i < task.Items.Count; i++)
                {
                    var fbConfig = task.Items[i] as FBConfig;
                    if (fbConfig != null && fbConfig.HasFB)
                        task.Items[i] = new FBConfig(task, fbConfig.FB.FBObject, fbConfig.FB);
                }
                task.UpdateFBIndexes();
            }
        }

        #endregion

        #region Глобальные пины

        [XmlIgnore]
        public List<GlobalPinDef> GlobalPins
        {
            get { return _globalPins; }
        }

        /// <summary>
        /// Пин-заглушка для входов задач, к которым ничего не подключено.
        /// </summary>
        [XmlIgnore]
        public GlobalPinDef DummyPin
        {
            get { return _dummyPin ?? (_dummyPin = AddGlobalPin(PinIDInItem.Null, typeof(int), false)); }
        }

        public GlobalPinDef AddGlobalPin(PinIDInItem idMS, Type type, bool externalReference)
        {
            return AddGlobalPin(idMS, type, externalReference, null);
        }

        public GlobalPinDef AddGlobalPin(PinIDInItem idMS, Type type, bool externalReference, ITreeObjectHlp treeObject)
        {
            return AddGlobalPin(idMS, type, externalReference, treeObject, ControllerArchiveType.None, true);
        }

        public GlobalPinDef AddGlobalPin(PinIDInItem idMS, Type type, bool externalReference, ITreeObjectHlp treeObject, ControllerArchiveType archiveType)
        {
            return AddGlobalPin(idMS, type, externalReference, treeObject, archiveType, true);
        }

        /// <summary>
        /// Добавляет глобальный пин; пин элемента, который уже есть в конфигурации, не
        /// дублируется. С типом архива пин попадает в задачу этого архива.
        /// </summary>
        public GlobalPinDef AddGlobalPin(PinIDInItem idMS, Type type, bool externalReference, ITreeObjectHlp treeObject,
            ControllerArchiveType archiveType, bool resendingPinInController)
        {
            GlobalPinDef pin;
            if (!idMS.IsNull && _pinsByMSId.TryGetValue(idMS, out pin))
                return pin;

            bool useArchive = archiveType < 0;
            string name = treeObject == null ? string.Empty : treeObject.DisplayName;
            pin = new GlobalPinDef(this, idMS, type, externalReference, name, false, useArchive, treeObject, resendingPinInController);
            pin.OriginIndex = _globalPins.Count;
            _globalPins.Add(pin);
            _pinIndexes = null;
            if (!idMS.IsNull)
                _pinsByMSId[idMS] = pin;

            if (useArchive)
            {
                int index = GetArchiveTaskIndex((int)archiveType);
                var archive = index < 0 ? null : _tasks[index];
                archive?.AddTaskPin(pin, idMS, false);
            }
            return pin;
        }

        public GlobalPinDef FindPinForMSId(PinIDInItem idMS)
        {
            GlobalPinDef pin;
            return _pinsByMSId.TryGetValue(idMS, out pin) ? pin : null;
        }

        /// <summary>
        /// Глобальный пин для пина элемента: его собственный, иначе пин источника, к которому он
        /// подключён; null, если ни того, ни другого нет.
        /// </summary>
        public virtual GlobalPinDef ResolvePin(PinIDInItem idMs, PinIDInItem idSource)
        {
            var pin = FindPinForMSId(idMs);
            if (pin == null && !idSource.IsNull)
                pin = FindPinForMSId(idSource);
            return pin;
        }

        public int GetPinIndex(GlobalPinDef pin)
        {
            if (_pinIndexes == null)
            {
                _pinIndexes = new Dictionary<GlobalPinDef, int>();
                for (int i = 0; i < _globalPins.Count; i++)
                    _pinIndexes[_globalPins[i]] = i;
            }
            int index;
            return _pinIndexes.TryGetValue(pin, out index) ? index : -1;
        }

        /// <summary>
        /// Упорядочивает массив глобальных пинов по типу значения (логические, целые,
        /// вещественные, прочие), сохраняя порядок добавления внутри типа; индексы пинов после
        /// этого окончательны.
        /// </summary>
        public void SortPinsArray()
        {
            var sorted = _globalPins.OrderBy(pin => TypeOrder(pin.ValueType)).ThenBy(pin => pin.OriginIndex).ToList();
            _globalPins.Clear();
            _globalPins.AddRange(sorted);
            _pinIndexes = null;
        }

        private static int TypeOrder(Type type)
        {
            switch (GetFlagsForType(type))
            {
                case TypeFlags.Binary: return 0;
                case TypeFlags.Analog: return 1;
                case TypeFlags.Float: return 2;
                default: return 3;
            }
        }

        /// <summary>
        /// Есть ли у пина связи с объектами вне этого узла.
        /// </summary>
        public bool HasExternalConnections(ITreePinHlp pin)
        {
            foreach (ITreePinHlp other in pin.GetConnections(EConnectionTypeMask.ctGeneric))
            {
                var controller = other.GetParent(EParentType.ptController);
                if (controller == null || _controllerTreeItem == null || controller.ID != _controllerTreeItem.ID)
                    return true;
            }
            return false;
        }

        public int BoolUseRedundant
        {
            get { return _boolUseRedundant; }
        }

        public int IntUseRedundant
        {
            get { return _intUseRedundant; }
        }

        public int FloatUseRedundant
        {
            get { return _floatUseRedundant; }
        }

        /// <summary>
        /// Счётчики резервируемых переменных по типам; GlobalPinDef сообщает о каждом изменении.
        /// </summary>
        public void OnAddRemoveRedundantVars(Type type, int delta)
        {
            switch (GetFlagsForType(type))
            {
                case TypeFlags.Binary:
                    _boolUseRedundant += delta;
                    break;
                case TypeFlags.Float:
                    _floatUseRedundant += delta;
                    break;
                default:
                    _intUseRedundant += delta;
                    break;
            }
        }

        #endregion

        #region Типы значений

        public static bool IsTypeSupported(Type type)
        {
            return GetFlagsForType(type) != TypeFlags.Unknown;
        }

        /// <summary>
        /// Биты типа значения в слове флагов: логическое, целое или вещественное.
        /// </summary>
        public static TypeFlags GetFlagsForType(Type type)
        {
            if (type == typeof(bool))
                return TypeFlags.Binary;
            if (type == typeof(int) || type == typeof(uint) || type == typeof(short) || type == typeof(ushort)
                || type == typeof(byte) || type == typeof(sbyte) || type == typeof(long) || type == typeof(ulong)
                || (type != null && type.IsEnum))
                return TypeFlags.Analog;
            if (type == typeof(float) || type == typeof(double))
                return TypeFlags.Float;
            return TypeFlags.Unknown;
        }

        /// <summary>
        /// Значение в двоичном виде контроллера, sizeParamValue байт: логическое и целое - Int32,
        /// вещественное - float (4 байта) или double (8 байт); null - нули.
        /// </summary>
        public static byte[] GetValueAsBinary(object value, int sizeParamValue)
        {
            byte[] result = new byte[sizeParamValue];
            if (value == null)
                return result;
            byte[] bytes;
            switch (GetFlagsForType(value.GetType()))
            {
                case TypeFlags.Binary:
                    bytes = BitConverter.GetBytes((bool)value ? 1 : 0);
                    break;
                case TypeFlags.Analog:
                    bytes = BitConverter.GetBytes(Convert.ToInt32(value));
                    break;
                case TypeFlags.Float:
                    double d = Convert.ToDouble(value);
                    bytes = sizeParamValue == 8 ? BitConverter.GetBytes(d) : BitConverter.GetBytes((float)d);
                    break;
                default:
                    throw new ArgumentException("Тип " + value.GetType() + " не поддерживается");
            }
            Array.Copy(bytes, result, Math.Min(bytes.Length, sizeParamValue));
            return result;
        }

        #endregion

        #region Доп. блоки и файлы

        [XmlIgnore]
        public ControllerFeaturesManager FeaturesManager
        {
            get { return _featuresManager; }
        }

        [XmlIgnore]
        public ExtraBlockProps ExtraBlockProps
        {
            get { return _extraBlockProps; }
        }

        /// <summary>
        /// Блок именованных данных (архивы, операторы и т.п.).
        /// </summary>
        [XmlIgnore]
        public ExtraBlockData DataBlocks
        {
            get { return _dataBlocks; }
        }

        /// <summary>
        /// Файлы, загружаемые в контроллер вместе с конфигурацией: путь в контроллере - файл.
        /// </summary>
        [XmlIgnore]
        public Dictionary<string, string> AdditionalFiles
        {
            get { return _additionalFiles; }
        }

        [XmlIgnore]
        public AdditionFilesList AdditionalFilesList
        {
            get { return new AdditionFilesList(_additionalFiles); }
        }

        /// <summary>
        /// Создаёт блоки, в которые задачи пишут при сборке (свойства, данные).
        /// </summary>
        public void PreCreateExtraBlocks()
        {
            _extraBlockProps = new ExtraBlockProps(this);
            _dataBlocks = new ExtraBlockData(this);
        }

        /// <summary>
        /// Собирает список доп. блоков после того, как массив глобальных пинов окончателен.
        /// </summary>
        public void CreateExtraBlocks()
        {
            if (_extraBlockProps == null)
                PreCreateExtraBlocks();
            _extraBlockProps.AddDefaultProps();
            _extraBlocks.Clear();
            _extraBlocks.Add(new ExtraBlockParamsID(this));
            _extraBlocks.Add(new ExtraBlockFbByTasksIDs(this));
            _extraBlocks.Add(new LuaLibraryExtraBlockBase(this));
            _extraBlocks.Add(_extraBlockProps);
            _extraBlocks.Add(_dataBlocks);
        }

        #endregion

        #region Сборка из проекта

        /// <summary>
        /// Собирает конфигурацию узла Controller из дерева проекта: задачи узла (ресурсы, порты,
        /// модули), пользовательские задачи объектов, назначенных узлу, задачи резервирования,
        /// горячего рестарта, архивов и связей с другими узлами.
        /// </summary>
        public void CreateFromProject(object pUnkProject, uint dwFlags)
        {
            if (ControllerHost == null)
                throw new InvalidOperationException("Не задан узел для конфигурации");

            PreCreateExtraBlocks();
            AddGeneralTasks();

            Scan(_controllerTreeItem, null);
            Scan(Project.ObjectTreeRootItem, null);

            if (_instance.UseRedundancy)
                AddTask(new RedundancyTask(this, _instance.GetPortForUpperScanDriver()));
            if (_instance.HotRestart)
                AddTask(new HotRestartTask(_instance, this));
            if (_instance.UseOtherControllerConnection && _otherControllerConnections.ControllerIDToOtherControllerPins.Count > 0)
                AddTask(new TaskOtherControllerConnection(this, _instance.GetPortForUpperScanDriver()));

            _tasks.RemoveAll(task => task.IsEmpty);
            for (int i = 0; i < _tasks.Count; i++)
                _tasks[i].TaskIndex = i;
            foreach (var task in _tasks)
                task.ResolveInnerReferences();
            SortPinsArray();
            foreach (var task in _tasks)
                task.AfterGlobalArrayCreated();
            CreateExtraBlocks();
        }

        /// <summary>
        /// Задачи, которые узел получает по своим настройкам, а не по элементам дерева: архивы
        /// событий и данных (при включённом архивировании).
        /// </summary>
        public void AddGeneralTasks()
        {
            if (_instance.DoArchiving)
            {
                if (_instance.MaxArchivEventsSize != 0)
                    AddTask(new ArchivTask(_instance, this, _instance.MaxArchivEventsSize));
                AddTask(new ArchivTask(_instance, this, _instance.MaxArchivSize));
            }
        }

        /// <summary>
        /// Учитывает count точек подключения (ограничение "Кол-во точек") и, для протокола с
        /// лицензируемым драйвером, параметр этого драйвера.
        /// </summary>
        public void AddPLCConnection(int count, string protocolSubType = null)
        {
            FeaturesManager.AddFeatureParameter(FeatureParameters.PLCConnectionsLimit, count);
            FeaturesManager.AddPLCFeautureBySubtype(protocolSubType, count);
        }

        private void Scan(ITreeItemHlp item, TaskConfig task)
        {
            var creator = TaskCreator.FromItem(this, item);
            if (creator.NeedNewTask)
            {
                var newTask = creator.CreateTask();
                if (newTask != null)
                {
                    AddTask(newTask);
                    task = newTask;
                }
            }
            TaskConfig childsTask = creator.ChildsNeedNewTask ? null : task;
            foreach (ITreeObjectHlp child in item.EnumHlpChilds(creator.ChildsMask))
            {
                childsTask?.ScanItem(child);
                var childItem = child as ITreeItemHlp;
                if (childItem != null && childItem.ID != _controllerTreeItem.ID)
                    Scan(childItem, childsTask);
            }
        }

        #endregion

        #region Запись

        /// <summary>
        /// Пишет двоичную конфигурацию в поток (с позиции 0, поток должен быть доступен на
        /// чтение и перемещение); calcVersionID - вычислить идентификатор версии по содержимому.
        /// </summary>
        public void WriteBinaryConfig(BinaryWriter w, bool calcVersionID)
        {
            int sizeParamValue = _instance == null ? 4 : _instance.SizeParamValue;
            int start = (int)w.BaseStream.Position;
            w.Write(0);
            w.Write(Const.CurrentVersion);
            w.Write(new byte[16]);

            w.Write((ushort)_globalPins.Count);
            foreach (var pin in _globalPins)
            {
                w.Write(pin.Flags);
                w.Write(GetValueAsBinary(pin.InitialValue, sizeParamValue));
            }

            w.Write((ushort)_tasks.Count);
            foreach (var task in _tasks)
                task.WriteBinaryConfig(w);

            w.Write((ushort)_extraBlocks.Count);
            foreach (var block in _extraBlocks)
                block.WriteBinaryConfig(w);

            int end = (int)w.BaseStream.Position;
            w.Seek(start, SeekOrigin.Begin);
            w.Write(end - start);
            if (calcVersionID)
            {
                w.Flush();
                byte[] content = new byte[end - start - HeaderSize];
                w.BaseStream.Seek(start + HeaderSize, SeekOrigin.Begin);
                w.BaseStream.Read(content, 0, content.Length);
                using (var md5 = MD5.Create())
                {
                    w.Seek(start + VersionIDOffset, SeekOrigin.Begin);
                    w.Write(md5.ComputeHash(content));
                }
            }
            w.Seek(end, SeekOrigin.Begin);
        }

        /// <summary>
        /// Сохраняет двоичную конфигурацию в файл (config.bin, config_r.bin).
        /// </summary>
        public void SaveBin(string fileName, bool calcVersionID = true)
        {
            using (var stream = new MemoryStream())
            {
                var w = new BinaryWriter(stream);
                WriteBinaryConfig(w, calcVersionID);
                w.Flush();
                File.WriteAllBytes(fileName, stream.ToArray());
            }
        }

        /// <summary>
        /// Сохраняет описание задач конфигурации в XML (для отладки).
        /// </summary>
        public void SaveAsXML(string bstrFile, uint dwFlags)
        {
            XmlSerializerCache.Save(_tasks.ToArray(), bstrFile);
        }

        #endregion
    }
}
