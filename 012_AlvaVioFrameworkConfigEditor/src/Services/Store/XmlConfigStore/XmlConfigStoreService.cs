/*
 * Stores a config project as files in the directory named by Location, handing reading to
 * XmlConfigStoreLoader and writing to XmlConfigStoreSaver. Opening creates an instance of the
 * general project type and loads it from Location. A project-created event loads a template folder
 * beside the assembly instead. A lock file in the directory is held open while locked, and
 * ResolveType maps type names through aliases and project type references before asking the types
 * manager.
 */
namespace AlvaVio.Framework.ConfigEditor.Services.Store.XmlConfigStore
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    using AlvaVio.Framework.Core.DataModel.Instances;
    using AlvaVio.Framework.Core.DataModel.Types;
    using AlvaVio.Framework.Core.Services;
    using AlvaVio.Framework.Core.Services.Store;
    using AlvaVio.Library;
    using AlvaVio.Framework.ConfigEditor.Common;
    using AlvaVio.Framework.Core.Common;

    /// <summary>
    /// Service for store configuration in XML format.
    /// </summary>
    [ServiceDefinition(typeof(XmlConfigStoreServiceConfig), LoadOrder = 10)]
    public class XmlConfigStoreService : StoreService
    {
        /// <summary>
        /// Maps short type names to the names passed to the types manager; ResolveType reads it
        /// first, so it has to be set before that method is called.
        /// </summary>
        internal Dictionary<string, string> _standardAliases;

        /// <summary>
        /// Open handle to the lock file between LockFile and UnLockFile; it is null when this
        /// instance holds no lock.
        /// </summary>
        private FileStream _file;

        internal const string TempLockFileName = "lock";

        public override bool IsProjectExists
        {
            get
            {
                if (!Directory.Exists(Location))
                    return false;
                return true;
            }
        }

        public override bool IsProjectLocked
        {
            get
            {
                if (!Directory.Exists(Location))
                    return false;
                // The lock file is opened for read and write and closed at once. Any failure, such
                // as a sharing violation from a holder that allows only readers, counts as locked.
                // A missing directory or file counts as unlocked.
                try
                {
                  string path = System.IO.Path.Combine(Location, XmlConfigStoreService.TempLockFileName);
                  if (!File.Exists(path))
                    return false;
                  using (FileStream fileStream = File.Open(path, FileMode.Open, FileAccess.ReadWrite))
                  {
                  }
                }
                catch (Exception)
                {
                    return true;
                }

              return false;
            }
        }

        public override void DeleteProject()
        {
            // The lock handle is closed and its file removed before the directory is deleted,
            // since the open handle could keep the deletion from succeeding.
            UnLockFile(false);
            if (Directory.Exists(Location))
                Directory.Delete(Location, true);
        }

        public override IEnumerable<ProjectInfo> ScanExistingProjects(string locationBase, int maxDepth, int maxCount)
        {
            List<ProjectInfo> projects = new List<ProjectInfo>();
            // Only immediate subdirectories are checked; a folder A under locationBase that
            // contains Config\Types yields a project named A with locationBase as its base.
            string[] directories = Directory.GetDirectories(locationBase);
            foreach (string directory in directories)
            {
                if (Directory.Exists(System.IO.Path.Combine(directory, @"Config\Types")))
                    projects.Add(new ProjectInfo(System.IO.Path.GetFileName(directory), locationBase, ConfigTypes.GeneralProject));
            }
            return projects;
        }


        protected override void CreateProjectInfoCore(PersistProjectInfo info)
		{
            // Without a directory the info is left as it was; a failure while filling it is traced
            // with the location and swallowed, so fields set before the failure stay set.
            if (!Directory.Exists(Location))
                return;
            try
            {
                info.TypeName = ConfigTypes.GeneralProject.TypeName;
                info.ProjectConfiguration = TypesManager.Instance.ConfigName;
                info.ProjectChange = TypesManager.GetConfigTimestamp(Location);
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(false, ex, Location);
            }
		}

        protected override void LockFile(bool saveOperation)
        {
            Directory.CreateDirectory(Location);
            // FileShare.Read lets others read the lock file but makes their read-write open fail,
            // which is exactly what IsProjectLocked tests.
            this._file = File.Open(System.IO.Path.Combine(Location, TempLockFileName), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
        }

        protected override void UnLockFile(bool saveOperation)
        {
            // A second call, or a call with no lock held, does nothing; the handle is closed
            // before the file is deleted.
            if (this._file != null)
            {
            this._file.Close();
            string path = System.IO.Path.Combine(Location, TempLockFileName);
            if (File.Exists(path))
                File.Delete(path);
            this._file = null;
            }
        }

        protected override void OnProjectEvent(object sender, NotifyProjectEventEventArgs e)
        {
            base.OnProjectEvent(sender, e);
            string locationNewProject;
            if (e.Action == NotifyProjectAction.Created)
            {
                // A new project is seeded by loading the NewConfig folder beside this assembly
                // into the current instance; the loader reads from that folder, not from Location.
                locationNewProject=System.IO.Path.Combine(PathUtils.GetAssemblyDirectory(typeof(XmlConfigStoreService)), "NewConfig");
                XmlConfigStoreLoader loader = new XmlConfigStoreLoader((ProjectInstance)this.ProjectInstance, locationNewProject, this);
                loader.LoadProject();
            }
        }

        protected override void DoSaveProject()
        {
            XmlConfigStoreSaver saver = new XmlConfigStoreSaver((ProjectInstance)this.ProjectInstance, Location, this);
            saver.SaveProject();
        }

        protected override void OpenProjectCore(bool isNew, ProjectType newProjectType,
                                                Dictionary<string, object> parameters = null)
        {
            //Create Project Instance
            this.CreateProjectInstance(ConfigTypes.GeneralProject);
            XmlConfigStoreLoader loader = new XmlConfigStoreLoader((ProjectInstance)this.ProjectInstance, this.Location, this);
            loader.LoadProject();
        }

        public Type ResolveType(string name)
        {
            // An alias replaces the name first. Otherwise a TypeReferences child whose display
            // name equals the name supplies its RefName. If neither matches, the name goes through
            // unchanged. For example, a name found only under TypeReferences is swapped for that
            // child's RefName before the types manager resolves it.
            if (_standardAliases.ContainsKey(name))
                name = _standardAliases[name];
            else
            {
                {
                    var typeReferences = this.ProjectInstance.RootItem.FindChildByRefName("TypeReferences");
                    var typeInstance = typeReferences.FindChildByDisplayName(name);
                    if (typeInstance != null)
                        name = typeInstance.RefName;
                }
            }
            return this.ProjectInstance.TypesManager.ResolveType(name);
        }

        /// <summary>
        /// Находит среди стандартных PropertyType'ов тот, который имеет заданный заголовок.
        /// </summary>
        /// <param name="displayName">Заголовок типа PropertyType</param>
        /// <returns>Найденный тип</returns>
        public static PropertyType GetStandartPropertyType(string displayName)
        {
            // Compares against the display names of three common properties in a fixed order and
            // returns the first match, or null.
            if (displayName == CommonProperties.DisplayName.DisplayName)
                return CommonProperties.DisplayName;
            if (displayName == CommonProperties.RefName.DisplayName)
                return CommonProperties.RefName;
            if (displayName == CommonProperties.Comment.DisplayName)
                return CommonProperties.Comment;

            return null;
        }
    }
}
