using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Instances.Events;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Properties;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Project.LongOperations;

namespace AlvaVio.Framework.Core.Services.Store
{
    /// <summary>
    /// Основной сервис хранилища: расположение проекта, создание, открытие, сохранение и удаление проекта.
    /// Наследники хранят проект своим способом (OpenProjectCore, DoSaveProject).
    /// </summary>
    [ServiceDefinition(typeof(StoreServiceConfig))]
    public abstract class StoreService : StoreServiceBase
    {
        /// <summary>
        /// Расположение проекта (каталог проекта)
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// Каталог, в котором лежит проект
        /// </summary>
        public string LocationBase
        {
            get { return Path.GetDirectoryName(Location); }
        }

        public string ProjectName
        {
            get { return Path.GetFileName(Location); }
        }

        /// <summary>
        /// Каталог пользовательских библиотек проекта (пусто - библиотеки рядом с проектом)
        /// </summary>
        public string CustomLibrariesPath { get; set; }

        /// <summary>
        /// Тип проекта: у открытого - его тип, иначе записанный в хранилище
        /// </summary>
        public ProjectType ProjectType
        {
            get
            {
                if (ProjectInstance != null)
                    return ProjectInstance.ProjectType;
                var typeName = CreateProjectInfo().TypeName;
                return typeName != null ? (ProjectType)TypesManager.Instance.TryGetType(TypeKind.Project, typeName) : null;
            }
        }

        // Имя, под которым хранилище указано на проект (SetLocationByProjectName): его проверяет CheckProjectNameValid(null)
        private string _locationProjectName;

        public void SetLocationByProjectName(string locationBase, string projectName)
        {
            _locationProjectName = projectName;
            Location = Path.Combine(locationBase, projectName);
        }

        public virtual bool IsProjectExists
        {
            get { return Directory.Exists(Location); }
        }

        /// <summary>
        /// Проект открыт другим экземпляром хранилища
        /// </summary>
        public virtual bool IsProjectLocked
        {
            get { return false; }
        }

        public virtual bool IsProjectReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Проект открыт только для чтения
        /// </summary>
        public bool OpenedAsReadOnly { get; protected set; }

        /// <summary>
        /// Проект можно открыть одновременно в нескольких окнах (сеансах)
        /// </summary>
        public virtual bool SupportConcurrentSessions
        {
            get { return false; }
        }

        private bool _changedSinceSave;

        // The undo action that was the last one at the save; UndoChangesSinceSave undoes back to it.
        private object _savedUndoAction;

        /// <summary>
        /// Проект создан и еще не сохранялся пользователем
        /// </summary>
        public bool IsNewUnSavedProject { get; private set; }

        /// <summary>
        /// Проект изменен после последнего сохранения (новый проект считается измененным)
        /// </summary>
        public bool ProjectChangedSinceSave
        {
            get { return IsNewUnSavedProject || _changedSinceSave; }
        }

        /// <summary>
        /// Отмена изменений, сделанных после последнего сохранения
        /// </summary>
        public void UndoChangesSinceSave()
        {
            var manager = ProjectInstance.ActionManager;
            while (manager.CanUndo && manager.History.NextUndoAction != _savedUndoAction)
                manager.Undo(true);
            if (manager.History.NextUndoAction == _savedUndoAction)
                _changedSinceSave = false;
        }

        private void ResetChangedSinceSave()
        {
            _changedSinceSave = false;
            var manager = ProjectInstance.ActionManager;
            _savedUndoAction = manager != null ? manager.History.NextUndoAction : null;
        }

