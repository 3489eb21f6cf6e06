using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Project.ProjectDialog;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.ProjectEditor;
using AlvaVio.Framework.UI.Helpers;

namespace AlvaVio.Framework.UI.Settings
{
    /// <summary>
    /// Общие данные запущенного редактора проектов: аргументы командной строки, настройки редактора
    /// (ProjectEditorConfig), конфигурации типов и папки проектов.
    /// </summary>
    public class AppStatic
    {
        private static AppStatic _instance;

        /// <summary>
        /// Аргументы командной строки редактора
        /// </summary>
        public static string[] Args { get; set; }

        /// <summary>
        /// Запрет смены конфигурации типов при открытии и создании проектов
        /// </summary>
        public static bool DisableConfigChange;

        public static AppStatic Instance
        {
            get { return _instance ?? (_instance = new AppStatic()); }
            set { _instance = value; }
        }

        /// <summary>
        /// Настройки редактора проектов
        /// </summary>
        public ProjectEditorConfig Settings { get; set; }

        /// <summary>
        /// Файл настроек редактора (относительно папки программы)
        /// </summary>
        public static readonly string SettingsFile = Path.Combine("Config", "ProjectEditor.xml");

        /// <summary>
        /// Настройки редактора из файла; без файла - настройки по умолчанию
        /// </summary>
        public static ProjectEditorConfig LoadSettings(string path)
        {
            if (!File.Exists(path))
                return new ProjectEditorConfig();
            return (ProjectEditorConfig)AlvaVio.Library.XmlSerializerCache.Load(typeof(ProjectEditorConfig), path);
        }

        /// <summary>
        /// Папка конфигураций (ConfigPath настроек, относительно папки программы)
        /// </summary>
        private string ConfigsFolder
        {
            get
            {
                var path = Settings?.ConfigPath;
                return string.IsNullOrEmpty(path) ? null : TypesManager.ResolvePath(path);
            }
        }

        /// <summary>
        /// Имена установленных конфигураций (папки с Config\Types в папке конфигураций)
        /// </summary>
        public List<string> Configurations
        {
            get
            {
                var folder = ConfigsFolder;
                if (folder == null)
                    return new List<string>();
                return TypesManager.GetExistingConfigPathes(folder).Select(Path.GetFileName).ToList();
            }
        }

        /// <summary>
        /// Имя загруженной конфигурации типов (или конфигурации по умолчанию, пока типы не загружены)
        /// </summary>
        public string SelectedConfiguration
        {
            get
            {
                if (TypesManager.InstanceInited && !string.IsNullOrEmpty(TypesManager.Instance.ConfigName))
                    return TypesManager.Instance.ConfigName;
                return Settings?.DefaultConfig;
            }
        }

        /// <summary>
        /// Выбор конфигурации для открываемого проекта: другая конфигурация загружается заново,
        /// если смена конфигураций не запрещена
        /// </summary>
        public string SelectedConfig
        {
            get { return SelectedConfiguration; }
            set
            {
                if (DisableConfigChange || string.IsNullOrEmpty(value) || value == SelectedConfiguration)
                    return;
                var folder = ConfigsFolder;
                if (folder == null)
                    return;
                var configPath = Path.Combine(folder, value);
                if (!Directory.Exists(configPath))
                    return;
                TypesManager.UnloadInstance();
                TypesManager.InitInstance(new[] { "", configPath });
            }
        }

        /// <summary>
        /// Папка пользовательских настроек редактора (последние проекты, папки): UserSettingsPath
        /// настроек, иначе папка редактора в данных приложения пользователя
        /// </summary>
        public string UserSettingsFolder
        {
            get
            {
                if (!string.IsNullOrEmpty(Settings?.UserSettingsPath))
                    return Settings.ExpandedUserSettingsPath;
                return EnvironmentHelper.GetProjectsPath(EnvironmentStorages.ApplicationData, Path.Combine("AlvaVio", "ProjectEditor"));
            }
        }

