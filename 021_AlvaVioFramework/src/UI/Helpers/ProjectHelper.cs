/*
 * Static helpers run the project editor's create, open, save and close flows, and the store-level
 * version-history cleanup. Creation shows CreateProjectWindow to collect a ProjectInfo. It then
 * either builds the project in a store and attaches it to an editor window that has none, or
 * passes the info to DomainHelper.NewApplication. In-process create and open call
 * BeforeCreateOrOpen on the store service before the project exists and EndCreateOrOpen after it
 * is attached. Each successful create, open of an existing project, or save-as puts the project at
 * the top of ProjectEditorSettings.Instance.RecentProjects and writes those settings to a
 * per-configuration XML file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.DbStore.Services.Store.DbStore.VersionControl;
using AlvaVio.Framework.UI.Settings;
using AlvaVio.Framework.UI.Windows;
using AlvaVio.Library;
using AlvaVio.Library.Extensions;
using AlvaVio.Library.Gui;
using AlvaVio.Library.Property;
using AlvaVio.Library.Windows;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Library.CustomWindows;
using AlvaVio.Framework.UI.Addins;
using AlvaVio.Framework.Core.Services.Project.LongOperations;

namespace AlvaVio.Framework.UI.Helpers
{
    /// <summary>
    /// Most state lives in ProjectEditorSettings.Instance and AppStatic.Instance; the only field
    /// kept here is the static _overrided flag used by CorrectFont.
    /// </summary>
    public class ProjectHelper
    {
        /// <summary>
        /// Dialog-driven entry point. A cancelled dialog makes CreateProject return null and this
        /// method return quietly. The real creation runs inside the UI service's busy indicator,
        /// and any exception here is written to the trace without showing a message.
        /// </summary>
        public static void CreateNewProject(Windows.ProjectEditorWindow el, bool defaultDomain)
        {
            try
            {
                AppStatic.MoveProjectsIfNeeded();

                ProjectInfo info = CreateProject(el);

                if (info == null)
                {
                    return;
                }

                var uiService = SystemServices.Instance.GetService<AlvaVio.Framework.Core.Services.Project.IUIService>();
                using (uiService.BusyIndicator(""))
                {
                    CreateNewProject(el, info, defaultDomain);
                }
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(ex);
            }
        }

        /// <summary>
        /// Variant for callers that already know the configuration and, optionally, the template.
        /// Unlike the first overload, it neither calls MoveProjectsIfNeeded nor shows a busy
        /// indicator around the creation.
        /// </summary>
        public static void CreateNewProject(Windows.ProjectEditorWindow el, string configuration, bool defaultDomain, ProjectTemplateType projectType = null)
        {
            try
            {
                var info = CreateProject(el, configuration, projectType);

                if (info == null)
                {
                    return;
                }

                CreateNewProject(el, info, defaultDomain);
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(ex);
            }
        }

        /// <summary>
        /// Does the creation once a ProjectInfo exists. An editor window without a project receives
        /// the new project in this process; otherwise the info goes to DomainHelper.NewApplication.
        /// Failures are shown through the UI service with the project name, location and exception
        /// message, then traced.
        /// </summary>
        public static void CreateNewProject(Windows.ProjectEditorWindow el, ProjectInfo projInfo, bool defaultDomain)
        {
            try
            {
                // Trimming comes first so the store location, the recent-list entry and the
                // user-settings path all see the same name; for example " Plant1 " becomes
                // "Plant1".
                if (!string.IsNullOrEmpty(projInfo.ProjectName))
                {
                    projInfo.ProjectName = projInfo.ProjectName.Trim();
                }

                var configuration = projInfo.ProjectConfiguration;

                // Only an empty editor window takes the new project, and the project it already
                // holds is never replaced here.
                if (el.Project == null)
                {
                    using (new CursorChanger(false))
                    {
                        // The dialog's configuration becomes the application's selected one before
                        // the template and store are resolved and the project is created.
                        AppStatic.Instance.SelectedConfig = configuration;

                        var projtype = TypesManager.Instance.GetProjectTemplate(projInfo.TypeName);
                        // the store chosen in the create dialog, else the template's default one
                        var storeType = projInfo.StoreType ?? projtype.ProjectType.CreateService<ProjectManagementService>().Config.
                                DefaultStore;
                        // Falls back to the first registered store type when that store is not
                        // enabled in the settings. This throws if no store types exist.
                        if (!AppStatic.Instance.Settings.Stores.Contains(storeType.TypeName))
                        {
                            storeType = TypesManager.Instance.StoreTypes.First();
                        }

                        // the recent list opens the project from the store it is created in
                        projInfo.StoreType = storeType;
                        var store =
                            storeType.CreateInstance().GetService
                                <StoreService>();

                        // Order matters: the store's location is set from location and name, then
                        // the library path is applied in BeforeCreateOrOpen, and only after that
                        // is CreateProject called.
                        store.SetLocationByProjectName(projInfo.ProjectLocation, projInfo.ProjectName);
                        BeforeCreateOrOpen(store);

                        ProjectInstance newProject = store.CreateProject(projtype);

                        // The recent list is updated and the settings file written before the
                        // project is attached to the window.
                        AddRecentProject(projInfo, ProjectEditorSettings.Instance.RecentProjects);
                        
                        SaveProjectEditorUserSettings(AppStatic.Instance.UserSettingsFolder);

                        el.Project = newProject;

                        // GetService can give null when the project has no bitmap cache service;
                        // the cache is reset only when one exists.
                        var cacheService = newProject.GetService<AlvaVio.Framework.UI.Services.BitmapCacheService>();
                        if (cacheService != null)
                        {
                            cacheService.ResetCache();
                        }

                        // Removes the per-project user-settings folder for this name, recursively,
                        // so the new project starts without settings from an earlier project of
                        // the same name. An exception here lands in the catch below and is
                        // reported as a creation error, although el.Project is already set.
                        var path = Path.GetDirectoryName(EnvironmentHelper.GetProjectUserSettingsPath(projInfo.ProjectName));
                        if (Directory.Exists(path))
                        {
                            Directory.Delete(path, true);
                        }

                        // Add-ins are initialised only after el.Project has been assigned, so they
                        // see the attached project.
                        EndCreateOrOpen(el.Project);
                    }
                }
                else
                {
                    // The configuration and defaultDomain flag from the caller are handed on
                    // unchanged; no store is touched in this process.
                    DomainHelper.NewApplication(projInfo, true, AppStatic.Args, configuration, defaultDomain);
                }
            }
            catch (Exception ex)
            {
                // With no UI service registered, the error is only traced.
                var service = SystemServices.Instance.GetService<IUIService>();
                if (service != null)
                {
                    service.Show(Properties.Resources.ProjectHelper_CreateNewProject_Ошибка, string.Format(Properties.Resources.ProjectHelper_CreateNewProject_, projInfo.ProjectName, projInfo.ProjectLocation, ex.Message), ex);
                }
                TimedTrace.WriteException(false, ex);
            }
        }

        /// <summary>
        /// Shows the create dialog modally. Returns the confirmed ProjectInfo, or null when the
        /// dialog was not confirmed or anything threw (traced with the true flag). Whether or not
        /// the user confirmed, the remembered folder for the chosen project type's store is updated
        /// to the dialog's last location.
        /// </summary>
        public static ProjectInfo CreateProject(Windows.ProjectEditorWindow el)
        {
            try
            {
                var owner = GetOwnerWindow(el);
                var wind = new CreateProjectWindow(owner)
                {
                    FontSize = owner.FontSize,
                    IsSelectFolderEnabled = AppStatic.Instance.Settings.IsSelectFolderEnabled,
                    IsSelectTypeEnabled = AppStatic.Instance.Settings.IsSelectTypeEnabled,
                    IsSelectConfigEnabled = AppStatic.Instance.Settings.IsSelectConfigEnabled
                };
                
                // The template comes from the dialog's initial type name and only decides the
                // starting folder shown in the dialog.
                var projtype = TypesManager.Instance.GetProjectTemplate(wind.ProjectInfo.TypeName);

                wind.WindowContent.ProjectsCurrentLocation = AppStatic.Instance.GetPathForProject(projtype.ProjectType);
                wind.WindowContent.ProjectsDefaultFolder = StoreProj.Stores.ToArray();
                wind.WindowContent.SelectedConfiguration = AppStatic.Instance.SelectedConfiguration;

                wind.ShowDialog();

                // Resolved again after the dialog, because the user may have picked another type;
                // the folder entry updated below belongs to the finally selected type's store.
                projtype = TypesManager.Instance.GetProjectTemplate(wind.ProjectInfo.TypeName);
                
                // If no CurrentFolder entry carries that store name, nothing is remembered.
                var folder = ProjectEditorSettings.Instance.CurrentFolder.FirstOrDefault(c => c.StoreName == AppStatic.Instance.GetStoreForProject(projtype.ProjectType));
                
                if (folder != null)
                {
                    folder.Path = wind.WindowContent.ProjectsCurrentLocation;
                }

                // An unconfirmed dialog falls through to the null return below.
                if (wind.IsCreated)
                {
                    return wind.ProjectInfo;
                }
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(true, ex);
            }
            return null;
        }

        /// <summary>
        /// Same flow as the dialog-only overload, but the configuration is preselected and, when
        /// projectType is given, the dialog opens on that template and its folder.
        /// </summary>
        public static ProjectInfo CreateProject(Windows.ProjectEditorWindow el, string configuration, ProjectTemplateType projectType)
        {
            try
            {
                var owner = GetOwnerWindow(el);
                var wind = new CreateProjectWindow(owner)
                {
                    FontSize  = owner.FontSize,
                    IsSelectFolderEnabled = AppStatic.Instance.Settings.IsSelectFolderEnabled,
                    IsSelectTypeEnabled = AppStatic.Instance.Settings.IsSelectTypeEnabled,
                    IsSelectConfigEnabled = AppStatic.Instance.Settings.IsSelectConfigEnabled
                };

                var projtype = TypesManager.Instance.GetProjectTemplate(wind.ProjectInfo.TypeName);
                // A caller-supplied template overrides the dialog's default one for the folder
                // lookup.
                if (projectType != null)
                    projtype = projectType;

                wind.WindowContent.ProjectsCurrentLocation = AppStatic.Instance.GetPathForProject(projtype.ProjectType);
                wind.WindowContent.ProjectsDefaultFolder = StoreProj.Stores.ToArray();
                wind.WindowContent.SelectedConfiguration = configuration;
                // Matched by TypeName against the dialog's own list. If no entry matches,
                // FirstOrDefault yields null and that null is what gets assigned.
                if (projectType != null)
                    wind.WindowContent.ProjectType = wind.WindowContent.ProjectTypes.FirstOrDefault(c => c.TypeName == projectType.TypeName);
                
                wind.ShowDialog();

                // Re-resolved after the dialog for the same reason as in the other overload: the
                // type may have changed.
                projtype = TypesManager.Instance.GetProjectTemplate(wind.ProjectInfo.TypeName);

                var folder = ProjectEditorSettings.Instance.CurrentFolder.FirstOrDefault(c => c.StoreName == AppStatic.Instance.GetStoreForProject(projtype.ProjectType));

                if (folder != null)
                {
                    folder.Path = wind.WindowContent.ProjectsCurrentLocation;
                }

                if (wind.IsCreated)
                {
                    return wind.ProjectInfo;
                }
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(true, ex);
            }
            return null;
        }

        /// <summary>
        /// Returns true when there is nothing to save (null project) or the save succeeded, and
        /// false when the dialog was not confirmed or an error occurred. Errors are traced and
        /// shown before returning false. All progress steps hang off one long-operation root
        /// created here.
        /// </summary>
        public static bool SaveProject(object param, Windows.ProjectEditorWindow el, ProjectInstance projectInstance, bool isProgressBarEnabled = true)
        {
            SaveProjectWindow sw = null;

            // The root is disposed when the method ends, including on the early returns inside the
            // try.
            using (var longOp = LongOperationStub.Create())
            {
                bool result = false;
                try
                {
                    if (projectInstance == null)
                    {
                        return true;
                    }

                    var service = projectInstance.StoreProjectService;

                    // A project opened read-only cannot be saved in place, so it always goes
                    // through the Save As dialog whatever param was passed.
                    if (service.OpenedAsReadOnly)
                    {
                        param = "SaveAs";
                    }

                    // Any non-null param whose text is not "Save" opens the dialog, for example
                    // "SaveAs"; null or "Save" takes the silent branch below.
                    if (param != null && param.ToString() != "Save")
                    {    // Для отображения диалога сохранения проекта

                        // Three steps: the two Tick calls after the dialog plus the nested save
                        // operation.
                        using (var st = longOp.StartNestedOrStub(3))
                        {
                            var owner = GetOwnerWindow(el);

                            var path = AppStatic.Instance.GetPathForProject(projectInstance.ProjectType);
                            // The dialog starts at the store's current location; if the store has
                            // none, the default path for the project type is used.
                            var basePath = service.LocationBase ;
                            if (string.IsNullOrEmpty(basePath))
                                basePath = path;

                            sw = new SaveProjectWindow(owner)
                            {
                                FontSize = owner.FontSize,
                                IsSelectFolderEnabled = AppStatic.Instance.Settings.IsSelectFolderEnabled
                            };
                            sw.ProjectInfo = new ProjectInfo { ProjectName = projectInstance.Name, ProjectLocation = basePath, ProjectConfiguration = AppStatic.Instance.SelectedConfiguration, TypeName = projectInstance.ProjectType.TypeName };
                            // the project's own store: the dialog's checks and the recent list ask it
                            sw.WindowContent.ProjectStoreType = (StoreType)projectInstance.StoreInstance.TypeBase;
                            sw.WindowContent.ProjectsCurrentLocation = path;
                            sw.WindowContent.ProjectsDefaultFolder = StoreProj.Stores.ToArray();
                            sw.DataContext = projectInstance;
                            sw.ShowDialog();
                            st.Tick("проверка наличия изменений в проекте и сохранение");

                            // The last folder browsed is remembered even when the dialog was
                            // cancelled.
                            var folder = ProjectEditorSettings.Instance.CurrentFolder.FirstOrDefault(c => c.StoreName == AppStatic.Instance.GetStoreForProject(projectInstance.ProjectType));
                            if (folder!=null)
                            {
                                folder.Path = sw.WindowContent.ProjectsCurrentLocation;                                
                            }

                            st.Tick("продолжение выполнения операции сохранения проекта");

                            // IsSaved false leaves result false, so callers such as SaveOnClose
                            // treat a cancelled dialog as "not saved".
                            result = sw.IsSaved;
                            if (result)
                            {
                                sw.ProjectInfo.ProjectName = sw.ProjectInfo.ProjectName.Trim();
                                // The same location (compared exactly) and the same name ignoring
                                // case means an in-place save; for example "Plant1" against
                                // "PLANT1" in the same folder saves in place. Anything else goes
                                // through SaveProjectAs. The in-place branch does not touch the
                                // recent list.
                                if (sw.ProjectInfo.ProjectLocation == service.LocationBase && 
                                    sw.ProjectInfo.ProjectName.ToUpper() == service.ProjectName.ToUpper())
                                {
                                    using (st.StartNestedOrStub(1))
                                    {
                                        service.SaveProject(st);
                                        // History is cleared only after the save has completed,
                                        // when the dialog's ClearVersion box was ticked.
                                        if (sw.WindowContent.ClearVersion) { ClearVersion(projectInstance); };
                                    }
                                }
                                else
                                {
                                    using(st.StartNestedOrStub(1))
                                        SaveProjectAs(projectInstance, sw.ProjectInfo, sw.WindowContent.ClearVersion); 
                                }
                            }
                        }
                    }

                    else if (param == null || param.ToString() == "Save")
                    {
                        // Silent path: no dialog and no recent-list or settings update, just the
                        // store's own save.
                        using (var st = longOp.StartNestedOrStub("Тихое сохранение", 1))
                        {
                            service.SaveProject(st);
                            result = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    TimedTrace.WriteException(false, ex);
                    var service = SystemServices.Instance.GetService<IUIService>();
                    service.Show(Properties.Resources.ProjectHelper_CreateNewProject_Ошибка, string.Format(Properties.Resources.ProjectHelper_SaveProject_Ошибка_сохранения_проекта___0_, ex.Message), ex);
                    return false;
                }

                return result;
            }
        }

        /// <summary>
        /// Writes the project to the new location and name first. Only then does it optionally
        /// clear version history, put the info at the top of the recent list and write the user
        /// settings. Progress is reported through three steps nested under rootLongOperation.
        /// </summary>
        public static void SaveProjectAs(ProjectInstance projectInstance, ProjectInfo info, bool clearVersion, ILongOperation rootLongOperation=null)
        {
            
            using (var st = rootLongOperation.StartNestedOrStub(3))
            {
                using (var ol = st.StartNestedOrStub(1))
                {
                    projectInstance.StoreProjectService.SaveProjectAs(info.ProjectLocation, info.ProjectName, ol);
                }
                st.DisplayText("добавление информации в раздел о последних проектах");
            
                // ClearVersion finds the version-control service through the project after the
                // save-as has run.
                if (clearVersion) { ClearVersion(projectInstance); };
                // The recent entry is the dialog's ProjectInfo, so it records the new location and
                // name, not the old ones.
                AddRecentProject(info, ProjectEditorSettings.Instance.RecentProjects);
                st.Tick("сохранение пользовательских настроек среды");
                SaveProjectEditorUserSettings(AppStatic.Instance.UserSettingsFolder);
                st.Tick("сохранение пользовательских настроек среды");
            }

        }

        /// <summary>
        /// Full open flow. It prunes the recent list and shows OpenProjectWindow. If the user chose
        /// to replace the current project, it saves or discards that project first, checks and
        /// confirms an optional type change, and then opens through the overload below. Errors are
        /// shown through the UI service but not traced.
        /// </summary>
        public static void OpenProject(Windows.ProjectEditorWindow el)
        {
            try
            {
                var owner = GetOwnerWindow(el);

                // Entries whose projects no longer exist are dropped before the dialog lists them.
                CheckRecentProjects(ProjectEditorSettings.Instance.RecentProjects);
               
                string path = "";
                // The first CurrentFolder entry gives the starting path.
                // OpenProjectEditorUserSettings orders that list by StoreProj.Stores, so this is
                // the first registered store's folder.
                var storePath = ProjectEditorSettings.Instance.CurrentFolder.FirstOrDefault();
                if (storePath != null)
                {
                    path = storePath.Path;
                }


                // Collects distinct project types. The Where runs lazily inside the foreach, so
                // Contains sees types added in earlier iterations; templates A1 and A2 of type A
                // plus B1 of type B give [A, B].
                var typeTemp = ProjectInfo.GetProjectBrowsableTypes(AppStatic.Instance.Settings.ConfigPath,
                    AppStatic.Instance.SelectedConfiguration);
                var lTypes = new List<ProjectType>();
                foreach (var template in typeTemp.Where(v => !lTypes.Contains(v.ProjectType)))
                    lTypes.Add(template.ProjectType);

                AppStatic.MoveProjectsIfNeeded();

                var wind = new OpenProjectWindow(owner)
                    {
                        FontSize = GetOwnerWindow(el).FontSize,
                        WindowContent =
                                {
                                    RecentProjects = ProjectEditorSettings.Instance.RecentProjects, 
                                    CloseCurrentWindowVisible = el.Project != null,
                                    IsSelectFolderEnabled = AppStatic.Instance.Settings.IsSelectFolderEnabled,
                                    IsSelectTypeEnabled = AppStatic.Instance.Settings.IsSelectTypeEnabled,
                                    IsSelectConfigEnabled = AppStatic.Instance.Settings.IsSelectConfigEnabled,
                                    Locations = ProjectEditorSettings.Instance.CurrentFolder,
                                    ProjectsCurrentLocation = path,
                                    ProjectsDefaultFolder = AppStatic.Instance.GetDefaultFolder(ProjectEditorSettings.Instance.CurrentFolder.FirstOrDefault()),
                                    DataContext = el.Project,
                                    ProjectTemplates = lTypes.ToArray()
                                }
                    };
                wind.ShowDialog();

                // When the user asked to replace the current project and SaveOnClose returns false
                // (cancel or a failed save), nothing is opened.
                if (wind.WindowContent.CloseCurrentWindow && !SaveOnClose(el))
                {
                    return;
                }

                if (wind.IsOpened)
                {
                    var uiservice = SystemServices.Instance.GetService<AlvaVio.Framework.Core.Services.Project.IUIService>();
                    using (uiservice.BusyIndicator(""))
                    {
                        using (new CursorChanger(true))
                        {
                            ProjectType typeToChange = null;
                            // A type change is allowed only when both types share a common parent
                            // other than the base project. Otherwise a message is shown and the
                            // open stops. An exception during this check is traced, and the flow
                            // continues to the confirmation.
                            if (wind.ChangeType && wind.TypeToChange != null)
                            {
                                try
                                {
                                    if (wind.ProjectInfo.ProjectType != null)
                                    {
                                        TypeBase parent = TypeBase.GetCommonParent(wind.ProjectInfo.ProjectType, wind.TypeToChange);
                                        if (parent == null || parent == CommonProjects.BaseProject)
                                        {
                                            var service = SystemServices.Instance.GetService<Core.Services.Project.IUIService>();
                                            if (service != null)
                                            {
                                                service.Show(Properties.Resources.ProjectHelper_OpenProject_Недопустимая_операция, string.Format(Properties.Resources.ProjectHelper_OpenProject_Невозможно_сменить_тип_проекта_с__0__на__1__по_причине_их_несовместимости, wind.ProjectInfo.ProjectType, wind.TypeToChange), null);
                                            }
                                            return;
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    TimedTrace.WriteException(false, ex);
                                }

                                // Only an explicit Yes continues; No or closing the dialog (a null
                                // result) abandons the open.
                                var inf = new YesNoWindow
                                {
                                    NoButtonName = Properties.Resources.ProjectHelper_OpenProject_Отмена,
                                    Message = Properties.Resources.ProjectHelper_OpenProject_Внимание__смена_типа_проекта_может_привести_к_потере_данных__Продолжить_,
                                    Owner = owner,
                                    YesButtonName = Properties.Resources.CreateProjectDialog_SaveCommand_Да
                                };
                                inf.ShowDialog();
                                if (inf.Result.HasValue && inf.Result.Value)
                                {
                                    typeToChange = wind.TypeToChange;
                                    // The info's type name is set to the fixed name shown here,
                                    // and the requested type travels separately as typeToChange
                                    // into the open call.
                                    wind.ProjectInfo.TypeName = "SelbeLia.GeneralProject";
                                }
                                else
                                {
                                    return;
                                }
                            }

                            // The chosen location entry remembers the folder the dialog ended in.
                            var storePath1 = wind.WindowContent.SelectedLocation;

                            if (storePath1 != null)
                            {
                                storePath1.Path = wind.WindowContent.ProjectsCurrentLocation;
                            }

                            OpenProject(el, wind.ProjectInfo, wind.WindowContent.CloseCurrentWindow, typeToChange);
                            
                            // Runs with whatever el.Project is afterwards, which can still be the
                            // previous project or null when the open was refused.
                            EndCreateOrOpen(el.Project);
                        }
                    }
                }
                
                // When the dialog reports IsDeleted and the close option was set, the editor's
                // current project is closed.
                if (wind.IsDeleted)
                {
                    if (wind.WindowContent.CloseCurrentWindow)
                        el.CloseProject();
                }
            }
            catch (Exception ex)
            {
                var service = SystemServices.Instance.GetService<AlvaVio.Framework.Core.Services.Project.IUIService>();
                if (service != null)
                {
                    service.Show(Properties.Resources.ProjectHelper_CreateNewProject_Ошибка, string.Format(Properties.Resources.ProjectHelper_OpenProject_Ошибка_открытия_проекта__0__, ex.Message), ex);
                }                
            }
        }

        /// <summary>
        /// Initialises add-ins for the project, then, if the RequestAllAtOpen setting is on, asks
        /// the project to request all its items. A null project still reaches InitAllForProject;
        /// only the item request is guarded against null.
        /// </summary>
        public static void EndCreateOrOpen(ProjectInstance project)
        {
            var addinService = SystemServices.Instance.GetService<AddinManager>();
            if (addinService != null)
            {
                addinService.InitAllForProject(project, SystemServices.Instance);
            }

            using (new CursorChanger(false))
            {
                if (ProjectEditorSettings.Instance.RequestAllAtOpen && project != null)
                {
                    project.RequestAllItems(true);
                }
            }
        }

        /// <summary>
        /// Copies the folder remembered for the library store into the service's
        /// CustomLibrariesPath. With no such entry, the service's existing value is left as it is.
        /// </summary>
        public static void BeforeCreateOrOpen(StoreService service)
        {
            var foldr = ProjectEditorSettings.Instance.CurrentFolder.Where(c => c.StoreName == StoreProj.LibraryStore.StoreName).FirstOrDefault();
            if (foldr!=null)
                service.CustomLibrariesPath = foldr.Path;
        }

        /// <summary>
        /// Returns false for a null selection, a missing store service, a project at the same
        /// location as the current one, a project that does not exist, or a selection with the same
        /// name as a current project opened read-only. The store instance built from the selection
        /// is disposed on every path through the using block.
        /// </summary>
        public static bool CanOpenProject(Windows.ProjectEditorWindow el, ProjectInfo SelectedProject)
        {
            if (el.Project != null && el.Project.StoreInstance == null && el.Project.StoreInstance.StoreService == null)
            {
                return true;
            }

            if (SelectedProject == null)
            {
                return false;
            }

            using (var store = SelectedProject.StoreInstance)
            {
                if (store == null || store.StoreService == null)
                {
                    return false;
                }
                if (el.Project != null && store.StoreService.Location == el.Project.StoreInstance.StoreService.Location)
                {
                    return false;   // Уже открыт
                }
                if (!(store.StoreService.IsProjectExists))
                {
                    return false;
                }
                // The read-only guard compares names case-sensitively, unlike AddRecentProject.
                if (el.Project != null && el.Project != null && el.Project.StoreInstance.StoreService.OpenedAsReadOnly && 
                    SelectedProject.ProjectName == el.Project.Name)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Passes a chain of guards in order: CanOpenProject, a non-empty configuration, no
        /// existing top-level window for the project, and no lock. It then updates the recent list
        /// and opens in this window or through DomainHelper.NewApplication. Each failed guard
        /// returns silently, apart from the lock message.
        /// </summary>
        public static void OpenProject(Windows.ProjectEditorWindow el, ProjectInfo SelectedProject, bool CloseCurrentWindow, ProjectType typeToChange = null)
        {
            if (!CanOpenProject(el, SelectedProject))
            {
                return;
            }

           
            String config = SelectedProject.ProjectConfiguration;
            if (string.IsNullOrEmpty(config))
            {
                return;
            }

            // With application name "Editor" and project "Plant1", the title sought is "Editor:
            // Plant1", and FindExistingWindow also tries the read-only form of that title.
            String title = AppStatic.Instance.Settings.Name + ": " + SelectedProject.LocalizedProjectName;
            if (FindExistingWindow(title))
            {
                return;
            }

            // If the lock check itself throws, the error is only traced and opening continues as
            // if the project were not locked.
            try
            {
                // Проверка, не заблокирован ли проект иным процессом
                if (CheckIfLocked(SelectedProject))
                {
                    var cw = new ShowMessageWindow
                    {
                        Message = Core.Properties.Resources.ProjectHelper_OpenProject_Невозможно_открыть_проект__так_как_его_файл_заблокирован,
                        Owner = GetOwnerWindow(el)
                    };
                    cw.ShowDialog();
                    return;
                }
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(false, ex);
            }

            // Only a project that exists is recorded. Fill runs first, and a requested type change
            // overrides the recorded type name, so the recent entry reopens with the new type.
            if (CheckIfExist(SelectedProject))
            {
                var st = AppStatic.Instance.UserSettingsFolder;

                SelectedProject.Fill();
                if (typeToChange != null)
                {                    
                    SelectedProject.TypeName = typeToChange.TypeName;
                }
                AddRecentProject(SelectedProject, ProjectEditorSettings.Instance.RecentProjects);
                SaveProjectEditorUserSettings(st);
            }

            // In-process opening happens only when the editor is empty or the user chose to
            // replace its project. It also needs a ProjectEditorWindow ancestor; without one, or
            // otherwise, control falls through to NewApplication.
            if (el.Project == null || CloseCurrentWindow)
            {
                var win = VisualHelper.FindAncestor<Windows.ProjectEditorWindow>(el);
                if (win != null)
                {
                    if (CloseCurrentWindow)
                    {
                        win.CloseProject();
                    }
                    AppStatic.Instance.SelectedConfig = config;
                    // The ShowConvertationDialog flag is passed to the store's open call in both
                    // branches.
                    var args = ParametersDictionary.Create().With("ShowConvertationDialog", true);
                    var store = SelectedProject.StoreInstance;
                    BeforeCreateOrOpen(store.StoreService);
                    ProjectInstance project;
                    if (typeToChange!=null)
                    {
                        project = store.StoreService.OpenProjectWithOtherType(typeToChange, args);                        
                    }
                    else
                    {
                        project = store.StoreService.OpenProject(args);
                    }
                    // A null result leaves the window without a project (if it was just closed),
                    // and the method still returns here instead of falling through to
                    // NewApplication.
                    if (project != null)
                    {
                        win.Project = project;
                    }
                    return;
                }
            }

            DomainHelper.NewApplication(SelectedProject, true, AppStatic.Args, config, false);
        }

        /// <summary>
        /// True when a top-level window exists with either the plain title or the title followed by
        /// the configured read-only text in brackets.
        /// </summary>
        public static bool FindExistingWindow(string Title)
        {
            return ApiHelper.FindWindow(Title) || ApiHelper.FindWindow(Title + " [" + AppStatic.Instance.Settings.ReadonlyText + "]");
        }

        /// <summary>
        /// Walks a snapshot taken with ToArray so entries can be removed from the live collection
        /// during the loop. An entry is dropped when its name is null or its project no longer
        /// exists; exceptions from the existence check propagate to the caller.
        /// </summary>
        public static void CheckRecentProjects(ProjectInfoCollection projects)
        {
            if (projects == null)
            {
                return;
            }
            foreach (var pr in projects.ToArray())
            {
                if (pr.ProjectName != null && CheckIfExist(pr))
                {
                    continue;
                }
                projects.Remove(pr);
            }
        }

        /// <summary>
        /// Side effect: storeService stays pointed at locationBase and projectName after the call,
        /// whatever the result.
        /// </summary>
        public static bool CheckIfExist(string locationBase, string projectName, StoreService storeService)
        {
            string pName = projectName;
            storeService.SetLocationByProjectName(locationBase, pName);
            if ((storeService.IsProjectExists))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each call builds a store instance from the info and disposes it after reading
        /// IsProjectExists.
        /// </summary>
        public static bool CheckIfExist(ProjectInfo info)
        {
            using (var store = info.StoreInstance)
            {
                return store.StoreService.IsProjectExists;
            }
        }

        /// <summary>
        /// Same pattern as CheckIfExist, reading IsProjectLocked from a temporary store instance.
        /// </summary>
        public static bool CheckIfLocked(ProjectInfo info)
        {
            using (var store = info.StoreInstance)
            {
                return store.StoreService.IsProjectLocked;
            }
        }

        /// <summary>
        /// Same pattern, reading IsProjectReadOnly.
        /// </summary>
        public static bool CheckIfReadOnly(ProjectInfo info)
        {
            using (var store = info.StoreInstance)
            {
                return store.StoreService.IsProjectReadOnly;
            }
        }


        /// <summary>
        /// Keeps at most one entry per project. Existing entries with the same location (exact
        /// match) and the same name (ignoring case) are removed, then the new info is inserted at
        /// index 0. For example, [B, plant1@X] plus Plant1@X gives [Plant1@X, B]. The loop walks a
        /// ToArray snapshot so removal does not disturb enumeration.
        /// </summary>
        public static void AddRecentProject(ProjectInfo info, ProjectInfoCollection RecentProjects)
        {

            foreach (ProjectInfo pr in RecentProjects.ToArray())
                if (pr.ProjectLocation == info.ProjectLocation && pr.ProjectName.ToUpper() == info.ProjectName.ToUpper())
                    RecentProjects.Remove(pr);

            info.ResetCache();
            RecentProjects.Insert(0, info);
        }

        /// <summary>
        /// Making the new window the application's MainWindow also makes it the fallback owner in
        /// GetOwnerWindow.
        /// </summary>
        public static Windows.ProjectEditorWindow CreateNewProjectEditorWindow(ProjectInstance Proj)
        {
            var ProjectUI = new Windows.ProjectEditorWindow();
            ProjectUI.Project = Proj;
            System.Windows.Application.Current.MainWindow = ProjectUI;
            return ProjectUI;
        }

        /// <summary>
        /// Runs a new editor window on its own STA thread, which WPF requires for UI objects, with
        /// that thread's own dispatcher loop. The Closed handler shuts that dispatcher down, so
        /// Dispatcher.Run returns and the thread ends when the window closes.
        /// </summary>
        private void OnCreateNewWindow()
        {
            var t = new Thread(() =>
                {
                    var window = new Windows.ProjectEditorWindow();
                    window.Show();
                    window.Closed += (sender2, e2) => window.Dispatcher.InvokeShutdown();
                    System.Windows.Threading.Dispatcher.Run();
                });
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
        }

        /// <summary>
        /// Starts a separate "ProjectEditor" process from the current executable's folder with the
        /// current arguments (index 0, the executable path, is skipped) plus /o and the quoted
        /// location. Quotes inside location are stripped so the argument stays one token. For
        /// example, arguments [exe, /x] and location C:\P give /x /o "C:\P"; a null location gives
        /// /o "".
        /// </summary>
        public static void ShowProjectInNewProcess(string location)
        {
            String dir = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
            var args = new List<string>();

            for (int cnt = 1; cnt < Environment.GetCommandLineArgs().Length; cnt++)
            {
                args.Add(Environment.GetCommandLineArgs()[cnt]);
                args.Add(" ");
            }
            args.Add("/o \"" + (location ?? "").Replace("\"", "") + "\"");

            var start = new ProcessStartInfo(Path.Combine(dir, "ProjectEditor"), string.Concat(args.ToArray()))
            {
                CreateNoWindow = false,
                UseShellExecute = false,
            };
            var proc = new Process {StartInfo = start};
            proc.Start();
        }

        /// <summary>
        /// Returns the window that contains el, or the application's main window when el is null or
        /// not inside a window; the result can be null if no main window is set.
        /// </summary>
        public static Window GetOwnerWindow(FrameworkElement el)
        {
            if (el == null)
            {
                return System.Windows.Application.Current.MainWindow;
            }
            return Window.GetWindow(el) ?? System.Windows.Application.Current.MainWindow;
        }

        /// <summary>
        /// Set once by CorrectFont and not reset anywhere here.
        /// </summary>
        private static bool _overrided;

        /// <summary>
        /// True means the caller may proceed: no project, no changes, a successful save, or the
        /// user chose to discard. False means Cancel, a failed or cancelled save, or an exception.
        /// FireSaveCheckpoint runs before the ProjectChangedSinceSave check.
        /// </summary>
        public static bool SaveOnClose(Windows.ProjectEditorWindow el)
        {
            try
            {
                if (el.Project == null)
                {
                    return true;
                }
                el.Project.FireSaveCheckpoint();
                if (!el.Project.StoreProjectService.ProjectChangedSinceSave)
                {
                    return true;
                }
                string param = "Save";
                var owner = GetOwnerWindow(el);
                var yn = new YesNoCancelWindow
                {
                    Title = el.Project.Name,
                    Message = AppStatic.Instance.Settings.SaveProjectRequest,
                    Owner = owner,
                    YesButtonName = Properties.Resources.CreateProjectDialog_SaveCommand_Да,
                    NoButtonName = Properties.Resources.CreateProjectDialog_SaveCommand_Нет,
                    CancelButtonName = Properties.Resources.ProjectHelper_OpenProject_Отмена
                };
                yn.ShowDialog();

                if (!yn.Result.HasValue)
                {
                    return false; // Отмена
                }
                if (yn.Result.Value)
                {
                    // "Save" gives a silent save, except that a read-only project is still
                    // redirected to the Save As dialog inside SaveProject.
                    if (!SaveProject(param, el, el.Project, true))
                    {
                        return false;
                        // Не сохранили - значит, отменили процесс открытия проекта
                    }
                }
                else
                {
                    // Choosing No rolls the project back to its last saved state, so whatever
                    // happens next does not carry the unsaved edits.
                    el.Project.StoreProjectService.UndoChangesSinceSave();
                    // Не сохранили - это означает, что пользователь не считает изменения важными
                }
                return true;
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(ex);
                return false;
            }
        }

        /// <summary>
        /// Загрузка списка последних активных папок и открытых проектов
        /// </summary>
        public static void OpenProjectEditorUserSettings(string path, string configName)
        {
            // Loads the settings for configName, if the file exists, and normalises CurrentFolder.
            // It drops entries for unknown stores, keeps one entry per store, adds missing stores
            // with their default path and orders entries like StoreProj.Stores. The result then
            // replaces ProjectEditorSettings.Instance. A missing file leaves the instance
            // untouched, and errors are only traced.
            try
            {
                var settingsPath = Path.Combine(path, SettingsFileName(configName));
                if (File.Exists(settingsPath))
                {
                    var cur = ProjectEditorSettings.Instance;
                    var pe = XmlSerializerCache.Load(typeof(ProjectEditorSettings), settingsPath) as ProjectEditorSettings;
                    if (pe != null)
                    {
                        foreach (var folder in pe.CurrentFolder.ToArray())
                        {
                            // When StoreProj.Stores is null, fl is null for every entry, so all
                            // saved folders are removed.
                            var fl = StoreProj.Stores?.FirstOrDefault(c => c.StoreName == folder.StoreName);
                            if (fl == null)
                            {
                                pe.CurrentFolder.Remove(folder);
                            }
                        }

                        // Walking the reversed list keeps the last entry per store name. For
                        // [S1:a, S2:b, S1:c], the walk c, b, a keeps S1:c and S2:b and removes
                        // S1:a.
                        var names = new List<string>();
                        var list = pe.CurrentFolder.ToList();
                        list.Reverse();
                        foreach (var folder in list.ToArray())
                        {
                            if (names.Contains(folder.StoreName))
                            {
                                pe.CurrentFolder.Remove(folder);
                            }
                            else
                            {
                                names.Add(folder.StoreName);
                            }
                        }

                        if (StoreProj.Stores != null)
                        {
                            foreach (var fl in StoreProj.Stores)
                            {
                                // Stores that have no saved folder get an entry with the store's
                                // own path.
                                var cu = pe.CurrentFolder.Where(c => c.StoreName == fl.StoreName).FirstOrDefault();
                                if (cu==null)
                                    pe.CurrentFolder.Add(new StorePath(fl.StoreName, fl.Path));
                            }

                            // Distinct stores in registration order, which is the target order for
                            // CurrentFolder.
                            var fls = new List<StorePath>();
                            foreach (var fl in StoreProj.Stores)
                            {
                                var cu = fls.FirstOrDefault(c => c.StoreName == fl.StoreName);
                                if (cu == null)
                                    fls.Add(new StorePath(fl.StoreName, fl.Path));
                            }

                            // Moves each store's entry to index c. For stores [S1, S2] and
                            // CurrentFolder [S2, S1], at c = 0 S1 is found at index 1 and moved to
                            // 0, giving [S1, S2]; at c = 1 S2 is already in place.
                            for (int c = 0; c < fls.Count; c++)
                            {
                                var fold = fls[c];
                                
                                var cc = pe.CurrentFolder.FirstOrDefault(f => f.StoreName == fold.StoreName);
                                var inx = pe.CurrentFolder.IndexOf(cc);
                                if (inx!=c)
                                {
                                    pe.CurrentFolder.Remove(cc);
                                    pe.CurrentFolder.Insert(c, cc);
                                }
                            }
                        }
                    }
                    // Code still holding the earlier Instance keeps the old object; later reads of
                    // Instance return the loaded one.
                    ProjectEditorSettings.Instance = pe;

                    CorrectFont();
                }
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(false, ex);
            }
        }

        /// <summary>
        /// Only the first call changes anything: it sets _overrided, and later calls return at
        /// once.
        /// </summary>
        public static void CorrectFont()
        {
            if (_overrided)
            {
                return;
            }
            _overrided = true;
        }

        /// <summary>
        /// Сохранение списка последних активных папок и открытых проектов
        /// </summary>
        public static void SaveProjectEditorUserSettings(string path)
        {
            // The file name comes from TypesManager.Instance.ConfigName, not from a parameter, so
            // it pairs with the file OpenProjectEditorUserSettings reads for that configuration.
            // The folder is created if missing, and write errors are only traced.
            try
            {
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                XmlSerializerCache.Save(ProjectEditorSettings.Instance, Path.Combine(path, SettingsFileName(TypesManager.Instance.ConfigName)));
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(false, ex);
            }
        }

        /// <summary>
        /// The configuration name is followed by "UserSettings.xml"; "Base" gives
        /// "BaseUserSettings.xml", and a null name gives just "UserSettings.xml".
        /// </summary>
        protected static string SettingsFileName(string configName)
        {
            return "" + configName + "UserSettings.xml";
        }

        /// <summary>
        /// Returns true whether or not a version-control service was found (only the message
        /// differs), and false only when compaction throws. Each message is skipped when no UI
        /// service is registered.
        /// </summary>
        public static bool CompactProject(object sender)
        {
            var service = SystemServices.Instance.GetService<AlvaVio.Framework.Core.Services.Project.IUIService>();

            try
            {
                using (new CursorChanger(false))
                {
                    var dsvcs = GetVersionControlService(sender);
                    if (dsvcs != null)
                    {
                        dsvcs.DbStoreService.CompactProject();
                        if (service != null)
                        {
                            service.Show(Properties.Resources.ProjectHelper_CompactProject_Сжатие_БД, Properties.Resources.ProjectHelper_CompactProject_Операция_сжатия_базы_данных_выполнена_успешно, null);
                        }

                        return true;
                    }
                    else
                    {
                        if (service != null)
                        {
                            service.Show(Properties.Resources.ProjectHelper_CompactProject_Сжатие_БД, Properties.Resources.ProjectHelper_CompactProject_Операция_сжатия_базы_данных_не_произведена, null);
                        }

                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(false, ex);
                if (service != null)
                {
                    service.Show(Properties.Resources.ProjectHelper_CompactProject_Сжатие_БД, Properties.Resources.ProjectHelper_CompactProject_Операция_сжатия_базы_данных_не_произведена, ex);
                }

                return false;
            }
        }

        /// <summary>
        /// Resolution order: a ProjectInstance uses its store instance. A FrameworkElement whose
        /// DataContext is an InstanceBase uses that instance. Otherwise a ProjectEditorWindow uses
        /// its project's store instance. Anything else gives null.
        /// </summary>
        public static DbStoreVersionControlService GetVersionControlService(object sender)
        {
            if (sender is ProjectInstance)
            {
                return (((ProjectInstance)sender).StoreInstance).FindService<DbStoreVersionControlService>(true);
            }
            else
            {
                var fe = sender as FrameworkElement;
                if (fe != null)
                {
                    var ib = fe.DataContext as InstanceBase;
                    if (ib != null)
                    {
                        return ib.FindService<DbStoreVersionControlService>(true);
                    }
                    else
                    {
                        var el = sender as Windows.ProjectEditorWindow;

                        if (el != null)
                        {
                            return el.Project.StoreInstance.FindService<DbStoreVersionControlService>(true);
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the version-control service through the project's store, then clears its history;
        /// with no such service nothing happens.
        /// </summary>
        public static void ClearVersion(ProjectInstance project)
        {
            var dsvcs = GetVersionControlService(project);
            ClearVersion(dsvcs);
        }

        /// <summary>
        /// Clears every transaction record (the range 0 to long.MaxValue), reloads the session list
        /// and compacts the database. Unlike most helpers here, it rethrows after tracing, so
        /// SaveProject's catch reports the failure to the user.
        /// </summary>
        public static void ClearVersion(DbStoreVersionControlService dsvcs)
        {
            try
            {
                using (new CursorChanger(false))
                {
                    var svc = dsvcs;
                    if (svc != null)
                    {
                        svc.ClearTransactionsInfo(0, long.MaxValue);
                        svc.ResetSessions();
                        svc.DbStoreService.CompactProject();
                    }
               }
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(ex);
                throw;
            }
        }

        /// <summary>
        /// Removes the records from the session's first to last transaction id, then the record for
        /// the session id itself, then reloads the session list. For transactions 40 to 45 this
        /// clears 40..45, then sid..sid; an empty session skips the first clear.
        /// </summary>
        public static void DeleteSession(SessionInfo session)
        {
            if (session == null)
            {
                return;
            }
            TransactionInfo t0 = session.Transactions.FirstOrDefault();
            TransactionInfo tN = session.Transactions.LastOrDefault();
            if (t0 != null && tN != null)
            {
                session.Service.ClearTransactionsInfo(t0.TransId, tN.TransId);
            }
            session.Service.ClearTransactionsInfo(session.SessionId, session.SessionId);
            session.Service.ResetSessions();
        }

        /// <summary>
        /// Clears the single transaction id. The session's transaction list is then reset, when a
        /// session is given, so it reflects the removal.
        /// </summary>
        public static void DeleteTransaction(TransactionInfo trans, SessionInfo session)
        {
            if (trans == null)
            {
                return;
            }
            trans.Service.ClearTransactionsInfo(trans.TransId, trans.TransId);
            if (session != null)
            {
                session.ResetTransactions();
            }
        }

        /// <summary>
        /// Clears from the session's first transaction through trans, inclusive, then the session
        /// record, then reloads sessions. For transactions 40 to 45 and trans 42, ids 40..42 are
        /// cleared. A null trans skips the range but still clears the session record.
        /// </summary>
        public static void DeleteAllTransactionsToThis(TransactionInfo trans, SessionInfo session)
        {
            if (session == null)
            {
                return;
            }
            TransactionInfo t0 = session.Transactions.FirstOrDefault();
            TransactionInfo tN = trans;
            if (t0 != null && tN != null)
            {
                session.Service.ClearTransactionsInfo(t0.TransId, tN.TransId);
            }
            session.Service.ClearTransactionsInfo(session.SessionId, session.SessionId);
            session.Service.ResetSessions();
        }

        /// <summary>
        /// Deletes sessions in the service's order until it reaches the given session, which is
        /// deleted only when includeThis is true. For sessions [s1, s2, s3] and s2, false deletes
        /// s1 and true deletes s1 and s2. If the session is not in the list, every session is
        /// deleted.
        /// </summary>
        public static void DeleteAllSessionsToThis(SessionInfo session, bool includeThis)
        {
            foreach (SessionInfo si in session.Service.Sessions)
            {
                if (!includeThis && si == session)
                {
                    return;
                }
                DeleteSession(si);
                if (si == session)
                {
                    return;
                }
            }
        }
    }
}
