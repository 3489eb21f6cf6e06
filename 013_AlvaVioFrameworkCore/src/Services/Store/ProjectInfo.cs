using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.DataModel.Types.Persist;

namespace AlvaVio.Framework.Core.Services.Store
{
    /// <summary>
    /// Сведения о проекте в хранилище, которые хранилище читает без открытия проекта
    /// </summary>
    public class PersistProjectInfo
    {
        [XmlAttribute]
        public string TypeName;

        [XmlAttribute]
        public string ProjectConfiguration;

        [XmlAttribute]
        public DateTime ProjectChange;

        /// <summary>
        /// Типы проектов через запятую, вместо которых можно подключить этот проект
        /// </summary>
        [XmlAttribute]
        public string CompatibleProjectTypes;
    }

    /// <summary>
    /// Версия проекта и время его последнего изменения (StoreService.GetOrCreateProjectInfo)
    /// </summary>
    public class ProjectVersionInfo
    {
        public string ProjectVersion;

        public DateTime? ProjectChange;
    }

    /// <summary>
    /// Проект в хранилище: имя, расположение, тип хранилища и тип проекта
    /// </summary>
    public class ProjectInfo : INotifyPropertyChanged
    {
        private PersistProjectInfo _info;

        private string _projectName;

        public event PropertyChangedEventHandler PropertyChanged;

        public ProjectInfo()
        {
        }

        public ProjectInfo(string projectName, string projectLocation)
        {
            ProjectName = projectName;
            ProjectLocation = projectLocation;
        }

        public ProjectInfo(string projectName, string projectLocation, StoreType storeType)
            : this(projectName, projectLocation)
        {
            StoreType = storeType;
        }

        public ProjectInfo(string projectName, string projectLocation, ProjectType projectType)
            : this(projectName, projectLocation)
        {
            _info = new PersistProjectInfo { TypeName = projectType != null ? projectType.TypeName : null };
        }

        /// <summary>
        /// Проект по строке вида &lt;каталог&gt;\&lt;имя&gt; или просто &lt;имя&gt; (обратное ToString)
        /// </summary>
        /// <summary>
        /// Шаблоны проектов конфигурации configuration (каталог в configPath), загруженные в TypesManager, по порядку
        /// </summary>
        public static ProjectTemplateType[] GetProjectBrowsableTypes(string configPath, string configuration)
        {
            var path = string.IsNullOrEmpty(configuration) ? configPath : Path.Combine(configPath, configuration);
            var manager = TypesManager.Instance;
            Dictionary<string, PersistProjectTemplateType> templates;
            if (!manager.ProjectTypesCache.TryGetValue(path, out templates))
                manager.ProjectTypesCache[path] = templates = TypesManager.LoadPersistProjectTemplateTypes(path);
            return templates.Values.OrderBy(t => t.Order)
                .Select(t => manager.ProjectTemplates.FirstOrDefault(c => c.TypeName == t.Name))
                .Where(t => t != null).ToArray();
        }

        public static ProjectInfo Parse(string fullPath)
        {
            return new ProjectInfo(Path.GetFileName(fullPath), Path.GetDirectoryName(fullPath));
        }

        /// <summary>
        /// Имя проекта (поле имени в диалогах создания и сохранения следует за ним)
        /// </summary>
        public string ProjectName
        {
            get { return _projectName; }
            set
            {
                _projectName = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ProjectName"));
            }
        }

        /// <summary>
        /// Каталог, в котором лежит проект
        /// </summary>
        public string ProjectLocation { get; set; }

        public string FullPath
        {
            get { return Path.Combine(ProjectLocation ?? string.Empty, ProjectName ?? string.Empty); }
        }

        [XmlIgnore]
        public StoreType StoreType { get; set; }

        public string StoreTypeName
        {
            get { return StoreType != null ? StoreType.TypeName : null; }
            set { StoreType = value != null ? (StoreType)TypesManager.Instance.TryGetType(TypeKind.Store, value) : null; }
        }

        /// <summary>
        /// Новый экземпляр хранилища, настроенный на проект, при каждом обращении (его освобождает вызывающий, using)
        /// </summary>
        public StoreInstance StoreInstance
        {
            get
            {
                if (StoreType == null)
                    return null;
                var storeInstance = (StoreInstance)StoreType.CreateInstance();
                // тип проекта выбирают до имени (диалог создания): без имени хранилище указывает на каталог
                storeInstance.StoreService.SetLocationByProjectName(ProjectLocation, ProjectName ?? string.Empty);
                return storeInstance;
            }
        }

        private PersistProjectInfo Info
        {
            get
            {
                if (_info == null)
                    using (var store = StoreInstance)
                        _info = store != null ? store.StoreService.CreateProjectInfo() : new PersistProjectInfo();
                return _info;
            }
        }

        public string TypeName
        {
            get { return Info.TypeName; }
            set { Info.TypeName = value; }
        }

        public ProjectType ProjectType
        {
            get { return TypeName != null ? (ProjectType)TypesManager.Instance.TryGetType(TypeKind.Project, TypeName) : null; }
        }

        public string ProjectTypeDisplayName
        {
            get { return ProjectType != null ? ProjectType.DisplayName : TypeName; }
        }

        public string CompatibleProjectTypes
        {
            get { return Info.CompatibleProjectTypes; }
        }

        /// <summary>
        /// Права доступа к проекту, с которыми он найден (ScanExistingProjects)
        /// </summary>
        public DataAccessRights AccessRights { get; set; }

        public string ProjectConfiguration
        {
            get { return Info.ProjectConfiguration; }
            set { Info.ProjectConfiguration = value; }
        }

        public DateTime ProjectChange
        {
            get { return Info.ProjectChange; }
        }

        /// <summary>
        /// Имя проекта для заголовков окон (без открытия проекта - его имя в хранилище)
        /// </summary>
        public string LocalizedProjectName
        {
            get { return ProjectName; }
        }

        /// <summary>
        /// Забывает прочитанные из хранилища сведения; при следующем обращении они читаются заново
        /// </summary>
        public void ResetCache()
        {
            _info = null;
        }

        /// <summary>
        /// Перечитывает сведения о проекте из хранилища новым экземпляром хранилища
        /// </summary>
        public void Fill()
        {
            ResetCache();
            if (StoreType != null)
                using (var store = StoreInstance)
                    _info = store.StoreService.CreateProjectInfo();
        }

        public override string ToString()
        {
            return FullPath;
        }
    }

    /// <summary>
    /// Список проектов (последние открытые и т.п.)
    /// </summary>
    public class ProjectInfoCollection : ObservableCollection<ProjectInfo>
    {
    }
}
