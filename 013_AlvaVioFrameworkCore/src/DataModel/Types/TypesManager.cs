using System;
using System.Collections.Generic;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Library.Linq.ExpressionParser;
using AlvaVio.Framework.Core.Properties;
using System.IO;
using AlvaVio.Framework.Core.DataModel.Types.Persist;
using AlvaVio.Library;
using System.Resources;
using System.Linq;
using System.Xml.Serialization;
using AlvaVio.Library.LanguageService;
using SelbeLia.Resources.Localization;
using AlvaVio.Library.IO;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.Services.System;

namespace AlvaVio.Framework.Core.DataModel.Types
{
    /// <summary>
    /// Класс, отвечающий за загрузку описаний типов.
    /// Типы загружаются из всех XML файлов, находящихся в поддиректории Config\Types
    /// </summary>
    public class TypesManager 
    {
        #region Constants

        /// <summary>
        /// Подкаталог, в котором лежат файлы с типами базы данных
        /// </summary>
        public const string TypesSubDir = @"Config\Types";

        /// <summary>
        /// Подкаталог, в котором лежат файлы локализаций для типов
        /// </summary>
        public const string LocalizationSubDir = "_localization";

        #endregion

        /// <summary>
        /// Информация о версии проекта
        /// </summary>
        public const string VersionInfoFile = @"Config\Version.xml";

        #region Fields

        /// <summary>
        /// Фильтр по именам типов хранилищ
        /// </summary>
        public static string StoreTypesFilter { get; set; }

        #endregion

        #region Cached types and references

        /// <summary>
        /// Кэш для типов, разрешенных по именам
        /// </summary>
        private readonly Dictionary<string, Type> _typesCache = new Dictionary<string, Type>();

        /// <summary>
        /// Кеш типов, доступных из XML (алиасы)
        /// </summary>
        private readonly Dictionary<string, string> _typeReferences = new Dictionary<string, string>();

        /// <summary>
        /// Кеш конвертеров типов
        /// </summary>
        private readonly Dictionary<string, TypeConverterDef> _typeConverters = new Dictionary<string, TypeConverterDef>();
        /// <summary>
        /// Кеш с уже используемыми типами проектов
        /// </summary>
        [XmlIgnore]
        public readonly Dictionary<string, Dictionary<string, PersistProjectTemplateType>> ProjectTypesCache = new Dictionary<string, Dictionary<string, PersistProjectTemplateType>>();
        /// <summary>
        /// Кэш значений полей проекта
        /// </summary>
        public readonly Dictionary<int, Dictionary<int, string>> Cache = new Dictionary<int, Dictionary<int, string>>();

        #endregion

        /// <summary>
        /// Событие выгрузки конфигурации типов
        /// </summary>
        public event EventHandler Unload;

        public string ConfigName
        {
            get
            {
                return _configName;
            }
        }

        private void InvokeUnload(EventArgs e)
        {
            var handler = Unload;
            if (handler != null)
                handler(this, e);
        }

        protected TypesManager()
        {
            // Both tables are arrays indexed by (int)TypeKind. This relies on the enum values
            // running from 0 to len-1 without gaps.
            int len = Enum.GetNames(typeof(TypeKind)).Length;
            _typeByName = new Dictionary<string, TypeBase>[len];
            for (int i = 0; i < len; i++)
                _typeByName[i] = new Dictionary<string, TypeBase>();

            _typeByDisplayName = new Dictionary<string, List<TypeBase>>[len];
            for (int i = 0; i < len; i++)
                _typeByDisplayName[i] = new Dictionary<string, List<TypeBase>>();
        }

        public List<string> SearchPathes { get { return _searchPathes; } }

        #region Singleton

        /// <summary>
        /// Проверка того, проинициализирован ли реестр типов
        /// </summary>
        public static bool InstanceInited
        {
            get { return _instance != null; }
        }

