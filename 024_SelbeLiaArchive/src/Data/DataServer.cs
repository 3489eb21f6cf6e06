using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.ComponentModel.Design;
using System.Runtime.CompilerServices;
using AlvaVio.Library.Types;
using DateTime = System.DateTime;
using SelbeLia.Common;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Archive;
using SelbeLia.Archive.Data.Providers;
using SelbeLia.Archive.Data.Cache;
using SelbeLia.Archive.Data.Requests;
using SelbeLia.Archive.Data.Statistics;
using SelbeLia.Archive.Data.Persistence;
using SelbeLia.Config;
using SelbeLia.Cycles;
using SelbeLia.RT;
using SelbeLia.Standalone;
using SelbeLia.Common.Logging;
using SelbeLia.RT.ObjectCall;
using SelbeLiaLib;

namespace SelbeLia.Archive.Data
{
	/// <summary>
	/// Класс регулирует работу источников архивных данных(кэшэй) и осуществляет взаимодействие между ними
	/// <para>
	/// Класс является синглетоном и для получения ссылки на его экземпляр в RT используется SelbeLia.RT.RTManager.Instance.DataServer
	/// а в Standalone - SelbeLia.RT.RTManager.Instance.DataServer 
	/// </para>
	/// </summary>
	/// <threadsafety static="false" instance="false"/>
	public class DataServer : IDataServer, IDisposable
	{
		private bool _rtMode;
		private MemoryCache _memoryCache;
		private DataCacheStatistics _statistics;
		private string _projectName;
		private IProjectHlp _project;
		private DataArchiveSystemSettings _systemSettings;
		private RTCycle _cleanupCycle;
		private LoggerHlp _logger;
		private bool _stopWrite;
		private bool _stopRead;
		private bool _stopCleanup;
		private const int SysArchiveActionPinID = -1;
		private List<DataProviderBase> _providers = new List<DataProviderBase>();
		private List<string> _addedStandaloneCycles = new List<string>();

		/// <summary>
		/// Таймаут для операций записи и чтения в архив
		/// </summary>
		public TimeSpan ArchiveTimeout = TimeSpan.FromMinutes(10);

		public DataServer(string projectName, bool rtMode)
		{
			this._projectName = projectName;
			this._rtMode = rtMode;
			// Проект с этим именем - текущий проект программы
			if (SelbeLiaHlp.HasInstance && SelbeLiaHlp.Instance.HasCurrentProject && SelbeLiaHlp.Instance.CurrentProject.DisplayName == projectName)
				_project = SelbeLiaHlp.Instance.CurrentProject;
			Reset();
		}

		/// <summary>
		/// Конструктор для REST-сервера, не использует звпросы по OPC
		/// </summary>
		public DataServer(IProjectHlp project)
		{
			_project = project;
			_projectName = project.DisplayName;
			_rtMode = false;
			Reset();
		}

		/// <summary>
		/// Если истина то сервер работает в Runtime режиме, иначе в Станлоне или Дизайне
		/// Для перевода одного режима в другой, сначало нужно вызвать Reset(), иначе все 
		/// данные и запросы будут удалены
		/// </summary>
		public bool RTMode
		{
			get { return _rtMode; }
			set
			{
				if (_rtMode == value)
					return;
				else
				{
					// Reset runs before the flag changes, dropping the providers, cache and
					// standalone cycles of the old mode.
					Reset();
					_rtMode = value;
				}
			}
		}

		/// <summary>
		/// Добавляет провайдер в список источников
		/// </summary>
		public void AddProvider(DataProviderBase provider)
		{
			_providers.Add(provider);
			string name = provider.Name;
			if (!_rtMode)
				name += " (" + _projectName + ")";
			var newCycle = new RTCycle(DataProviderBase.CyclePeriod, TimeSpan.Zero, "Архивирование" + " : " + name);
			provider.RTCycle = newCycle;
			newCycle.AddWorker(provider);
			if (_rtMode)
				RTManager.Instance.RTCycles.AddCycle(newCycle, name);
			else
			{
				StandaloneManager.Instance.Cycles.AddCycle(newCycle, name);
				_addedStandaloneCycles.Add(name);
			}
		}


		/// <summary>
		/// Доступ к внутреннему кешу 
		/// </summary>
		public MemoryCache MemoryCache
		{
			get { return _memoryCache; }
		}

		/// <summary>
		/// Список зарегистрированных провайдеров для сбора данных
		/// </summary>
		public ReadOnlyCollection<DataProviderBase> Providers
		{
			get
			{
				return _providers.AsReadOnly();
			}
		}