        /// <summary>
        /// Время конфигурации, с которой работает проект (копия конфигурации в хранилище проекта)
        /// </summary>
        public virtual DateTime ProjectConfigTimestamp
        {
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Восстановление системной конфигурации configPath из копии, хранимой в проекте
        /// </summary>
        public virtual void RestoreProjectConfig(string configPath)
        {
            throw new NotSupportedException();
        }

        public virtual bool SupportAsyncItemLoad
        {
            get { return false; }
        }

        /// <summary>
        /// Хранилище само копирует дочерние элементы при вставке (снимок буфера без них)
        /// </summary>
        public virtual bool SupportClipboardService
        {
            get { return false; }
        }

        protected override void OnInstanceAttached()
        {
            StoreInstance.ProjectEvent += OnProjectEvent;
            StoreInstance.StoreEvent += StoreInstance_StoreEvent;
            StoreInstance.ProjectChanged += (sender, e) => _changedSinceSave = true;
        }

        protected virtual void OnProjectEvent(object sender, NotifyProjectEventEventArgs e)
        {
        }

        protected virtual void StoreInstance_StoreEvent(object sender, NotifyStoreEventEventArgs e)
        {
        }

        /// <summary>
        /// Проверка имени проекта; null - имени, под которым хранилище указано на проект
        /// </summary>
        public virtual void CheckProjectNameValid(string projectName)
        {
            projectName = projectName ?? _locationProjectName ?? ProjectName;
            if (string.IsNullOrEmpty(projectName) || projectName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                throw new ArgumentException(string.Format(Resources.StoreService_CheckProjectNameValid_, projectName));
        }

        #region Create and open

        /// <summary>
        /// Создание проекта по шаблону: после создания корня выполняются команды шаблона
        /// </summary>
        public ProjectInstance CreateProject(ProjectTemplateType projectTemplate)
        {
            return CreateProject(projectTemplate.ProjectType, null, projectTemplate.InitCommands);
        }

        public ProjectInstance CreateProject(ProjectType projectType, Hashtable parameters = null)
        {
            return CreateProject(projectType, parameters, null);
        }

        private ProjectInstance CreateProject(ProjectType projectType, Hashtable parameters, ItemServiceCommand[] initCommands)
        {
            CheckProjectNameValid(ProjectName);
            if (IsProjectLocked)
                throw new InvalidOperationException(string.Format("Проект {0} открыт ({1})", ProjectName, Location));
            if (!CreateProjectCore(projectType, parameters))
                return null;
            // The creation built the project instance: a store that did not is opened as a new project.
            if (ProjectInstance == null)
                OpenProjectCore(true, projectType);
            ProjectInstance.ManagementService.InitCommands = initCommands;
            ProjectInstance.OnProjectCreated(false);
            SaveProject();
            // The store holds the new project, but the user has not saved it yet.
            IsNewUnSavedProject = true;
            return ProjectInstance;
        }

        /// <summary>
        /// Подготовка хранилища нового проекта
        /// </summary>
        protected virtual bool CreateProjectCore(ProjectType projectType, Hashtable hashtable)
        {
            LockFile(false);
            CreateProjectInstance(projectType);
            return true;
        }

        public ProjectInstance OpenProject()
        {
            return OpenProject(null);
        }

        public ProjectInstance OpenProject(Dictionary<string, object> parameters)
        {
            return OpenProject(null, parameters);
        }

        /// <summary>
        /// Открытие проекта с заменой его типа на projectType
        /// </summary>
        public ProjectInstance OpenProjectWithOtherType(ProjectType projectType, Dictionary<string, object> parameters)
        {
            return OpenProject(projectType, parameters);
        }

        private ProjectInstance OpenProject(ProjectType projectType, Dictionary<string, object> parameters)
        {
            if (!IsProjectExists)
                throw new FileNotFoundException(string.Format("Проект {0} не найден", ProjectName), Location);
            if (IsProjectLocked)
                throw new InvalidOperationException(string.Format("Проект {0} открыт ({1})", ProjectName, Location));
            LockFile(false);
            OpenProjectCore(false, projectType, parameters);
            ProjectInstance.OnProjectLoaded();
            IsNewUnSavedProject = false;
            ResetChangedSinceSave();
            return ProjectInstance;
        }

        /// <summary>
        /// Создание экземпляра проекта и (для существующего проекта) чтение его из хранилища;
        /// newProjectType у существующего проекта - тип, на который он меняется (null - свой тип)
        /// </summary>
        protected abstract void OpenProjectCore(bool isNew, ProjectType newProjectType, Dictionary<string, object> parameters = null);

        /// <summary>
        /// Начало загрузки открываемого проекта (событие Loading)
        /// </summary>
        protected void OnProjectLoading()
        {
            ProjectInstance.OnProjectLoading();
        }

        /// <summary>
        /// Экземпляр проекта, подключенный к хранилищу
        /// </summary>
        protected ProjectInstance CreateProjectInstance(ProjectType projectType)
        {
            var project = (ProjectInstance)projectType.CreateInstance();
            project.Name = ProjectName;
            StoreInstance.ProjectInstance = project;
            return project;
        }

        #endregion

        #region Save

        public void SaveProject()
        {
            SaveProject(null);
        }

        public void SaveProject(ILongOperation longOperation)
        {
            ProjectInstance.FireSaveCheckpoint();
            ProjectInstance.OnBeforeProjectSave();
            DoSaveProject();
            ProjectInstance.OnProjectSaved();
            IsNewUnSavedProject = false;
            ResetChangedSinceSave();
        }

        protected virtual void DoSaveProject()
        {
        }

        /// <summary>
        /// Сохранение проекта в новом расположении; хранилище переходит на него
        /// </summary>
        public void SaveProjectAs(string locationBase, string projectName)
        {
            SaveProjectAs(locationBase, projectName, null);
        }

        public virtual void SaveProjectAs(string locationBase, string projectName, ILongOperation longOperation)
        {
            UnLockFile(true);
            SetLocationByProjectName(locationBase, projectName);
            CheckProjectNameValid(ProjectName);
            LockFile(true);
            ProjectInstance.Name = projectName;
            SaveProject();
        }

        #endregion

        [Flags]
        public enum ExportProjectFlags
        {
            None = 0,
            /// <summary>
            /// Заменить существующий проект
            /// </summary>
            Force = 1,
            Overwrite = 2,
        }

        /// <summary>
        /// Копия проекта в каталоге targetPath под именем projectName (по умолчанию под своим); хранилище остается на месте
        /// </summary>
        public virtual void ExportProject(string targetPath, ExportProjectFlags flags = ExportProjectFlags.None, string projectName = null)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Сжатие хранилища проекта; по умолчанию сжимать нечего
        /// </summary>
        public virtual void CompactProject()
        {
        }

        public virtual void DeleteProject()
        {
            UnLockFile(false);
            if (Directory.Exists(Location))
                Directory.Delete(Location, true);
        }

        /// <summary>
        /// Проекты этого хранилища в каталоге locationBase и его подкаталогах до глубины maxDepth
        /// </summary>
        public virtual IEnumerable<ProjectInfo> ScanExistingProjects(string locationBase, int maxDepth = 1, int maxCount = int.MaxValue)
        {
            var result = new List<ProjectInfo>();
            ScanDirectory(locationBase, maxDepth, maxCount, result);
            return result;
        }

        /// <summary>
        /// Проекты этого хранилища в каталоге locationBase с заданными правами доступа к ним
        /// </summary>
        public IEnumerable<ProjectInfo> ScanExistingProjects(string locationBase, DataAccessRights accessRights, int maxCount)
        {
            var result = ScanExistingProjects(locationBase, 1, maxCount).ToList();
            foreach (var info in result)
                info.AccessRights = accessRights;
            return result;
        }

        private void ScanDirectory(string directory, int depth, int maxCount, List<ProjectInfo> result)
        {
            if (depth <= 0 || !Directory.Exists(directory))
                return;
            foreach (var subDirectory in Directory.GetDirectories(directory).OrderBy(d => d))
            {
                if (result.Count >= maxCount)
                    return;
                var store = ((StoreInstance)StoreInstance.TypeBase.CreateInstance()).StoreService;
                store.Location = subDirectory;
                if (store.IsProjectExists)
                    result.Add(new ProjectInfo(store.ProjectName, directory, (StoreType)StoreInstance.TypeBase));
                else
                    ScanDirectory(subDirectory, depth - 1, maxCount, result);
                store.StoreInstance.Dispose();
            }
        }

        /// <summary>
        /// Сведения о проекте без его открытия
        /// </summary>
        public PersistProjectInfo CreateProjectInfo()
        {
            var info = new PersistProjectInfo();
            CreateProjectInfoCore(info);
            return info;
        }

        protected virtual void CreateProjectInfoCore(PersistProjectInfo info)
        {
        }

        /// <summary>
        /// Версия открытого проекта и время его последнего изменения в хранилище (null - неизвестно)
        /// </summary>
        public ProjectVersionInfo GetOrCreateProjectInfo()
        {
            return new ProjectVersionInfo
            {
                ProjectVersion = ProjectInstance?.RootItem.GetPropertyValue<string>(CommonProperties.ProjectVersion),
                ProjectChange = GetLastModifyTime()
            };
        }

        /// <summary>
        /// Время последнего изменения проекта в хранилище; null - неизвестно
        /// </summary>
        public virtual DateTime? GetLastModifyTime()
        {
            return null;
        }

        /// <summary>
        /// Снимает атрибут "только чтение" с файлов проекта (например, у копии проекта из защищенного каталога)
        /// </summary>
        public void ClearReadOnlyFlag()
        {
            if (!Directory.Exists(Location))
                return;
            foreach (var file in Directory.GetFiles(Location, "*", SearchOption.AllDirectories))
                File.SetAttributes(file, File.GetAttributes(file) & ~FileAttributes.ReadOnly);
        }

        /// <summary>
        /// Проверка хранилища проекта (вызывается при проверке проекта)
        /// </summary>
        public virtual void CheckProject(bool correctErrors, List<string> errors)
        {
        }

        /// <summary>
        /// Загрузка элементов из хранилища; null - загружать нечего
        /// </summary>
        public virtual ItemReaderRequest RequestItems(ItemInstance[] items, ItemReaderRequestFollowLinks[] followLinks, bool waitComplete,
            Action<ItemReaderRequest> postAction)
        {
            return null;
        }

        protected virtual void LockFile(bool saveOperation)
        {
        }

        protected virtual void UnLockFile(bool saveOperation)
        {
        }

        /// <summary>
        /// Проект освобожден: хранилище отключается от него
        /// </summary>
        public virtual void ProjectDisposed()
        {
            UnLockFile(false);
            StoreInstance.ProjectInstance = null;
        }
    }
}