        /// <summary>
        /// Инициализация реестра типов
        /// </summary>
        /// <param name="pathes">Пути, по которым надо искать описания типов</param>
        public static void InitInstance(string[] pathes)
        {

            // A second call is ignored even when it passes different paths. UnloadInstance must be
            // called first to load another configuration.
            if (_instance != null)
            {
                return;
            }
            _instance = new TypesManager();

            // The instance is registered as a service before Load runs, so code reached during
            // loading can already resolve it through SystemServices.
            SystemServices.Instance.AddService(typeof(TypesManager), _instance);

            _instance.Load(pathes);
        }

        public static string ResolvePath(string path)
        {
            if (!Path.IsPathRooted(path))
            {
                // Relative paths are taken from the directory of this assembly, not from the
                // current working directory.
                return Path.Combine(PathUtils.GetAssemblyDirectory(typeof(TypesManager)), path);
            }
            return path;
        }

        /// <summary>
        /// Доступ к проинициализированному ранее экземпляру менеджера типов
        /// </summary>
        public static TypesManager Instance
        {
            get
            {
                if (_instance == null)
                    throw new InvalidOperationException("Вначале необходимо вызвать InitInstance");
                return _instance;
            }
        }

        public static Dictionary<string, PersistProjectType> LoadPersistProjectTypes(string path)
        {
            Dictionary<string, PersistProjectType> types = new Dictionary<string, PersistProjectType>();
            PersistTypesLoader loader = new PersistTypesLoader(null);
            // The loader gets no manager here, so these static scans only read project
            // descriptions and register nothing in the singleton.
            loader.ScanProjectTypes(new DirectoryInfo(Path.Combine(ResolvePath(path), TypesSubDir)), types);
            return types;
        }

        public static Dictionary<string, PersistProjectTemplateType> LoadPersistProjectTemplateTypes(string path)
        {
            Dictionary<string, PersistProjectTemplateType> types = new Dictionary<string, PersistProjectTemplateType>();
            PersistTypesLoader loader = new PersistTypesLoader(null);
            loader.ScanProjectTemplateTypes(new DirectoryInfo(Path.Combine(ResolvePath(path), TypesSubDir)), types);
            return types;
        }

        /// <summary>
        /// Получение времени последнего изменения файлов описаний типов конфигурации
        /// </summary>
        public static DateTime GetConfigTimestamp(string configLocation)
        {
            // The newest modification time of the XML files under Config\Types is used, so any
            // changed type file changes the timestamp.
            return DirectoryHlp.GetLastFileModifiedTime(Path.Combine(ResolvePath(configLocation), TypesSubDir), "*.xml");
        }

        /// <summary>
        /// Разгружает описания типов
        /// </summary>
        public static void UnloadInstance()
        {
            if (_instance != null)
            {
                if (_instance.ProjectTypesCache != null)
                    _instance.ProjectTypesCache.Clear();
                if (_instance.Cache != null)
                    _instance.Cache.Clear();
                if (_instance.MapVisualTypes != null)
                    _instance.MapVisualTypes.Clear();

                // Unload is raised while the instance is still registered and Instance still
                // returns it, so handlers can read it before it is cleared.
                _instance.InvokeUnload(EventArgs.Empty);
                SystemServices.Instance.RemoveService(typeof(TypesManager));
                _instance = null;
            }
        }