		/// <summary>
		/// Статистика кэширования
		/// </summary>
		public DataCacheStatistics Statistics
		{
			get { return _statistics; }
		}

		public int RequestsCount
		{
			get
			{
				int res = 0;
				foreach (var item in Providers)
					res += item.RequestsCount;

				return res;
			}
		}

		/// <summary>
		/// Имя проекта в котором работает сервер данных
		/// </summary>
		public string ProjectName
		{
			get { return _projectName; }
		}

		public IArchiveItemHandle GetStandaloneItemHandle(int itemID, Type type)
		{
			return new StandaloneArchiveItemHandle(itemID, type);
		}

		/// <summary>
		/// Создать дескриптор архивного псевдонима
		/// </summary>
		public IArchiveItemHandle CreateItemHandle(ITreeObjectHlp hostItem, string name, int itemID, Type type, long externalId)
		{
			return new SysArchiveItemHandle(hostItem, name, itemID, type, externalId);
		}

		/// <summary>
		/// Необходимо для избежания блокировок при вызове _project.ItemByID.
		/// Проверяет, что элемент не входит в ОБ.
		/// Для ТС и другого оборудования, проверяет возможно ли брать данные из кэша.
		/// </summary>
		/// <param name="itemID"></param>
		/// <returns></returns>
		public bool CanCacheItemHandle(int itemID)
		{
			if (_project == null)
				throw new InvalidOperationException("Не подключен проект");

			// Уведомление не может с момента записи отличаться от обнаруженного.
			// Доп. состояние тоже не может. Это только для ТС и Обор. Для Б.ОБ нужно получить объект.
			if (itemID == -1 || !RTManager.HasInstance)
				return true;

			var pin = (ITreePinHlp)_project.ItemByID(itemID);
			// Items served by an object runtime manager are never cacheable.
			if (RTManager.Instance.GetService<IOcRtManager>().FindObjectRtManager(pin) != null)
				return false;

			return true;
		}

		/// <summary>
		/// Получить дескриптор архивного псевдонима по идентификатору элемента
		/// </summary>
		public IArchiveItemHandle GetItemHandle(int itemID)
		{
			if (_project == null)
				throw new InvalidOperationException("Не подключен проект");

			// ID -1, the same value as SysArchiveActionPinID, yields a new string-typed
			// operator-actions handle on each call.
			if (itemID == -1)
				return new SysArchiveItemHandle(_project.RTSystemHost, "Действия оператора", itemID, typeof(string));

			return ((ITreePinHlp)_project.ItemByID(itemID)).ArchiveHandle;
		}

		/// <summary>
		/// Получить данные по архивному псевдониму из кэша
		/// </summary>
		public IArchiveItem GetItem(IArchiveItemHandle itemHandle)
		{
			return _memoryCache[itemHandle];
		}

		/// <summary>
		/// Используется для регистрации уведомлений от провайдеров о готовых результатах
		/// </summary>

		public delegate void NewRequestAddedDelegate(object sender, DataRequestBase request);


		/// <summary>
		/// Событие, возникает при добавлении нового сообщения в ячейку провайдера
		/// </summary>
		public event NewRequestAddedDelegate NewRequestAdded;

		/// <summary>
		/// Добавляет запрос на выборку данных. Каждый запрос с провайдера должен обрабатываться в фоновом потоке
		/// и результат должен сохраняться в класс DataRequestBase, который так же имеет ThreadException в случае возникновения 
		/// исключения при обработке запроса.
		/// При выборке данных класс провайдера проверяет данные в ячейке, если запрошеный интервал содержится в ячейке
		/// то объект DataItem в провайдере обновиться не вызывая фоновой обработки.
		/// </summary>
		/// <param name="requestBase">Запрос к архиву</param>
		/// <returns>Если данные уже в кэше, то возвращается истина. Если он данных необходима фоновая обработка,
		/// то возвращается ложь, а событие DaraReady вызывается при готовности данных.</returns>
		public bool AddRequest(DataRequestBase requestBase)
		{
			return AddRequest(null, requestBase);
		}

