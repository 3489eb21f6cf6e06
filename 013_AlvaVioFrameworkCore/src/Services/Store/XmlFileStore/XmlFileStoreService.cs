using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Store.XmlFileStore.Persistance;

namespace AlvaVio.Framework.Core.Services.Store.XmlFileStore
{
    /// <summary>
    /// Хранилище проекта в XML файле &lt;Location&gt;/&lt;имя проекта&gt;.ifproj (PersistProjectFile).
    /// Проект читается целиком при открытии.
    /// </summary>
    [ServiceDefinition(typeof(StoreServiceConfig))]
    public class XmlFileStoreService : StoreService
    {
        public const string ProjectFileExtension = ".ifproj";

        private const string LockFileName = "lock";

        private FileStream _lockFile;

        /// <summary>
        /// Файл проекта
        /// </summary>
        public string FileName
        {
            get { return Path.Combine(Location, ProjectName + ProjectFileExtension); }
        }

        public override bool IsProjectExists
        {
            get { return File.Exists(FileName); }
        }

        /// <summary>
        /// Файл блокировки есть, а держит его не этот экземпляр
        /// </summary>
        public override bool IsProjectLocked
        {
            get { return _lockFile == null && File.Exists(Path.Combine(Location, LockFileName)); }
        }

        protected override bool CreateProjectCore(ProjectType projectType, Hashtable hashtable)
        {
            base.CreateProjectCore(projectType, hashtable);
            // The project's id, as the database store gives it; the project file keeps it (PersistProjectFile.ProjectId).
            ProjectInstance.ProjectId = Guid.NewGuid().ToString();
            return true;
        }

        protected override void OpenProjectCore(bool isNew, ProjectType newProjectType, Dictionary<string, object> parameters = null)
        {
            if (isNew)
            {
                CreateProjectInstance(newProjectType);
                return;
            }
            var file = PersistProjectFile.Load(FileName);
            var project = CreateProjectInstance(newProjectType ?? TypesManager.Instance.GetProjectType(file.ProjectType));
            file.RestoreProject(project);
            project.ProjectId = file.ProjectId;
            // Loading handlers check the restored tree (the root item's type), so it runs after the restore.
            project.OnProjectLoading();
        }

        protected override void DoSaveProject()
        {
            Directory.CreateDirectory(Location);
            new PersistProjectFile(ProjectInstance).Save(FileName);
        }

        protected override void CreateProjectInfoCore(PersistProjectInfo info)
        {
            if (!IsProjectExists)
                return;
            var file = PersistProjectFile.Load(FileName);
            info.TypeName = file.ProjectType;
            info.ProjectConfiguration = file.ConfigName;
            info.ProjectChange = File.GetLastWriteTimeUtc(FileName);
        }

        protected override void LockFile(bool saveOperation)
        {
            if (_lockFile != null)
                return;
            Directory.CreateDirectory(Location);
            _lockFile = File.Open(Path.Combine(Location, LockFileName), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
        }

        protected override void UnLockFile(bool saveOperation)
        {
            if (_lockFile == null)
                return;
            _lockFile.Close();
            _lockFile = null;
            var path = Path.Combine(Location, LockFileName);
            if (File.Exists(path))
                File.Delete(path);
        }
    }
}