        /// <summary>
        /// Получение списка существующих конфигураций
        /// </summary>
        public static string[] GetExistingConfigPathes(string basePath)
        {
            List<string> configs = new List<string>();
            try
            {
                if (Directory.Exists(basePath))
                {
                    string[] pathes = Directory.GetDirectories(basePath);
                    foreach (string path in pathes)
                    {
                        // A subdirectory counts as a configuration only when it contains
                        // Config\Types.
                        if (Directory.Exists(Path.Combine(path, TypesSubDir)))
                        {
                            configs.Add(path);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // An I/O failure is logged, and whatever configurations were found before it are
                // still returned.
                TimedTrace.WriteException(true, e);
            }
            return configs.ToArray();
        }

        #endregion

        /// <summary>
        /// Получение описания типа по имени и виду
        /// </summary>
        public TypeBase GetType(TypeKind kind, string typeName)
        {
            TypeBase type;
            bool found;
            lock (this)
                found = _typeByName[(int)kind].TryGetValue(typeName, out type);
            if (!found)
                throw new ArgumentException(string.Format(Resources.TypesManager_GetType_Не_найден_тип___0______1_, SelbeLiaLocalizedResourcesEnumConverter.GetDisplayValue(kind), typeName));
            return type;
        }

        /// <summary>
        /// Получение описания типа по значению и виду
        /// </summary>
        public TypeBase[] GetTypeByDisplay(TypeKind kind, string typeName)
        {
            List<TypeBase> typeBases;
            // The name is upper-cased to match the keys that AddType stores. A miss returns an
            // empty array, never null.
            if (_typeByDisplayName[(int)kind].TryGetValue(typeName.ToUpper(), out typeBases))
            {
                return typeBases.ToArray();
            }
            else
            {
                return new TypeBase[0];
            }
        }

        /// <summary>
        /// Получение описания типа по имени и виду, если он есть
        /// </summary>
        public TypeBase TryGetType(TypeKind kind, string typeName)
        {
            TypeBase type;
            bool found;
            lock (this)
                found = _typeByName[(int)kind].TryGetValue(typeName, out type);
            if (!found)
            {
                // Localized property types are created lazily on first request. A name such as
                // "Base@suffix" is split at the first '@'. The part before it is looked up
                // recursively as the source property. The suffix, including the '@', is passed to
                // CreateLocalizedProperty, and the result is registered so later lookups find it
                // directly.
                if (kind == TypeKind.Property && typeName.Contains('@'))
                {
                    lock (this)
                    {
                        // The lookup is repeated inside the lock because another thread may have
                        // created the same localized type after the first check. Without this, the
                        // type would be created and added twice.
                        if (!_typeByName[(int)kind].TryGetValue(typeName, out type))
                        {
                            var index = typeName.IndexOf('@');
                            var src = (PropertyType)TryGetType(kind, typeName.Substring(0, index));
                            if (src != null)
                            {
                                var localizedType = src.CreateLocalizedProperty(false, typeName.Substring(index));
                                AddType(localizedType);
                                if (LoggingService.Enable)
                                    LoggingService.Log("Added locilized property {0}", localizedType);
                                return localizedType;
                            }
                            // Null is returned when the base property is unknown. This matches the
                            // non-throwing contract of TryGetType.
                            return null;
                        }
                        else
                            return type;
                    }
                }
                else
                    return null;
            }
            else return type;
        }

        /// <summary>
        /// Получение типа проекта по имени
        /// </summary>
        public ProjectType GetProjectType(string typeName)
        {
            return (ProjectType)GetType(TypeKind.Project, typeName);
        }

        public ProjectTemplateType GetProjectTemplate(string typeName)
        {
            // Ordering by !IsWrap puts wrap templates (false) ahead of the others. As a result, a
            // wrap template wins when several templates match the name. A match can be by the
            // template's own name or by its project type name.
            var result = ProjectTemplates.OrderBy(c => !c.IsWrap).FirstOrDefault(c => c.TypeName == typeName || c.ProjectType.TypeName == typeName);
            return result;
        }

        /// <summary>
        /// Получение типа элемента по имени
        /// </summary>
        public ItemType GetItemType(string typeName)
        {
            return (ItemType)GetType(TypeKind.Item, typeName);
        }

        /// <summary>
        /// Получение типа связи по имени
        /// </summary>
        public LinkType GetLinkType(string typeName)
        {
            return (LinkType)GetType(TypeKind.Link, typeName);
        }

        /// <summary>
        /// Получение типа свойства по имени
        /// </summary>
        public PropertyType GetPropertyType(string typeName)
        {
            return (PropertyType)GetType(TypeKind.Property, typeName);
        }

        /// <summary>
        /// Получение типа свойства элемента по имени
        /// </summary>
        public PropertyType GetPropertyType(string itemTypeName, string propertyTypeName)
        {
            // Item properties are registered under the dotted name "ItemType.Property", so this
            // only joins the two parts with a dot.
            return GetPropertyType(itemTypeName + "." + propertyTypeName);
        }

        /// <summary>
        /// Получение типа хранилища по имени
        /// </summary>
        public StoreType GetStoreType(string typeName)
        {
            return (StoreType)GetType(TypeKind.Store, typeName);
        }

        /// <summary>
        /// Получение визуального типа по имени
        /// </summary>
        public VisualType GetVisualType(string typeName)
        {
            return (VisualType)GetType(TypeKind.Visual, typeName);
        }

        /// <summary>
        /// Получение всех загруженных типов проектов
        /// </summary>
        public ProjectType[] ProjectTypes
        {
            get { return _typeByName[(int)(TypeKind.Project)].Values.Cast<ProjectType>().ToArray(); }
        }

        ProjectType[] _orederedProjectTypes;
        /// <summary>
        /// Получение всех загруженных типов проектов отсортированных
        /// </summary>
        public ProjectType[] OrderedProjectTypes
        {
            // The ordered list is built once and kept for the lifetime of the instance. Types
            // added afterwards, such as localized properties, do not appear in it. The default
            // project type sorts first because its key is the empty string.
            get { return _orederedProjectTypes = _orederedProjectTypes ?? _typeByName[(int)(TypeKind.Project)].Values.Cast<ProjectType>().Where(c => c.Browsable).OrderBy(c => c.IsDefault ? "" : c.DisplayName).ToArray(); }
        }

        public ProjectTemplateType[] ProjectTemplates
        {
            get { return _typeByName[(int)(TypeKind.ProjectTemplate)].Values.Cast<ProjectTemplateType>().ToArray(); }
        }

        /// <summary>
        /// Получение всех загруженных типов хранилищ
        /// </summary>
        public StoreType[] StoreTypes
        {
            get
            {
                var result = _typeByName[(int)(TypeKind.Store)].Values.Cast<StoreType>().ToArray();
                if (string.IsNullOrEmpty(StoreTypesFilter))
                    return result;
                // The filter is a single string tested with substring Contains. For example, with
                // the filter "SqlStore;FileStore" a type named "Store" also passes, because it
                // occurs inside the filter text.
                return result.Where(type => StoreTypesFilter.Contains(type.TypeName)).ToArray();
            }
        }

        StoreType[] _orderedStoreTypes;
        /// <summary>
        /// Получение всех загруженных типов хранилища активных элементов
        /// </summary>
        public StoreType[] OrderedStoreTypes
        {
            get
            {
                // The filtered, ordered list is cached on first access. Changing StoreTypesFilter
                // later does not affect this property, though StoreTypes applies the current
                // filter each time.
                if (_orderedStoreTypes == null)
                {
                    var source = _typeByName[(int)(TypeKind.Store)].Values.Cast<StoreType>().Where(c => c.Browsable).OrderBy(c => c.DisplayName).ToArray();

                    if (string.IsNullOrEmpty(StoreTypesFilter))
                        _orderedStoreTypes = source;
                    else
                        _orderedStoreTypes = source.Where(type => StoreTypesFilter.Contains(type.TypeName)).ToArray();
                }
                return _orderedStoreTypes;
            }
        }

        /// <summary>
        /// Получение всех загруженных типов визуальных представлений
        /// </summary>
        public VisualType[] VisualTypes
        {
            get { return _typeByName[(int)(TypeKind.Visual)].Values.Cast<VisualType>().ToArray(); }
        }

        VisualType[] _orderedVisualTypes;
        /// <summary>
        /// Получение всех загруженных типов визуальных представлений отсортированных
        /// </summary>
        public VisualType[] OrderedVisualTypes
        {
            get { return _orderedVisualTypes = _orderedVisualTypes ?? _typeByName[(int)(TypeKind.Visual)].Values.Cast<VisualType>().Where(c => c.Browsable).OrderBy(c => c.DisplayName).ToArray(); }
        }

        /// <summary>
        /// Разрешение алиаса типа в .NET System.Type
        /// </summary>
        public Type ResolveType(string alias)
        {
            string typeName;
            // An unknown alias is treated as a type name itself, so full .NET type names can be
            // resolved directly.
            if (!_typeReferences.TryGetValue(alias, out typeName))
                typeName = alias;

            Type type;
            // Замок на разрешение типов от элкментов сложных выражений (в частности в тренде из браузера),
            // где вычисления могут идти в разных потоках
            lock (resolveLock)
            {
                // The cache is shared across threads and guarded by resolveLock. Each type name is
                // resolved through TypeHlp only once.
                if (!_typesCache.TryGetValue(typeName, out type))
                {
                    type = TypeHlp.StringToType(typeName, true, false);
                    _typesCache.Add(typeName, type);
                }
            }
            return type;
        }
        private object resolveLock = new object();

        /// <summary>
        /// Получить все загруженные типы связей
        /// </summary>
        public LinkType[] LinkTypes
        {
            get { return _typeByName[(int)(TypeKind.Link)].Values.Cast<LinkType>().ToArray(); }
        }

        LinkType[] _orderedLinkTypes;
        /// <summary>
        /// Получить все загруженные типы связей отсортированных
        /// </summary>
        public LinkType[] OrderedLinkTypes
        {
            get { return _orderedLinkTypes = _orderedLinkTypes ?? _typeByName[(int)(TypeKind.Link)].Values.Cast<LinkType>().Where(c => c.Browsable).OrderBy(c => c.DisplayName).ToArray(); }
        }

        /// <summary>
        /// Добавление пары алиас-тип из XML.
        /// В случае простых типов (алиас без точки), добавляется также ссылка в ExpressionParser
        /// </summary>
        public void AddTypeReference(TypeReference reference)
        {
            try
            {
                _typeReferences[reference.Alias] = reference.Type;
                // Only simple aliases (no dot) are registered in the expression parser, and only
                // when Type.GetType can load the referenced type. Dotted aliases are kept only in
                // the alias table.
                if (!reference.Alias.Contains("."))
                {
                    var type = Type.GetType(reference.Type, false);
                    if (type != null)
                        ExpressionParserBase.RegisterAdditionalType(type, reference.Alias);
                }
            }
            catch (Exception e)
            {
                // A failing reference is logged with its scope, alias and type, and loading
                // continues with the next one.
                TimedTrace.WriteException(false, e, reference.Scope, reference.Alias, reference.Type);
            }
        }

        /// <summary>
        /// Получить все загруженные имена типов с их алиасами в выражениях
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> TypeReferences
        {
            get { return _typeReferences.AsEnumerable(); }
        }


        /// <summary>
        /// Получение типа проекта по умолчанию
        /// </summary>
        public ProjectType DefaultProjectType
        {
            get { return this.DefaultProjectTemplate.ProjectType; }
        }

        public ProjectTemplateType DefaultProjectTemplate
        {
            get { return this.ProjectTemplates.OrderBy(type => type.Order).FirstOrDefault(); }
        }

        /// <summary>
        /// Получение загрузчика типов
        /// </summary>
        public PersistTypesLoader Loader
        {
            get { return _loader; }
        }

        /// <summary>
        /// Получение директории конфигурации
        /// </summary>
        public string ConfigPath
        {
            get { return _configPath; }
        }

        /// <summary>
        /// Получение всех типов элементов
        /// </summary>
        public ItemType[] ItemTypes
        {
            get { return _typeByName[(int)(TypeKind.Item)].Values.Cast<ItemType>().ToArray(); }
        }

        ItemType[] _ordereditemTypes;
        /// <summary>
        /// Получение всех типов элементов отсортированных
        /// </summary>
        public ItemType[] OrderedItemTypes
        {
            get { return _ordereditemTypes = _ordereditemTypes ?? _typeByName[(int)(TypeKind.Item)].Values.Cast<ItemType>().Where(c => c.Browsable).OrderBy(c => c.DisplayName).ToArray(); }
        }

        /// <summary>
        /// Получение всех типов свойств
        /// </summary>
        public PropertyType[] PropertyTypes
        {
            get { return _typeByName[(int)(TypeKind.Property)].Values.Cast<PropertyType>().ToArray(); }
        }

        PropertyType[] _orderedpropertyTypes;
        /// <summary>
        /// Получение всех типов свойств отсортированных
        /// </summary>
        public PropertyType[] OrderedPropertyTypes
        {
            get { return _orderedpropertyTypes = _orderedpropertyTypes ?? _typeByName[(int)(TypeKind.Property)].Values.Cast<PropertyType>().Where(c => c.Browsable).OrderBy(c => c.DisplayName).ToArray(); }
        }

        #region Protected members

        protected static TypesManager _instance;

        private List<string> _searchPathes;
        private PersistTypesLoader _loader;

        private readonly Dictionary<string, TypeBase>[] _typeByName;
        private readonly Dictionary<string, List<TypeBase>>[] _typeByDisplayName;
        private CustomResourceManager _resourceManager;
        public Dictionary<string, TypeServiceDef> MapVisualTypes;
        private string _configName;
        private string _configPath;
        /// <summary>
        /// Загрузка типов из списка путей
        /// </summary>
        private void Load(IEnumerable<string> pathes)
        {
            _loader = new PersistTypesLoader(this);
            string assemblyPath = PathUtils.GetAssemblyDirectory(typeof(TypesManager));
            _searchPathes = new List<string>();
            foreach (var path in pathes)
            {
                // An empty or null entry stands for the assembly directory itself.
                if (string.IsNullOrEmpty(path))
                    _searchPathes.Add(assemblyPath);
                else
                {
                    // ConfigName and ConfigPath are reassigned for each non-empty path, so they
                    // end up describing the last non-empty entry.
                    _configName = Path.GetFileName(path);
                    _configPath = (Path.IsPathRooted(path)) ? path : Path.Combine(assemblyPath, path);
                    _searchPathes.Add(ConfigPath);
                }
            }

            _resourceManager = null;
            foreach (string searchPath in _searchPathes)
            {
                // Each search path wraps the previous resource manager. Later paths therefore
                // become the outer managers, with earlier ones serving as the fallback chain.
                _resourceManager = new CustomResourceManager(Path.Combine(searchPath, TypesSubDir, LocalizationSubDir), _resourceManager);
                // Type files from every search path go into the same tables. Because AddType
                // overwrites by name, a type in a later path replaces an equally named type from
                // an earlier path.
                _loader.Scan(new DirectoryInfo(Path.Combine(searchPath, TypesSubDir)));
            }

            // The common type sets are initialized only after all paths have been scanned, so the
            // types they look up are already registered. They also run before InitTypes, which
            // computes the expanded types.
            CommonProperties.Init(_instance);
            CommonLinks.Init(_instance);
            CommonItems.Init(_instance);
            CommonProjects.Init(_instance);
            CommonStores.Init(_instance);

            // выполняет преподготовку(вычисление развёрнутых типов)
            _loader.InitTypes();
        }

        #endregion

        #region Type loader methods

        /// <summary>
        /// Регистрация нового типа под собственным именем.
        /// Если в системе уже существует тип с таким именем, то его описание просто меняется.
        /// Эта функция используется загрузчиком типов, а также для динамического создания типов разворачиваемых свойств.
        /// </summary>
        public void AddType(TypeBase type)
        {
            // The name table replaces any existing entry with the same name. The display-name
            // list, however, always appends, so re-adding a type leaves the earlier object in that
            // list as well.
            _typeByName[(int)(type.TypeKind)][type.TypeName] = type;
            // Display names are keyed in upper case, so GetTypeByDisplay matches them without
            // regard to case. Several types may share one display name.
            if (!_typeByDisplayName[(int)(type.TypeKind)].ContainsKey(type.DisplayName.ToUpper()))
                _typeByDisplayName[(int)(type.TypeKind)].Add(type.DisplayName.ToUpper(),
                                                             new List<TypeBase>());
            _typeByDisplayName[(int)(type.TypeKind)][type.DisplayName.ToUpper()].Add(type);
        }

        internal void RemoveType(TypeBase type)
        {
            _typeByName[(int)(type.TypeKind)].Remove(type.TypeName);
            if (_typeByDisplayName[(int)(type.TypeKind)][type.DisplayName.ToUpper()] != null)
                _typeByDisplayName[(int)(type.TypeKind)][type.DisplayName.ToUpper()].Remove(type);
        }

        /// <summary>
        /// Регистрация типа свойства
        /// </summary>
        public PropertyType RegisterPropertyType(string typeName, Type valueType, string displayName, object initialValue, bool browsable, bool readOnly, string category, string description)
        {
            // An existing property type with this name is returned as is, and the remaining
            // arguments are ignored.
            var stype = (PropertyType)TryGetType(TypeKind.Property, typeName);
            if (stype == null)
            {
                stype = new PropertyType()
                {
                    TypeName = typeName,
                    ValueType = valueType,
                    DisplayName = displayName,
                    InitialValue = initialValue,
                    Browsable = browsable,
                    ReadOnly = readOnly,
                    CategoryName = category,
                    Description = description,
                    StoreValueType = StoreValueTypeHlp.FromType(valueType)
                };
                AddType(stype);
            }
            return stype;
        }

        #endregion

        /// <summary>
        /// Получить полный путь к файлу, связанному с приложением
        /// В случае нескольких файлов в разных директориях, будет взят первый, найденный в порядке очередности директорий
        /// </summary>
        public string ResolveFile(string file)
        {
            if (String.IsNullOrEmpty(file))
            {
                return null;
            }
            // Paths are tried in the order they were given to InitInstance. The first existing
            // file wins, and null means no path holds it.
            foreach (var entry in _searchPathes)
            {
                var fullPath = Path.Combine(entry, file);
                if (File.Exists(fullPath))
                {
                    return fullPath;
                }
            }
            return null;
        }

        /// <summary>
        /// Добавление пары имя - конвертер для визуальных типов
        /// Описание конвертера получается из XML типов, и биндится к визуальному типу с помощью атрибутов
        /// </summary>
        public void AddTypeConverterDef(TypeConverterDef def)
        {
            _typeConverters[def.Name] = def;
        }

        /// <summary>
        /// Получить конвертер по его имени
        /// </summary>
        public TypeConverterDef GetTypeConverter(string name)
        {
            TypeConverterDef def;
            if (!_typeConverters.TryGetValue(name, out def))
            {
                // Unlike TryGetType, converter lookup throws when the name is unknown.
                throw new ArgumentException(string.Format("Не найден конвертер : {0}", name));
            }
            return def;
        }

        /// <summary>
        /// Локализация строки. Строка пытается локализоваться под текущую культуру и, если не удалось - под default
        /// </summary>
        public string GetLocalizedString(object kind, string typeName, string path, string defaultValue)
        {
            // Nothing is looked up for the default culture, or when the type name or path is
            // missing. The default value is returned unchanged.
            if (string.IsNullOrEmpty(typeName) || string.IsNullOrEmpty(path)) return defaultValue;
            if (_resourceManager.IsDefaultCulture) return defaultValue;
            // For example, kind Item, type "Pump" and path "DisplayName" give the key
            // "Types.Item.Pump.DisplayName".
            var key = "Types." + kind + "." + typeName + "." + path;
            return _resourceManager.GetString(key, defaultValue);
        }

        /// <summary>
        /// Локализация строки по значению
        /// </summary>
        public string GetLocalizedStringByValue(object kind, string path, string defaultValue)
        {
            if (_resourceManager.IsDefaultCulture)
                return defaultValue;
            // The value itself becomes part of the key, with whitespace replaced by Transliter. A
            // null default contributes an empty tail, so the key ends with a dot.
            string defaultNoWhitespace = defaultValue != null ? Transliter.ReplaceWhitespaces(defaultValue) : "";
            // For example, kind Property, path "Unit" and value "kg m" give
            // "TypesByValue.Property.Unit." followed by the transliterated form of "kg m".
            var key = "TypesByValue." + kind + "." + path + "." + defaultNoWhitespace;
            return _resourceManager.GetString(key, defaultValue);
        }
    }
}