		/// <summary>
		/// Добавляет запрос на выборку данных. Каждый запрос с провайдера должен обрабатываться в фоновом потоке
		/// и результат должен сохраняться в класс DataRequestBase, который так же имеет ThreadException в случае возникновения 
		/// исключения при обработке запроса.
		/// При выборке данных класс провайдера проверяет данные в ячейке, если запрошеный интервал содержится в ячейке
		/// то объект DataItem в провайдере обновиться не вызывая фоновой обработки.
		/// </summary>
		/// <param name="requestBase">Запрос к архиву</param>
		/// <param name="requestID">Уникальный идентификатор запроса, приметенный к объекта запроса для идентификации результата обработки запроса</param>
		/// <returns>Если данные уже в кэше, то возвращается истина. Если он данных необходима фоновая обработка,
		/// то возвращается ложь, а событие DaraReady вызывается при готовности данных.</returns>
		public bool AddRequest(string requestID, DataRequestBase requestBase)
		{
			if (!_rtMode)
				UpdateProviders(); // Провайдеры могут добавиться позже начала запроса

			if (requestID != null)
				requestBase.RequestID = requestID;

			requestBase.Server = this;

			bool isReady = true;
			foreach (var item in requestBase.ArchiveItems)
			{
				PinCache cache = this._memoryCache[item];
				// Items without a cache or a provider do not block readiness.
				if (cache == null || cache.Provider == null)
					continue;

				if (requestBase is DataRequest)
				{
					DataRequest req = (DataRequest)requestBase;
					// A DataRequest with PrefferedLayer -1 never makes the request wait.
					if (req.PrefferedLayer != -1)
					{
						IntervalsList res = cache.TryReadCache(req);
						// A non-empty interval list from the cache marks the request as needing
						// background processing.
						if (!res.IsEmpty)
							isReady = false;
						if (_logger.CachedEnabled)
							_logger.Trace("AddRequest", "Request {0} ({1}) for {2} : {3}", requestID, requestBase, item, res.FullString);
					}
				}
				else if (requestBase is DataRequestItemsIntervals)
				{
					// An intervals request waits unless the cache is updatable, initialized and
					// not flagged RefreshLastTime.
					if (!cache.Updatable || !cache.Inited || cache.RefreshLastTime) 
						isReady = false;
				}
			}

			Statistics.OnRequest(requestBase, isReady);

			if (isReady)
			{ // Данные уже в кэше
				requestBase.SetState(DataRequestBase.RequestState.NotNeedProcessing);
				return true;
			}

			// Выбираем уникальные провайдеры по запросу
			var set = new Dictionary<int, DataProviderBase>();
			foreach (var item in requestBase.ArchiveItems)
			{
				DataProviderBase provider = _memoryCache[item].Provider;
				if (provider == null || !provider.CanAddRequest)
					continue;
				set[provider.Id] = provider;
			}

			if (set.Count > 0)
			{ // back ground processing
				// The state is set before the providers get the request, and NewRequestAdded fires
				// only after all of them have it.
				requestBase.SetState(DataRequestBase.RequestState.Waiting);

				foreach (DataProviderBase provider in set.Values)
					provider.AddRequest(requestID, requestBase);

				if (NewRequestAdded != null)
					NewRequestAdded(this, requestBase);
			}
			else
			{
				// When no provider can accept the request, it is marked as not needing processing
				// and reported ready, even if the cache check found it unready.
				requestBase.SetState(DataRequestBase.RequestState.NotNeedProcessing);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Очищает список запросов от провайдеров с данным ID
		/// </summary>
		/// <param name="ID">ID который был передан в AddRequest</param>
		public void ClearAllRequests(string ID)
		{
			foreach (var provider in _providers)
				provider.ClearAllRequests(ID);
		}

		/// <summary>
		/// Чтение данных из кэше без фоновой обработки
		/// </summary>
		public ItemResult[] ReadFromCache(DataRequest request)
		{
			ItemResult[] res = new ItemResult[request.ArchiveItems.Length];
			for (int i = 0; i < res.Length; i++)
			{
				IArchiveItemHandle itemHandle = request.ArchiveItems[i];
				if (request is SelbeLia.Archive.Aggregates.AggregatesRequest)
				{
					var aggRequest = (SelbeLia.Archive.Aggregates.AggregatesRequest)request;
					// Aggregates is indexed in step with ArchiveItems. Only the plain path turns a
					// null handle into a null result.
					res[i] = GetPinCache(itemHandle).ReadCacheProcessed(aggRequest, aggRequest.Aggregates[i]);
				}
				else
				{
					if (itemHandle == null)
						res[i] = null;
					else
						res[i] = GetPinCache(itemHandle).ReadCache(request);
				}
			}
			return res;
		}

		public PinCache GetPinCache(IArchiveItemHandle itemHandle)
		{
			return _memoryCache[itemHandle];
		}

		/// <summary>
		/// Метод сбрасывает кэш, очищает список провайдеров
		/// Метод можно вызывать при переходе между режимом RT и Stanalone или Design.
		/// </summary>
		public void Reset()
		{
			// Останавливаем циклы провайдеров
			foreach (var item in _addedStandaloneCycles)
				StandaloneManager.Instance.Cycles.RemoveCycle(item);

			_addedStandaloneCycles.Clear();
			_providers.Clear();
			// A new MemoryCache and new statistics discard all cached data, and SystemSettings is
			// reloaded from the project on its next access.
			_memoryCache = new MemoryCache(this);
			_statistics = new DataCacheStatistics(this);
			_systemSettings = null;

			_logger = new LoggerHlp("DataServer", LogCategories.NetClient | LogCategories.DataServer);
		}

		public void Dispose()
		{
			Reset();
		}

		/// <summary>
		/// Получить ID провайдера в котором должны сохраняться данные для ветки из дерева
		/// Если -1, то провайдер зависит от физического расположения ведущего провайдера проекта,
		/// если 0, то архивирование не включено
		/// </summary>
		public int GetObjectProviderID(ITreeItemHlp objectItem)
		{
			int res = ((ITreeObjectHlp)objectItem).Properties.GetProperty<int>(CATID.Default, PROPID.Default.ARC_PROVIDER, true, -1);

			// A positive ID is replaced by -1 when the leading computer is the system root or the
			// object is local.
			if (res > 0 && ((ITreeObjectHlp )objectItem).ObjectType != EObjectType.otSystemRoot)
			{
				// Если ведущий компьютер объекта является локальным, то использум -1
				if (((ITreeObjectHlp)((ITreeObjectHlp)objectItem).GetParent(EParentType.ptComputer)).ObjectType == EObjectType.otSystemRoot || 
					((ITreeObjectHlp)objectItem).IsLocalObject)
					res = -1;
			}
			return res;
		}


		/// <summary>
		/// 		 Получить провайдер в котором должны сохраняться данные для псевдонима
		/// 		 Если null, то данные не сохраняются, если провайдер не включен или не найден
		/// 		 Метод вызывается только при инициализации псевдонима в MemoryCache
		/// </summary>
		public DataProviderBase GetItemProvider(IArchiveItemHandle archiveItem, ref bool updatable,
			out ArchiveParamType archiveParamType, out TimeSpan pinUpdatePeriod, out bool multipleWrite)
		{
			archiveParamType = ArchiveParamType.Default;
			pinUpdatePeriod = TimeSpan.Zero;
			multipleWrite = false;

			// With no providers nothing is archived; with no project the first provider receives
			// everything.
			if (_providers.Count == 0)
				return null;

			if (_project == null)
				return _providers[0];

			ITreeObjectHlp treeItem = archiveItem.HostItem;
			bool parameterWrites = true;
			if (treeItem is ITreePinHlp)
			{
				var pin = (ITreePinHlp)treeItem;
				parameterWrites = pin.DoArchiving;
				pinUpdatePeriod = treeItem.UpdatePeriod;

				if (parameterWrites)
				{
					archiveParamType = this.SystemSettings.GetPinParamType(pin);
					// External-archive parameter types are never updatable.
					if (archiveParamType.IsExternalArchive)
						updatable = false;
				}
				else
				{
					archiveParamType = new ArchiveParamType(0, "По умолчанию", new DataArchiveSystemSettings());
					archiveParamType.SystemSettings = SystemSettings;
				}
			}

			int id;
			if (parameterWrites)
				id = treeItem.Properties.GetProperty<int>(CATID.Default, PROPID.Default.ARC_PROVIDER, true, -1);
			else
				id = -2;
			if (id == 0)
				return null;

			if (id > 0 && treeItem.ObjectType != EObjectType.otSystemRoot)
			{
				if (((ITreeObjectHlp)treeItem.GetParent(EParentType.ptComputer)).ObjectType == EObjectType.otSystemRoot || // Если ведущий компьютер объекта является локальным, то использум -1
					treeItem.IsLocalObject)
					id = -1;
			}
			// A positive ID with no registered provider falls back to -1.
			if (id > 0 && GetProviderByID(id) == null) //id не равно 0, иначе выше был бы return
				id = -1;
			// Outside runtime nothing is updatable. In runtime, a writing pin whose computer is
			// not the RT system host is not updatable either.
			if (!_project.InRuntime)
				updatable = false; // Отключаем обновление значений при дизайне и в ОБ
			else if (SelbeLiaHlp.Instance.InRuntimeOrPrepareMode && parameterWrites && ((ITreeObjectHlp)treeItem.GetParent(EParentType.ptComputer)).ID != ((ITreeObjectHlp)_project.RTSystemHost).ID)
				updatable = false; // Запись данных параметров из ОБ не выполняется

			// Placed last so that the operator-actions handle (ID -1) is always updatable, written
			// by several sources and keeps all values, whatever the rules above decided.
			if (archiveItem is SysArchiveItemHandle && archiveItem.ItemID == -1)
			{
				updatable = true; // Всегда обновляем буфер параметра архива
				multipleWrite = true; // Групповая запись
				archiveParamType = ArchiveParamType.AllValues; // Все значения, с разных провайдеров тоже
			}

			return GetProviderByID(id);
		}

		/// <summary>
		/// 		 Получить провайдер в котором должны сохраняться данные для статической ветки системного дерева
		/// 		 проекта RT если -1, то провайдер зависит от физического расположения ведущего проекта,
		/// 		 если 0, то архивирование не включено.
		/// 		 Метод вызывается только при инициализации псевдонима в DataServer
		/// </summary>
		public DataProviderBase GetObjectProvider(ITreeItemHlp item)
		{
			if (_providers.Count == 0)
				return null;

			if (_project == null)
				return _providers[0];

			int id = ((ITreeObjectHlp)item).Properties.GetProperty<int>(CATID.Default, PROPID.Default.ARC_PROVIDER, true, -1);
			if (id == 0)
				return null;

			if (id > 0 && ((ITreeObjectHlp)item).ObjectType != EObjectType.otSystemRoot)
			{
				if (((ITreeObjectHlp)((ITreeObjectHlp)item).GetParent(EParentType.ptComputer)).ObjectType == EObjectType.otSystemRoot || // Если ведущий компьютер объекта является локальным, то использум -1
					((ITreeObjectHlp)item).IsLocalObject)
					id = -1;
			}
			if (id > 0 && GetProviderByID(id) == null) //id не равно 0, иначе выше был бы return
				id = -1;
			return GetProviderByID(id);
		}

		/// <summary>
		/// Получить экземпляр провайдера по его ID
		/// </summary>
		public DataProviderBase GetProviderByID(int id)
		{
			DataProviderBase res = _providers.Find(delegate(DataProviderBase obj)
			{
				return (obj.Id == id);
			});
			return res;
		}

		/// <summary>
		/// Записать в конец значение псевдонима в кэш и если это нужно, то вызвать запись в постоянное хранилище
		/// </summary>
		public void Write(IArchiveItemHandle archiveItem, PinValue[] values)
		{
			_memoryCache[archiveItem].WriteToEnd(values);
		}

		/// <summary>
		/// Записать в конец значение псевдонима в кэш и если это нужно, то вызвать запись в постоянное хранилище
		/// </summary>
		public void Write(IArchiveItemHandle archiveItem, PinValue value)
		{
			Write(archiveItem, new PinValue[] { value });
		}

		/// <summary>
		/// Чтение из хранилища конфигурации архивирования объекта с проверкой дочерних каталогов 
		/// При возникновении исключения оно корректно пробрасывается
		/// </summary>
		/// <param name="itemHlp">Ветка для которой необходимо получить настройки архивирования</param>
		/// <returns>Конфигурацию архивирования</returns>
		public object LoadRTArchiveConfig(ITreeItemHlp itemHlp)
		{
			var rtArchiveCfg = new RTArchiveConfig(itemHlp);
			rtArchiveCfg.LoadFromStorage();
			return rtArchiveCfg;
		}

		/// <summary>
		/// Время самого первого значения записанного в архив для данного псевдонима
		/// </summary>
		public DateTime GetFirstItemTime(IArchiveItemHandle archiveItem)
		{
			if (!_rtMode)
				UpdateProviders(); // Провайдеры могут добавиться позже начала запроса
			return _memoryCache[archiveItem].FirstTime;
		}

		/// <summary>
		/// Время самого последнего значения записанного в архив для данного псевдонима
		/// </summary>
		public DateTime GetLastItemTime(IArchiveItemHandle archiveItem)
		{
			if (!_rtMode)
				UpdateProviders(); // Провайдеры могут добавиться позже начала запроса
			return _memoryCache[archiveItem].LastTime;
		}

		public void StopRuntime()
		{
			_memoryCache.StopRuntime();
		}

		/// <summary>
		/// Используется для корректной работы изменений в состоянии связи с ввода вывода
		/// </summary>
		public PinValue GetMomentValue(IArchiveItemHandle archiveItem, DateTime time, ArchiveSearchType searchType)
		{
			return _memoryCache[archiveItem].GetMomentValue(time, searchType);
		}

		/// <summary>
		/// Возвращает трюе если у каждого провайдера проинициализированы параметры
		/// Данный статус необходим для корректной загрузки настроек архивирования
		/// </summary>
		public bool ParametersInited
		{
			get
			{
				foreach (var item in _providers)
					if (!item.ParametersInited)
						return false;
				return true;
			}
		}

		public DataArchiveSystemSettings SystemSettings
		{
			get
			{
				if (_systemSettings == null)
					_systemSettings = DataArchiveSystemSettings.FromProject(_project);

				return _systemSettings;
			}
			set
			{
				_systemSettings = value;
			}
		}

		public IProjectHlp Project
		{
			get { return _project; }
		}

		/// <summary>
		/// Используется при завершении работы и записи кэша в Standalone или в ходе перезагрузки провайдера.
		/// </summary>
		public bool StopWrite
		{
			get { return _stopWrite; }
			set { _stopWrite = value; }
		}

		/// <summary>
		/// Используется при завершении работы или перезагрузки провайдера
		/// </summary>
		public bool StopRead
		{
			get { return _stopRead; }
			set { _stopRead = value; }
		}

		public bool StopCleanup
		{
			get { return _stopCleanup; }
			set { _stopCleanup = value; }
		}

		public LoggerHlp Logger
		{
			get { return _logger; }
		}

		public void UpdateProviders()
		{
			// In RT mode this runs only while no providers exist. In other modes it rescans on
			// every call, so connectors added to the project are picked up.
			bool createDefaults = _providers.Count == 0;
			if (_rtMode && !createDefaults)
				return;

			// Удаляем провайдеры, для которых проекты уже не существуют
			for (int i = 0; i < _providers.Count; i++)
			{
				DataProviderBase provider = _providers[i];
				// Only providers with a positive Id are checked against project items; all others
				// are kept.
				if (provider.Id > 0 && _project.SafeItemByID(provider.Id) == null)
				{
					// This name must match the one AddProvider builds in non-RT mode, or the
					// standalone cycle stays registered.
					string name = provider.Name + " (" + _projectName + ")";
					if (_addedStandaloneCycles.Remove(name))
						StandaloneManager.Instance.Cycles.RemoveCycle(name);
					// Decrementing i keeps the loop on the element that moved into the removed
					// slot.
					_providers.RemoveAt(i--);
				}
			}

			if (createDefaults)
			{
				// The file and memory providers are added first, so with no project
				// GetItemProvider and GetObjectProvider fall back to the file provider at index 0.
				AddProvider(new COMFileDataProvider(this));
				AddProvider(new MemoryDataProvider(this));
			}

			List<ITreeObjectHlp> listDBConectors;
			// Archive server or client builds and design mode take connectors from the whole
			// system tree; otherwise only those under the RT system host are used.
			if (ProgramFeatures.UseArchiveServerOrClient || _project.DesignMode)
				listDBConectors = _project.SystemTreeRootItem.FilterChilds(treeObject => treeObject.ObjectType == EObjectType.otDBConnector, TreeItemMask.TreeItem, false);
			else
				listDBConectors = _project.RTSystemHost.FilterChilds(treeObject => treeObject.ObjectType == EObjectType.otDBConnector, TreeItemMask.TreeItem, false);
			foreach (DBConnectorHlp connector in listDBConectors)
			{
				if (!connector.Settings.UseForArchiving)
					continue;
				// Добавляем провайдеры для каждого соединения с БД
				if (createDefaults || _providers.Find(obj => obj.Id == connector.ID) == null)
				{
					AddProvider(DbDataProviderBase.CreateProvider(this, connector));
				}
			}
		}

		public void StartRuntime()
		{
			// Добавляем новый цикл, для провайдеров с истекшим сроком хранения данных
			_cleanupCycle = new RTCycle(TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(1), "Очистка архивов");
			// Cleanup workers are created only for the providers present now; a provider added
			// later gets none from this call.
			foreach (var item in _providers)
			{
				var worker = new DataCleanupWorker(item, _cleanupCycle);
				_cleanupCycle.AddWorker(worker);
			}
			RTManager.Instance.RTCycles.AddCycle(_cleanupCycle, "ArchiveDataCleanup");

			// Each provider's write cycle is started here, after the cleanup cycle is registered.
			foreach (var provider in _providers)
			{
				// Запуск циклов записи провайдеров
				provider.RTCycle.Start();
			}
		}

		/// <summary>
		/// Эта процедура точек не аанализирует (даже на качество), только вставляет в конец последнюю точку период который передается в args[0], по умолчанию 2 секунды
		/// </summary>
		/// <param name="Values">Входной массив точек</param>
		/// <param name="args">args[0]-максимальный интервал неизменности данных, после которого добавляется точка в конец</param>
		/// <returns>Обработанный массив точек</returns>
		public static PinValue[] NoChangedValue(PinValue[] Values, object[] args)
		{
			// Null or empty input is returned as is; no copy is made.
			if (Values == null || Values.Length == 0)
				return Values;
			TimeSpan span;
			if (args != null && args.Length != 0 && args[0] is TimeSpan)
				span = (TimeSpan)args[0];
			else
				span = TimeSpan.FromSeconds(2);
			PinValue lastVal = Values[Values.Length - 1];
            // Example: with the default 2 s, a last point stamped 10:00:00 and read at 10:00:05
            // gets a copy appended with the same value and quality at the current UTC time. A
            // point from the last session is never extended.
            if (DateTime.UtcNow - lastVal.Time < span || lastVal.LastSession)
                return Values;
            List<PinValue> lst = new List<PinValue>(Values);
            VirtualValue val = new VirtualValue(lastVal.Value, lastVal.Quality, DateTime.UtcNow);
            lst.Add(val);
            return lst.ToArray();
      }

		private enum CutStates
		{
			ОдинаковыеДанные, // Найденные данные одинаковые - ищем окно для просмотра на изменение, максимум
			РазныеДанные // Найденные данные разные - ищем конец окна
		}

		public static PinValue[] CutPoint(PinValue[] Values, object[] args)
		{
			try
			{
				if (args == null || args.Length == 0)
					return Values;

				if (!(args[0] is double))
					return Values;

				double PointWithoutDataTime = (double)args[0];

				List<PinValue> newPinValues = new List<PinValue>();
				// With fewer than two points or a zero threshold, the input is copied without
				// thinning.
				if (Values.Length < 2 || PointWithoutDataTime == 0.0f)
				{
					for (int i = 0; i < Values.Length; i++)
					{
						newPinValues.Add(Values[i]);
					}

					return newPinValues.ToArray();
				}

				CutStates state = CutStates.РазныеДанные;
				int i2 = 0;
				int tempIndex = 0;
				PinValue nextVal = Values[0];
				double nextTime = nextVal.Time.ToOADate();
				bool nextGoodQuality = nextVal.GoodQuality;
				bool nextLastSession = nextVal.LastSession;
				for (; i2 < Values.Length - 1; i2++)
				{
					if (state == CutStates.РазныеДанные)
					{
						PinValue curVal = nextVal;
						double curTime = nextTime;
						bool curGoodQuality = nextGoodQuality;
						bool curLastSession = nextLastSession;

						nextVal = Values[i2 + 1];
						nextTime = nextVal.Time.ToOADate();
						nextGoodQuality = nextVal.GoodQuality;
						nextLastSession = nextVal.LastSession;

						newPinValues.Add(curVal);

						// проверяем, интервал и качество
						if (nextTime - curTime < PointWithoutDataTime && curGoodQuality == nextGoodQuality && curLastSession == nextLastSession)
						{
							tempIndex = i2;
							state = CutStates.ОдинаковыеДанные;
						}
					}

					// запись одинаковых данных.. ищем где они закончаться
					if (state == CutStates.ОдинаковыеДанные)
					{
						int find_to = Values.Length - 2;
						PinValue findVal = Values[i2];
						
						double findTime = findVal.Time.ToOADate();
						bool findGoodQuality = findVal.GoodQuality;
						bool findLastSession = findVal.LastSession;

						double tempTime = Values[tempIndex].Time.ToOADate();

						for (int k = i2; k < Values.Length - 1; k++)
						{
							double lastFindTime = findTime;
							PinValue lastFindVal = Values[k + 1];

							findTime = lastFindVal.Time.ToOADate();
							findGoodQuality = lastFindVal.GoodQuality;
							findLastSession = lastFindVal.LastSession;

							// проверяем, интервал и качество
							if (lastFindTime - tempTime > PointWithoutDataTime || findTime - lastFindTime > PointWithoutDataTime)
							{
								find_to = k - 1;
								break;
							}
						}

						// min_index follows the largest value and max_index the smallest. Both
						// extremes are appended in index order, so the output stays in time order,
						// and the run start already added is skipped.
						int min_index = i2;
						int max_index = i2;

						double max_val = Convert.ToDouble(Values[min_index].Value);
						double min_val = Convert.ToDouble(Values[max_index].Value);

						for (int k = i2; k <= find_to; k++)
						{
							double val = Convert.ToDouble(Values[k].Value);
							if (val > max_val)
							{
								min_index = k;
								max_val = val;
							}
							if (val < min_val)
							{
								max_index = k;
								min_val = val;
							}
						}

						if (max_index < min_index)
						{
							if (tempIndex != max_index)
								newPinValues.Add(Values[max_index]);
							if (max_index != min_index && tempIndex != min_index)
								newPinValues.Add(Values[min_index]);
						}
						else if (max_index > min_index)
						{
							if (tempIndex != min_index)
								newPinValues.Add(Values[min_index]);
							if (max_index != min_index && tempIndex != max_index)
								newPinValues.Add(Values[max_index]);
						}
						else
						{
							// max_index == min_index
							if (tempIndex != min_index)
								newPinValues.Add(Values[min_index]);
						}

						state = CutStates.РазныеДанные;

						// Setting i2 to find_to - 1 lets the loop increment land on find_to, so
						// the run's last point becomes the current value of the next step.
						if (find_to > i2)
						{
							i2 = find_to - 1;
							nextVal = Values[i2 + 1];
							nextTime = nextVal.Time.ToOADate();
							nextGoodQuality = nextVal.GoodQuality;
							nextLastSession = nextVal.LastSession;
						}
					}
				}

				// The last input point is always kept, unless the output already ends at its time.
				if (newPinValues[newPinValues.Count - 1].Time != Values[Values.Length - 1].Time)
					newPinValues.Add(Values[Values.Length - 1]);

				return newPinValues.ToArray();
			}
			catch { return Values; }
		}

		/// <summary>
		/// Получить настройки константного уровня архивирования для его создания на сервере
		/// </summary>
		/// <param name="layer">Идентификатор уровня архивирования (больше или равен 2)</param>
		/// <returns>Настройки для уровня архивирования</returns>
		public DataLayerSettings GetLayerSettings(int layer)
		{
			// Layers start at 2: layer 2 reads index 0 and layer 4 reads index 2. With a
			// LayerCount of 3 the valid layers are 2 to 4.
			if (layer < 2 || layer - 2 >= SystemSettings.DataLayersSettings.LayerCount)
				throw new ArgumentOutOfRangeException("layer", layer, "Недопустимый индекс слоя");

			return SystemSettings.DataLayersSettings.TypeDataLayerSettings[layer - 2];
		}

		public void ClearArchiveContent(ITreeObjectHlp item, bool includeChildObjects)
		{
			var itemItem = item as ITreeItemHlp;
			// Objects valid for archiving are cleared through their own provider, with their
			// children when requested. Other tree items clear only their pins.
			if (itemItem != null && itemItem.IsValidForType(EParentType.ptArchive))
			{
				ClearArchiveContentForObject(itemItem);
				if (includeChildObjects)
					itemItem.NavigateChilds(treeObject => { ClearArchiveContentForObject((ITreeItemHlp)treeObject); return true; }, TreeItemMask.Object,
						0);
			}
			else
			{
				// Anything that is not a tree item is treated as a pin.
				if (itemItem == null)
					ClearArchiveContentForPin((ITreePinHlp)item);
				if (itemItem != null)
					itemItem.NavigateChilds(treeObject => { ClearArchiveContentForPin((ITreePinHlp)treeObject); return true; }, TreeItemMask.Pin,
						0);
			}
		}

		private void ClearArchiveContentForObject(ITreeItemHlp treeObject)
		{
			if (!treeObject.IsValidForType(EParentType.ptArchive))
				return;

			DataProviderBase provider = GetObjectProvider(treeObject);
			if (provider == null)
				return;

			provider.ClearArchiveContentForObject(treeObject, 0);
		}

		private void ClearArchiveContentForPin(ITreePinHlp pin)
		{
			if (!pin.DoOwnArchiving)
				return;

			// A pin is cleared through the provider of its parent object; pins without their own
			// archiving are skipped.
			DataProviderBase provider = GetObjectProvider(((ITreeObjectHlp)pin).ParentObject);
			if (provider == null)
				return;

			provider.ClearArchiveContentForItem(pin);
		}

		/// <summary>
		/// Очистить архив псевдонима в провайдере, который его хранит
		/// </summary>
		public void ClearArchiveContentForItem(IArchiveItemHandle handle)
		{
			PinCache cache = _memoryCache[handle];
			if (cache != null && cache.Provider != null)
				cache.Provider.ClearArchiveContentForItem(handle);
		}

		/// <summary>
		/// Позволяет очистить кэш псевдонима, например при смене привязки переменной, чтобы не оставалось старых значений.
		/// </summary>
		public void ClearCache(IArchiveItemHandle handle)
		{
			_memoryCache[handle].ClearData();
		}
	}
}