        /// <summary>
        /// Места хранения проектов при запуске редактора, до чтения пользовательских настроек (их список папок строится
        /// по местам хранения): папка проектов пользователя (по умолчанию) и папка библиотек (системное место; тип её
        /// проектов - библиотека SelbeLia, собственные проекты которой конвертеры версий 026 не обходят)
        /// </summary>
        public static void InitStores()
        {
            StoreProj.DefaultFolder = TypesManager.ResolvePath(EnvironmentHelper.GetProjectsPath(EnvironmentStorages.MyDocuments, "MasterPLC"));
            StoreProj.LibraryStore = new StoreProj("Библиотеки",
                TypesManager.ResolvePath(EnvironmentHelper.GetProjectsPath(EnvironmentStorages.CommonDocuments, Path.Combine("MasterPLC", "Libraries"))), true)
                { ProjectType = TypesManager.Instance.GetProjectType("SelbeLia.LibraryProject") };
            StoreProj.Stores = new List<StoreProj>
            {
                new StoreProj("Проекты", StoreProj.DefaultFolder) { ProjectType = CommonProjects.BaseProject },
                StoreProj.LibraryStore
            };
        }

        /// <summary>
        /// Папка по умолчанию места хранения
        /// </summary>
        public string GetDefaultFolder(StorePath path)
        {
            if (path == null || StoreProj.Stores == null)
                return null;
            return StoreProj.Stores.FirstOrDefault(c => c.StoreName == path.StoreName)?.Path;
        }

        /// <summary>
        /// Место хранения проектов типа: библиотеки хранятся в месте библиотек, остальные проекты -
        /// в первом месте хранения пользователя
        /// </summary>
        public string GetStoreForProject(ProjectType type)
        {
            if (StoreProj.Stores == null)
                return null;
            if (type != null && StoreProj.LibraryStore != null && type.Is("BaseLibraryProject"))
                return StoreProj.LibraryStore.StoreName;
            return StoreProj.Stores.FirstOrDefault(c => !c.IsSystem)?.StoreName;
        }

        /// <summary>
        /// Папка для проектов типа: последняя выбранная пользователем папка его места хранения,
        /// иначе папка места хранения по умолчанию, иначе папка проектов настроек
        /// </summary>
        public string GetPathForProject(ProjectType type)
        {
            var storeName = GetStoreForProject(type);
            if (storeName != null)
            {
                var current = ProjectEditorSettings.Instance.CurrentFolder.FirstOrDefault(c => c.StoreName == storeName);
                if (current != null && !string.IsNullOrEmpty(current.Path))
                    return current.Path;
                var store = StoreProj.Stores.FirstOrDefault(c => c.StoreName == storeName);
                if (store != null)
                    return store.Path;
            }
            return string.IsNullOrEmpty(Settings?.ProjectsPath) ? null : TypesManager.ResolvePath(Settings.ProjectsPath);
        }

        /// <summary>
        /// Перенос проектов из общей папки проектов программы (StoreProj.CommonAppFolder) в папку
        /// проектов пользователя (StoreProj.DefaultFolder): если в общей папке что-то есть, решение
        /// спрашивается у диалогового сервиса; уже существующие в новой папке имена не переносятся
        /// </summary>
        public static void MoveProjectsIfNeeded()
        {
            var oldFolder = StoreProj.CommonAppFolder;
            var newFolder = StoreProj.DefaultFolder;
            if (string.IsNullOrEmpty(oldFolder) || string.IsNullOrEmpty(newFolder) || !Directory.Exists(oldFolder))
                return;
            if (string.Equals(Path.GetFullPath(oldFolder).TrimEnd(Path.DirectorySeparatorChar),
                    Path.GetFullPath(newFolder).TrimEnd(Path.DirectorySeparatorChar), StringComparison.OrdinalIgnoreCase))
                return;
            var entries = Directory.GetFileSystemEntries(oldFolder);
            if (entries.Length == 0)
                return;
            var dialogService = SystemServices.Instance.GetService<IProjectDialogService>();
            if (dialogService == null || dialogService.ShowMoveProjectsDialog(oldFolder, newFolder).Decision != MoveProjectsDialogOption.Move)
                return;
            Directory.CreateDirectory(newFolder);
            foreach (var entry in entries)
            {
                var target = Path.Combine(newFolder, Path.GetFileName(entry));
                if (Directory.Exists(target) || File.Exists(target))
                    continue;
                if (Directory.Exists(entry))
                    Directory.Move(entry, target);
                else
                    File.Move(entry, target);
            }
        }
    }
}
