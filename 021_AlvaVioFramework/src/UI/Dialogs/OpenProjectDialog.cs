/*
 * A WPF user control lets the user pick a project from a recent-projects list or from projects
 * found by scanning a folder, and then open or delete it. Its state lives in dependency
 * properties, and most of their changes pass through the static OnPropertyChanged, where they
 * cascade. Choosing a location sets the current folder, which rescans existing projects. Selecting
 * a project moves the configuration filter, and when the filter is enabled that rebuilds both
 * lists. Open and Delete take a "Recent" or "Exist" parameter that decides which selection is
 * copied into ProjectInfo first. The outcome reaches the host through the IsOpened and IsDeleted
 * fields and through closing an OpenProjectWindow host.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.UI.Commands;
using AlvaVio.Framework.UI.Helpers;
using AlvaVio.Framework.UI.Settings;
using AlvaVio.Framework.UI.Windows;
using AlvaVio.Library;
using AlvaVio.Library.CustomWindows;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;

namespace AlvaVio.Framework.UI.Dialogs
{
    /// <summary>
    /// Диалог для открытия проекта
    /// </summary>
    public class OpenProjectDialog : System.Windows.Controls.UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Defaults to true. Like most properties registered here, its changes go through
        /// OnPropertyChanged, which at least raises PropertyChanged under the same name.
        /// </summary>
        public static DependencyProperty IsSelectFolderEnabledProperty = DependencyProperty.Register("IsSelectFolderEnabled", typeof(bool), typeof(OpenProjectDialog), new PropertyMetadata(true, OnPropertyChanged));

        public static DependencyProperty IsSelectConfigEnabledProperty = DependencyProperty.Register("IsSelectConfigEnabled", typeof(bool), typeof(OpenProjectDialog), new PropertyMetadata(true, OnPropertyChanged));

        public static DependencyProperty IsSelectTypeEnabledProperty = DependencyProperty.Register("IsSelectTypeEnabled", typeof(bool), typeof(OpenProjectDialog), new PropertyMetadata(true, OnPropertyChanged));

        /// <summary>
        /// Filled from AppStatic for the chosen StorePath whenever SelectedLocation changes;
        /// SelectDefaultFolderCommand copies it back into ProjectsCurrentLocation.
        /// </summary>
        public static DependencyProperty ProjectsDefaultFolderProperty = DependencyProperty.Register("ProjectsDefaultFolder", typeof(string), typeof(OpenProjectDialog), new PropertyMetadata(OnPropertyChanged));

        /// <summary>
        /// The folder scanned for existing projects. Setting it copies the value into
        /// ProjectInfo.ProjectLocation and rescans; a null or empty value leaves ExistProjects as
        /// it was because UpdateExistProjects returns early.
        /// </summary>
        public static DependencyProperty ProjectsCurrentLocationProperty = DependencyProperty.Register("ProjectsCurrentLocation", typeof(string), typeof(OpenProjectDialog), new PropertyMetadata(OnPropertyChanged));

        public static DependencyProperty LocationsProperty = DependencyProperty.Register("Locations", typeof(List<StorePath>), typeof(OpenProjectDialog), new PropertyMetadata(OnPropertyChanged));

        /// <summary>
        /// Текущий путь к файлам проекта
        /// </summary>
        public static DependencyProperty SelectedLocationProperty = DependencyProperty.Register("SelectedLocation", typeof(StorePath), typeof(OpenProjectDialog), new PropertyMetadata(OnPropertyChanged));

        /// <summary>
        /// Информация  о выбранном проекте
        /// </summary>
        public static DependencyProperty ProjectInfoProperty = DependencyProperty.Register("ProjectInfo", typeof(ProjectInfo), typeof(OpenProjectDialog), new PropertyMetadata(OnPropertyChanged));

        /// <summary>
        /// Read from the AppStatic singleton on every get rather than stored; the constructor takes
        /// its first entry as the initial filter and selected configurations.
        /// </summary>
        public List<string> ProjectConfigurations => AppStatic.Instance.Configurations;

        /// <summary>
        /// Выбранная конфигурация ранее открытого проекта
        /// </summary>
        public static DependencyProperty SelectedRecentConfigurationProperty = DependencyProperty.Register("SelectedRecentConfiguration", typeof(string), typeof(OpenProjectDialog), new PropertyMetadata(OnPropertyChanged));

        /// <summary>
        /// Выбранная конфигурация проекта в стандартном хранилище
        /// </summary>
        public static DependencyProperty SelectedExistConfigurationProperty = DependencyProperty.Register("SelectedExistConfiguration", typeof(string), typeof(OpenProjectDialog), new PropertyMetadata(OnPropertyChanged));

        /// <summary>
        /// When true, OpenProjectCommand overwrites the chosen project's configuration with
        /// SelectedRecentConfiguration or SelectedExistConfiguration, depending on which list the
        /// project came from.
        /// </summary>
        public static DependencyProperty ChangeConfigurationProperty = DependencyProperty.Register("ChangeConfiguration", typeof(bool), typeof(OpenProjectDialog), new PropertyMetadata(OnPropertyChanged));

        /// <summary>
        /// The constructor creates this instance once, and UpdateExistProjects clears and refills
        /// that same instance rather than assigning a new one.
        /// </summary>
        public static DependencyProperty ExistProjectsProperty = DependencyProperty.Register("ExistProjects", typeof(ProjectInfoCollection), typeof(OpenProjectDialog), new PropertyMetadata(OnPropertyChanged));

        /// <summary>
        /// Supplied by the host. Assigning it rebuilds FilteredRecentProjects, and DeleteProject
        /// removes entries from this collection in place.
        /// </summary>
        public static DependencyProperty RecentProjectsProperty = DependencyProperty.Register("RecentProjects", typeof(ProjectInfoCollection), typeof(OpenProjectDialog), new PropertyMetadata(OnPropertyChanged));

        /// <summary>
        /// The recent list as shown: RecentProjects without entries lacking a type display name
        /// and, while the filter is on, without entries of another configuration.
        /// </summary>
        public static DependencyProperty FilteredRecentProjectsProperty = DependencyProperty.Register("FilteredRecentProjects", typeof(ProjectInfoCollection), typeof(OpenProjectDialog), new PropertyMetadata(OnPropertyChanged));

        public static DependencyProperty SelectedRecentProjectProperty = DependencyProperty.Register("SelectedRecentProject", typeof(ProjectInfo), typeof(OpenProjectDialog), new PropertyMetadata(OnPropertyChanged));

        public static DependencyProperty SelectedExistProjectProperty = DependencyProperty.Register("SelectedExistProject", typeof(ProjectInfo), typeof(OpenProjectDialog), new PropertyMetadata(OnPropertyChanged));

        public static DependencyProperty CloseCurrentWindowProperty = DependencyProperty.Register("CloseCurrentWindow", typeof(bool), typeof(OpenProjectDialog), new PropertyMetadata(false, OnPropertyChanged));

        public static DependencyProperty CloseCurrentWindowVisibleProperty = DependencyProperty.Register("CloseCurrentWindowVisible", typeof(bool), typeof(OpenProjectDialog), new PropertyMetadata(false, OnPropertyChanged));

        /// <summary>
        /// Defaults to false, so the configuration filter has no effect on the lists until it is
        /// switched on.
        /// </summary>
        public static DependencyProperty IsConfigurationFilterEnabledProperty = DependencyProperty.Register("IsConfigurationFilterEnabled", typeof(bool), typeof(OpenProjectDialog), new PropertyMetadata(false, OnPropertyChanged));

        public static DependencyProperty ConfigurationFilterProperty = DependencyProperty.Register("ConfigurationFilter", typeof(string), typeof(OpenProjectDialog), new PropertyMetadata(OnPropertyChanged));

        /// <summary>
        /// This one and the two after it have no change callback, so setting them raises no
        /// PropertyChanged from this class.
        /// </summary>
        public static DependencyProperty TypeToChangeProperty = DependencyProperty.Register("TypeToChange", typeof(ProjectType), typeof(OpenProjectDialog));

        public static DependencyProperty ProjectTemplatesProperty = DependencyProperty.Register("ProjectTemplates", typeof(ProjectType[]), typeof(OpenProjectDialog));

        public static DependencyProperty ChangeTypeProperty = DependencyProperty.Register("ChangeType", typeof(bool), typeof(OpenProjectDialog));

        public bool IsSelectFolderEnabled
        {
            get
            {
                return (bool)GetValue(IsSelectFolderEnabledProperty);
            }
            set
            {
                SetValue(IsSelectFolderEnabledProperty, value);
            }
        }

        public bool IsSelectConfigEnabled
        {
            get
            {
                return (bool)GetValue(IsSelectConfigEnabledProperty);
            }
            set
            {
                SetValue(IsSelectConfigEnabledProperty, value);
            }
        }

        public bool IsSelectTypeEnabled
        {
            get
            {
                return (bool)GetValue(IsSelectTypeEnabledProperty);
            }
            set
            {
                SetValue(IsSelectTypeEnabledProperty, value);
            }
        }

        public string ProjectsDefaultFolder
        {
            get
            {
                return (string)GetValue(ProjectsDefaultFolderProperty);
            }
            set
            {
                SetValue(ProjectsDefaultFolderProperty, value);
            }
        }

        public string ProjectsCurrentLocation
        {
            get
            {
                return (string)GetValue(ProjectsCurrentLocationProperty);
            }
            set
            {
                SetValue(ProjectsCurrentLocationProperty, value);
            }
        }

        public List<StorePath> Locations
        {
            get
            {
                return (List<StorePath>)GetValue(LocationsProperty);
            }
            set
            {
                SetValue(LocationsProperty, value);
            }
        }

        public StorePath SelectedLocation
        {
            get
            {
                return (StorePath)GetValue(SelectedLocationProperty);
            }
            set
            {
                SetValue(SelectedLocationProperty, value);
            }
        }

        public ProjectInfo ProjectInfo
        {
            get
            {
                return (ProjectInfo)GetValue(ProjectInfoProperty);
            }
            set
            {
                SetValue(ProjectInfoProperty, value);
            }
        }

        public string SelectedRecentConfiguration
        {
            get
            {
                return (string)GetValue(SelectedRecentConfigurationProperty);
            }
            set
            {
                SetValue(SelectedRecentConfigurationProperty, value);
            }
        }

        public string SelectedExistConfiguration
        {
            get
            {
                return (string)GetValue(SelectedExistConfigurationProperty);
            }
            set
            {
                SetValue(SelectedExistConfigurationProperty, value);
            }
        }

        public bool ChangeConfiguration
        {
            get
            {
                return (bool)GetValue(ChangeConfigurationProperty);
            }
            set
            {
                SetValue(ChangeConfigurationProperty, value);
            }
        }

        public ProjectInfoCollection ExistProjects
        {
            get
            {
                ProjectInfoCollection v = (ProjectInfoCollection)GetValue(ExistProjectsProperty);
                return v;
            }
            set
            {
                SetValue(ExistProjectsProperty, value);
            }
        }

        public ProjectInfoCollection RecentProjects
        {
            get
            {
                ProjectInfoCollection v = (ProjectInfoCollection)GetValue(RecentProjectsProperty);
                return v;
            }
            set
            {
                SetValue(RecentProjectsProperty, value);
            }
        }

        public ProjectInfoCollection FilteredRecentProjects
        {
            get
            {
                ProjectInfoCollection v = (ProjectInfoCollection)GetValue(FilteredRecentProjectsProperty);
                return v;
            }
            set
            {
                SetValue(FilteredRecentProjectsProperty, value);
            }
        }

        public ProjectInfo SelectedRecentProject
        {
            get
            {
                return (ProjectInfo)GetValue(SelectedRecentProjectProperty);
            }
            set
            {
                SetValue(SelectedRecentProjectProperty, value);
            }
        }

        public ProjectInfo SelectedExistProject
        {
            get
            {
                return (ProjectInfo)GetValue(SelectedExistProjectProperty);
            }
            set
            {
                SetValue(SelectedExistProjectProperty, value);
            }
        }

        public bool CloseCurrentWindow
        {
            get
            {
                return (bool)GetValue(CloseCurrentWindowProperty);
            }
            set
            {
                SetValue(CloseCurrentWindowProperty, value);
            }
        }

        public bool CloseCurrentWindowVisible
        {
            get
            {
                return (bool)GetValue(CloseCurrentWindowVisibleProperty);
            }
            set
            {
                SetValue(CloseCurrentWindowVisibleProperty, value);
            }
        }

        public bool IsConfigurationFilterEnabled
        {
            get
            {
                return (bool)GetValue(IsConfigurationFilterEnabledProperty);
            }
            set
            {
                SetValue(IsConfigurationFilterEnabledProperty, value);
            }
        }

        public string ConfigurationFilter
        {
            get
            {
                return (string)GetValue(ConfigurationFilterProperty);
            }
            set
            {
                SetValue(ConfigurationFilterProperty, value);
            }
        }

        public ProjectType TypeToChange
        {
            get
            {
                return (ProjectType)GetValue(TypeToChangeProperty);
            }
            set
            {
                SetValue(TypeToChangeProperty, value);
            }
        }

        public ProjectType[] ProjectTemplates
        {
            get
            {
                return (ProjectType[])GetValue(ProjectTemplatesProperty);
            }
            set
            {
                SetValue(ProjectTemplatesProperty, value);
            }
        }

        public bool ChangeType
        {
            get
            {
                return (bool)GetValue(ChangeTypeProperty);
            }
            set
            {
                SetValue(ChangeTypeProperty, value);
            }
        }

        /// <summary>
        /// Set to true only by DeleteProject after the store delete succeeds, and never reset by
        /// this class.
        /// </summary>
        public bool IsDeleted;

        /// <summary>
        /// Set true after the configuration check passes and the window closes, and false when a
        /// store without concurrent sessions already has a window with the same caption. It is left
        /// unchanged on cancel or on an exception.
        /// </summary>
        public bool IsOpened;

        //
        // Summary:
        //     Вызывается при изменении значения свойства
        //
        // Parameters:
        //   d:
        //     объект, в котором происходит изменение свойства
        //
        //   e:
        //     Informations about the event
        protected static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The cast holds because every property wired to this callback is registered on
            // OpenProjectDialog.
            var ctrl = (OpenProjectDialog)d;
            var propName = e.Property.Name;
            switch (propName)
            {
                case "ProjectsCurrentLocation":
                    // Keeps the pending ProjectInfo pointing at the same folder that is about to
                    // be scanned.
                    if (ctrl.ProjectInfo != null) ctrl.ProjectInfo.ProjectLocation = (string)e.NewValue;
                    ctrl.UpdateExistProjects();
                    break;
                case "RecentProjects":
                    ctrl.UpdateRecentProjects();
                    break;
                case "SelectedLocation":
                    // Assumes a non-null StorePath, since Path is read from the cast value. The
                    // assignment itself triggers the rescan before the default folder is looked up
                    // for the same path.
                    ctrl.ProjectsCurrentLocation = ((StorePath)e.NewValue).Path;
                    ctrl.ProjectsDefaultFolder = AppStatic.Instance.GetDefaultFolder((StorePath)e.NewValue);
                    break;
                case "SelectedRecentProject":
                    if (ctrl.SelectedRecentProject != null)
                    {
                        // Selecting a project moves the filter to its configuration. While the
                        // filter is enabled, the filter change rebuilds both lists and selects
                        // their first items again. That settles once the first item's
                        // configuration equals the filter.
                        string filter = ctrl.SelectedRecentProject.ProjectConfiguration;
                        ctrl.SelectedRecentConfiguration = filter;
                        ctrl.ConfigurationFilter = filter;
                    }

                    break;
                case "SelectedExistProject":
                    if (ctrl.SelectedExistProject != null)
                    {
                        // Mirrors the recent case: the filter follows the configuration of the
                        // selected existing project.
                        string filter = ctrl.SelectedExistProject.ProjectConfiguration;
                        ctrl.SelectedExistConfiguration = filter;
                        ctrl.ConfigurationFilter = filter;
                    }

                    break;
                case "IsConfigurationFilterEnabled":
                // Both lists are rebuilt on a toggle even when the filter is disabled. This also
                // resets both selections to the first item.
                case "ConfigurationFilter":
                    // Both cases arrive here through the fall-through; this test separates them,
                    // so only a change of the filter value while filtering is off is skipped.
                    if (propName == "ConfigurationFilter" && !ctrl.IsConfigurationFilterEnabled) break;
                    // Existing projects are rebuilt first, then recent ones, and each rebuild
                    // selects its first item. For example, with the filter enabled at "A", both
                    // lists hold only "A" projects, so selecting the first one sets the filter to
                    // "A" again. WPF raises no change for an equal value, so the recursion stops
                    // there.
                    ctrl.UpdateExistProjects();
                    ctrl.UpdateRecentProjects();
                    break;
            }

            // Runs for every property routed here, after any cascade above, so
            // INotifyPropertyChanged listeners also see dependency property changes.
            ctrl.NotifyPropertyChanged(e.Property.Name);
        }

        private static void OpenProjectCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The static handler receives the control as sender because the binding is registered
            // in this control's CommandBindings.
            if (sender is OpenProjectDialog ctrl) ctrl.OpenProjectCommand(e.Parameter);
        }

        private void OpenProjectCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Only the literal parameters "Recent" and "Exist" enable the command, and only while
            // that list has a selection. DeleteProjectCommand_CanExecute reuses this same rule.
            if (e.Parameter == null)
                e.CanExecute = false;
            else if (e.Parameter.ToString() == "Recent")
                e.CanExecute = SelectedRecentProject != null;
            else if (e.Parameter.ToString() == "Exist")
                e.CanExecute = SelectedExistProject != null;
            else
                e.CanExecute = false;
        }

        //
        // Summary:
        //     Вызывается при нажатии кнопки "Открыть"
        //
        // Parameters:
        //   param:
        //     Параметр, указывающий какой источник (Recent или Exist) использовать для открытия
        private void OpenProjectCommand(object param)
        {
            try
            {
                // An unrecognised parameter leaves ProjectInfo unchanged, so the null check below
                // then works on whatever value it held before.
                switch (param.ToString())
                {
                    case "Recent":
                        ProjectInfo = SelectedRecentProject;
                        break;
                    case "Exist":
                        ProjectInfo = SelectedExistProject;
                        break;
                }

                if (ProjectInfo == null) return;
                // The store instance is disposed when the block ends, including on each early
                // return inside it.
                using (StoreInstance serv = ProjectInfo.StoreInstance)
                {
                    Window window = ProjectHelper.GetOwnerWindow(this);
                    // FindExistingWindow receives this "application name: project name" caption.
                    // When the store does not allow concurrent sessions and a match is found, the
                    // dialog closes with IsOpened false.
                    string caption = $"{AppStatic.Instance.Settings.Name}: {ProjectInfo.LocalizedProjectName}";
                    if (serv.StoreService.SupportConcurrentSessions == false &&
                        ProjectHelper.FindExistingWindow(caption))
                    {
                        IsOpened = false;
                        Close();
                        return;
                    }

                    // This is a nested if without braces: the else-if belongs to the inner
                    // "Recent" test, so nothing changes while ChangeConfiguration is false.
                    if (ChangeConfiguration)
                        if (param.ToString() == "Recent")
                            ProjectInfo.ProjectConfiguration = SelectedRecentConfiguration;
                        else if (param.ToString() == "Exist")
                            ProjectInfo.ProjectConfiguration = SelectedExistConfiguration;
                    var projectTimestamp = DateTime.Now;
                    // Falls back to the current time if the store cannot report its configuration
                    // timestamp; that failure is only logged.
                    var ct = DateTime.Now;
                    try
                    {
                        ct = serv.StoreService.ProjectConfigTimestamp.ToLocalTime();
                    }
                    catch (Exception e)
                    {
                        TimedTrace.WriteException(e);
                    }

                    try
                    {
                        // A DateTime.MinValue result counts as a missing system configuration and
                        // is turned into an exception, so it lands in the same catch as a read
                        // failure.
                        DateTime ctm = TypesManager.GetConfigTimestamp(Path.Combine(
                            AppStatic.Instance.Settings.ConfigPath, ProjectInfo.ProjectConfiguration));
                        if (ctm == DateTime.MinValue)
                            throw new Exception(Properties.Resources
                                .OpenProjectDialog_OpenProjectCommand_Нет_системной_конфигурации);
                        projectTimestamp = ctm.ToLocalTime();
                    }
                    catch
                    {
                        // Any failure above offers to restore the configuration from the store
                        // into ConfigPath combined with the project's configuration name.
                        // Declining returns without closing, so the dialog stays open and IsOpened
                        // is unchanged.
                        YesNoWindow oynw = new YesNoWindow
                        {
                            NoButtonName = Properties.Resources.OpenProjectDialog_OpenProjectCommand_Отмена,
                            Message = AppStatic.Instance.Settings.SystemConfigIsAbsentRequest,
                            Owner = window,
                            YesButtonName = Properties.Resources.CreateProjectDialog_SaveCommand_Да
                        };
                        oynw.ShowDialog();
                        // A confirmation window closed without an answer has no value and is
                        // treated as a refusal.
                        if (oynw.Result.HasValue && oynw.Result.Value == true)
                        {
                            serv.StoreService.RestoreProjectConfig(Path.Combine(
                                AppStatic.Instance.Settings.ConfigPath, ProjectInfo.ProjectConfiguration));
                            projectTimestamp = ct;
                        }
                        else
                            return;
                    }

                    // Reached only when the configuration check passed or the configuration was
                    // restored; the host can then read IsOpened and ProjectInfo.
                    IsOpened = true;
                    Close();
                }
            }
            catch (Exception e)
            {
                // Any exception from the steps above, including the restore, is logged and not
                // rethrown, so the dialog stays open.
                TimedTrace.WriteException(e);
            }
        }

        private static void DeleteProjectCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (sender is OpenProjectDialog ctrl) ctrl.DeleteProjectCommand(e.Parameter);
        }

        private void DeleteProjectCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            OpenProjectCommand_CanExecute(sender, e);
        }

        //
        // Summary:
        //     Вызывается при нажатии кнопки "Удалить"
        //
        // Parameters:
        //   param:
        //     Параметр, указывающий какой источник (Recent или Exist) использовать для открытия
        private void DeleteProjectCommand(object param)
        {
            try
            {
                // The same source selection as in OpenProjectCommand; an unrecognised parameter
                // keeps the previous ProjectInfo.
                switch (param.ToString())
                {
                    case "Recent":
                        ProjectInfo = SelectedRecentProject;
                        break;
                    case "Exist":
                        ProjectInfo = SelectedExistProject;
                        break;
                }

                if (ProjectInfo == null) return;
                Window window = ProjectHelper.GetOwnerWindow(this);
                // A project reported as read-only is not deleted; the user only sees the message.
                if (ProjectHelper.CheckIfReadOnly(ProjectInfo))
                {
                    ShowMessageWindow smw = new ShowMessageWindow()
                    {
                        Message = AppStatic.Instance.Settings.DeleteExistsProjectMessage, Owner = window
                    };
                    smw.ShowDialog();
                    return;
                }

                YesNoWindow ynw = new YesNoWindow()
                {
                    Title = Path.GetFileNameWithoutExtension(ProjectInfo.ProjectName),
                    Message = AppStatic.Instance.Settings.DeleteProjectRequest,
                    Owner = window,
                    YesButtonName = Properties.Resources.CreateProjectDialog_SaveCommand_Да,
                    NoButtonName = Properties.Resources.CreateProjectDialog_SaveCommand_Нет
                };
                ynw.ShowDialog();
                // Anything other than an explicit Yes, including closing the window, cancels the
                // deletion.
                if (!ynw.Result.HasValue || ynw.Result.Value != true)
                    return;
                DeleteProject();
            }
            catch (Exception e)
            {
                TimedTrace.WriteException(e);
            }
        }

        /// <summary>
        /// Deletes the project through its store and then cleans up related state: matching recent
        /// entries, the per-user settings folder, and both displayed lists. It expects ProjectInfo
        /// to be set.
        /// </summary>
        private void DeleteProject()
        {
            using (StoreInstance serv = ProjectInfo.StoreInstance)
            {
                serv.StoreService.DeleteProject();
                // Matches recent entries by case-insensitive project name and exact location base.
                // ToArray takes a snapshot first, because removing from the collection while
                // enumerating it would throw.
                foreach (ProjectInfo recentProject in RecentProjects
                    .Where(c =>
                        c.ProjectName.ToUpper() == serv.StoreService.ProjectName.ToUpper() &&
                        c.ProjectLocation == serv.StoreService.LocationBase).ToArray())
                    RecentProjects.Remove(recentProject);
                // Failure to remove the settings folder is ignored, so the deletion still counts
                // as complete.
                try
                {
                    // The folder removed recursively is the parent directory of the project's user
                    // settings path.
                    string projectFolder =
                        Path.GetDirectoryName(EnvironmentHelper.GetProjectUserSettingsPath(ProjectInfo.ProjectName));
                    if (Directory.Exists(projectFolder))
                        Directory.Delete(projectFolder, true);
                }
                catch (Exception)
                {
                }

                // Rescanning the current folder drops the deleted project from ExistProjects and
                // reselects the first remaining one.
                UpdateExistProjects();
                // Also removes ProjectInfo by reference, covering an entry that the name and
                // location test above did not match.
                RecentProjects.Remove(ProjectInfo);
                ProjectHelper.CheckRecentProjects(RecentProjects);
                // Rebuilds the filtered list from the pruned RecentProjects and selects its first
                // item again.
                UpdateRecentProjects();
                IsDeleted = true;
            }
        }

        private static void SelectFolderCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (sender is OpenProjectDialog ctrl) ctrl.SelectFolderCommand();
        }

        private void SelectFolderCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void SelectFolderCommand()
        {
            // Opens a Windows Forms folder picker at the current folder. Its result is not
            // checked; on cancel SelectedPath keeps the starting folder, and assigning the same
            // value triggers no rescan.
            FolderBrowserDialog dlg = new FolderBrowserDialog { SelectedPath = ProjectsCurrentLocation };
            dlg.ShowDialog();
            ProjectsCurrentLocation = dlg.SelectedPath;
        }

        private static void SetDefaultFolderCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (sender is OpenProjectDialog ctrl) ctrl.SelectDefaultFolderCommand();
        }

        private void SetDefaultFolderCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void SelectDefaultFolderCommand()
        {
            // Setting the current folder triggers the rescan through OnPropertyChanged.
            ProjectsCurrentLocation = ProjectsDefaultFolder;
        }

        private static void SetFolderAsDefaultFolderCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (sender is OpenProjectDialog ctrl) ctrl.SetFolderAsDefaultFolderCommand();
        }

        private void SetFolderAsDefaultFolderCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void SetFolderAsDefaultFolderCommand()
        {
        }

        //
        // Summary:
        //     Вызывается при нажатии кнопки "Закрыть"
        //
        // Parameters:
        //   sender:
        //     Инициатор вызова команды
        //
        //   e:
        //     Параметр прихода команды
        private static void CloseCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ((OpenProjectDialog)sender).Close();
        }

        /// <summary>
        /// Closes the hosting window only when it is an OpenProjectWindow. When the control is
        /// hosted anywhere else or not yet placed in a window, GetWindow yields something else and
        /// nothing happens.
        /// </summary>
        public void Close()
        {
            Window window = Window.GetWindow(this);
            if (window is OpenProjectWindow)
                window.Close();
        }

        /// <summary>
        /// Инициализация команд
        /// </summary>
        public void InitializeProjectCommands()
        {
            // The bindings belong to this control, so the commands reach these handlers when
            // routed from inside it or targeted at it.
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Open, OpenProjectCommand_Executed,
                OpenProjectCommand_CanExecute));
            CommandBindings.Add(new CommandBinding(ProjectCommands.DeleteProject, DeleteProjectCommand_Executed,
                DeleteProjectCommand_CanExecute));
            CommandBindings.Add(new CommandBinding(FileCommands.SelectFolder, SelectFolderCommand_Executed,
                SelectFolderCommand_CanExecute));
            CommandBindings.Add(new CommandBinding(FileCommands.SetDefaultFolder, SetDefaultFolderCommand_Executed,
                SetDefaultFolderCommand_CanExecute));
            CommandBindings.Add(new CommandBinding(FileCommands.SetFolderAsDefaultFolder,
                SetFolderAsDefaultFolderCommand_Executed, SetFolderAsDefaultFolderCommand_CanExecute));
            // Close has no CanExecute handler, so it is always enabled.
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Close, CloseCommand_Executed));
        }

        static OpenProjectDialog()
        {
            // Makes WPF look up the control's template by its own type in the theme resources
            // rather than the UserControl default.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(OpenProjectDialog),
                new FrameworkPropertyMetadata(typeof(OpenProjectDialog)));
        }

        public OpenProjectDialog()
            : base()
        {
            InitializeProjectCommands();
            // Both collections must exist before any update runs, because UpdateExistProjects and
            // UpdateRecentProjects clear them without a null check.
            ExistProjects = new ProjectInfoCollection();
            FilteredRecentProjects = new ProjectInfoCollection();
            // ProjectsCurrentLocation is still unset here, so ProjectLocation starts null; the
            // ProjectsCurrentLocation handler keeps it in step later.
            ProjectInfo = new ProjectInfo
            {
                ProjectLocation = ProjectsCurrentLocation, TypeName = TypesManager.Instance.DefaultProjectType.TypeName
            };

            // This is null when no configurations are defined. The filter starts disabled, so
            // setting it runs no update.
            string configFilter = ProjectConfigurations.FirstOrDefault();
            ConfigurationFilter = configFilter;
            SelectedExistConfiguration = configFilter;
            SelectedRecentConfiguration = configFilter;
        }

        private void UpdateExistProjects()
        {
            // An empty location returns before clearing, so the previous list and selection
            // remain.
            if (string.IsNullOrEmpty(ProjectsCurrentLocation)) return;
            ExistProjects.Clear();
            // A location that does not exist still clears the list, which leaves the selection
            // null.
            if (Directory.Exists(ProjectsCurrentLocation))
            {
                // Every registered store type scans the folder in turn, and each store instance is
                // disposed after its scan.
                foreach (StoreType storeType in TypesManager.Instance.StoreTypes)
                    using (var store = (StoreInstance)storeType.CreateInstance())
                    {
                        // A project is kept only if it matches the filter while filtering is
                        // enabled and has a non-empty type display name. Kept entries are tagged
                        // with the store type that found them.
                        foreach (ProjectInfo info in store.StoreService.ScanExistingProjects(ProjectsCurrentLocation, 2,
                            1000))
                            if (!IsConfigurationFilterEnabled || info.ProjectConfiguration == ConfigurationFilter)
                                if (!string.IsNullOrEmpty(info.ProjectTypeDisplayName))
                                {
                                    info.StoreTypeName = storeType.TypeName;
                                    ExistProjects.Add(info);
                                }
                    }
            }

            // Selecting the first item fires the SelectedExistProject handler, which moves
            // ConfigurationFilter to that project's configuration.
            SelectedExistProject = ExistProjects.FirstOrDefault();
        }

        private void UpdateRecentProjects()
        {
            // Until the host assigns RecentProjects there is nothing to filter, and the current
            // selection is left as it is.
            if (RecentProjects == null) return;
            FilteredRecentProjects.Clear();
            foreach (ProjectInfo info in RecentProjects)
                if (!IsConfigurationFilterEnabled || info.ProjectConfiguration == ConfigurationFilter)
                    if (!string.IsNullOrEmpty(info.ProjectTypeDisplayName))
                    {
                        // Each kept entry's cache is reset before the entry is shown again.
                        info.ResetCache();
                        FilteredRecentProjects.Add(info);
                    }

            // Selecting the first item moves the filter to its configuration, as the
            // SelectedRecentProject case describes; an empty list sets the selection to null.
            SelectedRecentProject = FilteredRecentProjects.FirstOrDefault();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string s)
        {
            // The null check covers the case of no subscribers; the name passed is the dependency
            // property name, which matches the CLR property name.
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(s));
        }
    }
}
