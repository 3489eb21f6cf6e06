/*
 * Provides a templated control where the user picks a project name, store type and folder before
 * saving, and it checks that choice through WPF command bindings. The dependency properties for
 * location, project info and store type share one change callback. That callback copies the chosen
 * values into the ProjectInfo object and forwards each change as PropertyChanged. The Save command
 * is enabled only while the name, location and store type pass a chain of checks. When run, it
 * applies name, read-only and overwrite checks against the project's store service. Success is
 * signalled only by setting IsSaved and closing the hosting SaveProjectWindow.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.UI.Commands;
using AlvaVio.Framework.UI.Helpers;
using AlvaVio.Framework.UI.Settings;
using AlvaVio.Framework.UI.Windows;
using AlvaVio.Library.CustomWindows;
using System.IO;
using AlvaVio.Library;

namespace AlvaVio.Framework.UI.Dialogs
{
    /// <summary>
    /// Интерфейс для создания нового проекта.
    /// </summary>
    public class SaveProjectDialog : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Флаг, указывающий необходимость сохранения проекта.
        /// </summary>
        public bool IsSaved;

        /// <summary>
        /// Флаг, запрещающий перемещать коллекцию проектов.
        /// </summary>
        public static DependencyProperty IsSelectFolderEnabledProperty = DependencyProperty.Register(
            "IsSelectFolderEnabled", typeof(bool), typeof(SaveProjectDialog), new PropertyMetadata(true, OnPropertyChanged));

        /// <summary>
        /// Its value only passes through the shared callback to PropertyChanged; no other logic in
        /// this class reads it.
        /// </summary>
        public bool IsSelectFolderEnabled
        {
            get
            {
                return (bool) GetValue(SaveProjectDialog.IsSelectFolderEnabledProperty);
            }

            set
            {
                SetValue(SaveProjectDialog.IsSelectFolderEnabledProperty, value);
            }
        }

        /// <summary>
        /// Очищать версию.
        /// </summary>
        public static DependencyProperty ClearVersionProperty = DependencyProperty.Register(
            "ClearVersion", typeof(bool), typeof(SaveProjectDialog), new PropertyMetadata(false, OnPropertyChanged));

        /// <summary>
        /// Like IsSelectFolderEnabled, it defaults to false and no logic in this class reads it;
        /// changes only raise PropertyChanged.
        /// </summary>
        public bool ClearVersion
        {
            get
            {
                return (bool) GetValue(SaveProjectDialog.ClearVersionProperty);
            }

            set
            {
                SetValue(SaveProjectDialog.ClearVersionProperty, value);
            }
        }

        /// <summary>
        /// Папка по умолчанию, в которую будет производиться сохранение проекта.
        /// </summary>
        public static DependencyProperty ProjectsDefaultFolderProperty = DependencyProperty.Register(
            "ProjectsDefaultFolder", typeof(StoreProj[]), typeof(SaveProjectDialog), new PropertyMetadata(OnPropertyChanged));

        /// <summary>
        /// The two default-folder commands search it for the first entry matching the project type,
        /// so it must be assigned before either runs; those commands edit its entries in place.
        /// </summary>
        public StoreProj[] ProjectsDefaultFolder
        {
            get
            {
                return (StoreProj[])GetValue(SaveProjectDialog.ProjectsDefaultFolderProperty);

            }
            set
            {
                SetValue(SaveProjectDialog.ProjectsDefaultFolderProperty, value);
            }
        }

        /// <summary>
        /// Папка, в которую будет производиться сохранение проекта.
        /// </summary>
        /// <value>
        /// Свойство ProjectsCurrentLocation.
        /// </value>
        public static DependencyProperty ProjectsCurrentLocationProperty = DependencyProperty.Register(
            "ProjectsCurrentLocation", typeof(string), typeof(SaveProjectDialog), new PropertyMetadata(OnPropertyChanged));

        /// <summary>
        /// Папка, в которую будет производиться сохранение проекта.
        /// </summary>
        /// <value>
        /// Папка, в которую будет производиться сохранение проекта.
        /// </value>
        public string ProjectsCurrentLocation
        {
            // Its default is null, so a new dialog starts with no location and Save stays disabled
            // until one is set.
            get
            {
                return (string)GetValue(SaveProjectDialog.ProjectsCurrentLocationProperty);
            }

            set
            {
                // Setting it runs OnPropertyChanged, which copies the path into
                // ProjectInfo.ProjectLocation and into the matching settings folder entry.
                SetValue(SaveProjectDialog.ProjectsCurrentLocationProperty, value);
            }
        }

        /// <summary>
        /// Информация о проекте.
        /// </summary>
        /// <value>
        /// Свойство ProjectInfo.
        /// </value>
        public static DependencyProperty ProjectInfoProperty = DependencyProperty.Register(
            "ProjectInfo", typeof(ProjectInfo), typeof(SaveProjectDialog), new PropertyMetadata(OnPropertyChanged));

        /// <summary>
        /// Информация о проекте.
        /// </summary>
        /// <value>
        /// Информация о проекте.
        /// </value>
        public ProjectInfo ProjectInfo
        {
            get
            {
                return (ProjectInfo)GetValue(SaveProjectDialog.ProjectInfoProperty);
            }

            set
            {
                // Assigning a new ProjectInfo makes the callback copy the current ProjectStoreType
                // into it, so a replaced object does not keep an older store type.
                SetValue(SaveProjectDialog.ProjectInfoProperty, value);
            }
        }

        /// <summary>
        /// Доступные типы хранилищ проектов.
        /// </summary>
        /// <value>
        /// Доступные типы хранилищ проектов.
        /// </value>
        public StoreType[] StoreTypes
        {
            get
            {
                // Builds a fresh array from the TypesManager list on every read, so changes to the
                // returned array do not touch the registered types.
                List<StoreType> result = new List<StoreType>();
                foreach (StoreType type in TypesManager.Instance.StoreTypes)
                {
                    result.Add(type);
                }

                return result.ToArray();
            }
        }

        /// <summary>
        /// Логика обработки события при изменении элемента информации о проекте в диалоге сохранения проекта.
        /// </summary>
        /// <param name="d">
        /// Диалог сохранения проекта.
        /// </param>
        /// <param name="e">
        /// Изменения параметра.
        /// </param>
        protected static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // One static callback serves every dependency property of this class, so it dispatches
            // on the property name; names not handled below only reach the notification at the
            // end.
            SaveProjectDialog self = (SaveProjectDialog)d;

            switch (e.Property.Name)
            {
                case "ProjectsCurrentLocation":

                    if (self.ProjectInfo != null)
                    {
                        self.ProjectInfo.ProjectLocation = (string)e.NewValue;
                    }

                    // Finds the settings folder entry whose StoreName is the store AppStatic maps
                    // the project's type to, and writes the new path into it, so the editor
                    // settings follow the chosen folder.
                    var selectedFolder = ProjectEditorSettings.Instance.CurrentFolder.FirstOrDefault
                        (c => c.StoreName == AppStatic.Instance.GetStoreForProject(self.ProjectInfo.ProjectType));

                    if (selectedFolder != null)
                    {
                        selectedFolder.Path = (string)e.NewValue;
                    }

                    break;

                // the store the Save checks (read-only, exists) ask through ProjectInfo.StoreInstance
                case "ProjectInfo":
                // In the constructor, ProjectStoreType is set first while ProjectInfo is still
                // null, so nothing is copied. When ProjectInfo is then assigned, this branch
                // copies the store type into it. Whichever of the two changes last,
                // ProjectInfo.StoreType ends equal to ProjectStoreType.
                case "ProjectStoreType":
                    if (self.ProjectInfo != null)
                    {
                        self.ProjectInfo.StoreType = self.ProjectStoreType;
                    }

                    break;

                default:
                    break;
            }

            // Raising PropertyChanged with the dependency property name lets
            // INotifyPropertyChanged listeners see the same changes as dependency property
            // bindings.
            self.NotifyPropertyChanged(e.Property.Name);
        }

        /// <summary>
        /// Команда сохранения проекта.
        /// </summary>
        private static void SaveCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The handler is static and registered on this control's CommandBindings, so the
            // sender is the dialog; the as-cast ignores any other sender.
            SaveProjectDialog dialog = sender as SaveProjectDialog;

            if (dialog != null)
            {
                dialog.SaveCommand();
            }
        }

        /// <summary>
        /// Доступность команды сохранения проекта.
        /// </summary>
        private void SaveCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The outer try turns any exception, including one caused by a null ProjectInfo, into
            // a disabled command, so nothing escapes the CanExecute query.
            try
            {
                // The checks run in order and the first failure disables Save. Name and location
                // must be non-empty, and the location must contain no character from
                // Path.GetInvalidPathChars.
                if (string.IsNullOrEmpty(ProjectInfo.ProjectName)
                    || string.IsNullOrEmpty(ProjectInfo.ProjectLocation)
                    || ProjectInfo.ProjectLocation.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
                {
                    e.CanExecute = false;
                    return;
                }

                Uri uriPath;
                // Only absolute locations pass: "C:\Projects" parses as an absolute file URI,
                // while a relative "Projects" does not.
                if (!Uri.TryCreate(ProjectInfo.ProjectLocation, UriKind.Absolute, out uriPath))
                {
                    e.CanExecute = false;
                    return;
                }

                try
                {
                    // The location must already be in the form TypesManager.ResolvePath returns;
                    // if resolving alters the string or throws, Save is disabled.
                    if (TypesManager.ResolvePath(ProjectInfo.ProjectLocation) != ProjectInfo.ProjectLocation)
                    {
                        e.CanExecute = false;
                        return;
                    }
                }
                catch
                {
                    e.CanExecute = false;
                    return;
                }

                // A null store type, as when TypesManager lists no store types, also disables
                // Save.
                if (ProjectStoreType == null)
                {
                    e.CanExecute = false;
                    return;
                }
            }
            catch (Exception)
            {
                e.CanExecute = false;
                return;
            }

            // Reached only when every check above passed.
            e.CanExecute = true;
        }

        /// <summary>
        /// Обработка команды сохранения проекта.
        /// </summary>
        private void SaveCommand()
        {
            // Without a ProjectInstance data context that holds a store project service, the
            // command does nothing: the dialog stays open and IsSaved is left unchanged.
            var projectInstance = DataContext as ProjectInstance;
            if (projectInstance == null)
            {
                return;
            }

            var currentService = projectInstance.StoreProjectService;
            if (currentService == null)
            {
                return;
            }

            // The owner is resolved before the try so that the error message in the catch can use
            // it too.
            Window owner = ProjectHelper.GetOwnerWindow(this);
            try
            {
                {
                    // An exception from this name check, or from any later step, falls to the
                    // catch below. That catch logs it, shows its message and leaves the dialog
                    // open.
                    currentService.CheckProjectNameValid(ProjectInfo.ProjectName);
                    //созадем временный тип хранилища для проверки: существует ли проект. Если  в первый раз создается проект,
                    //то хранилище еще не создано, поэтому проверяем по создаваемому типу
                    using (StoreInstance store = ProjectInfo.StoreInstance)
                    {
                        // The read-only and overwrite checks apply only when saving somewhere
                        // other than the service's current project: a different location, or a
                        // name that differs by more than letter case. For example, "Demo" at the
                        // same location as "DEMO" skips both checks.
                        if (ProjectInfo.ProjectLocation != currentService.LocationBase
                            || ProjectInfo.ProjectName.ToUpper() != currentService.ProjectName.ToUpper())
                        {
                            // A read-only target shows the blocked-save message and returns, so
                            // IsSaved stays false.
                            if (ProjectHelper.CheckIfReadOnly(ProjectInfo))
                            {
                                ShowMessageWindow message = new ShowMessageWindow
                                {
                                    Message = AppStatic.Instance.Settings.SaveBlockedProjectMessage,
                                    Owner = owner
                                };
                                message.ShowDialog();
                                return;
                            }

                            // The store here is the one the using statement built from
                            // ProjectInfo, and it is disposed when the block ends; if a project
                            // already exists there, the user must confirm the overwrite.
                            if (store.StoreService.IsProjectExists)
                            {
                                YesNoWindow message = new YesNoWindow
                                {
                                    Title = ProjectInfo.ProjectName,
                                    Message = AppStatic.Instance.Settings.RewriteExistProjectRequest,
                                    Owner = owner,
                                    YesButtonName = AlvaVio.Framework.UI.Properties.Resources.CreateProjectDialog_SaveCommand_Да,
                                    NoButtonName = AlvaVio.Framework.UI.Properties.Resources.CreateProjectDialog_SaveCommand_Нет
                                };
                                message.ShowDialog();
                                // A null result, as when the window is closed without pressing a
                                // button, counts as No and aborts the save.
                                if (message.Result == null || !message.Result.Value)
                                {
                                    return;
                                }
                            }
                        }
                    }
                }
                // IsSaved is set only on this path, after every check passed or the overwrite was
                // confirmed; this method writes no project data.
                IsSaved = true;
                Close();
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(false, ex);
                ShowMessageWindow message = new ShowMessageWindow
                {
                    Message = ex.Message,
                    Owner = owner
                };
                message.ShowDialog();
            }
        }

        /// <summary>
        /// Команда выбора папки.
        /// </summary>
        private static void SelectFolderCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            SaveProjectDialog dialog = sender as SaveProjectDialog;

            if (dialog != null)
            {
                dialog.SelectFolderCommand();
            }
        }

        /// <summary>
        /// Разрешено ли выполнение команды выбора папки.
        /// </summary>
        private void SelectFolderCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Обработка команды выбора папки.
        /// </summary>
        private void SelectFolderCommand()
        {
            // The folder browser opens at the current location.
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog
            {
                SelectedPath = this.ProjectsCurrentLocation
            };

            // The ShowDialog result is not consulted, so SelectedPath is written back whichever
            // way the browser closes.
            dialog.ShowDialog();

            // The assignment goes through OnPropertyChanged, so ProjectInfo and the settings entry
            // are updated as well.
            this.ProjectsCurrentLocation = dialog.SelectedPath;
        }

        /// <summary>
        /// Команда выбора папки по умолчанию.
        /// </summary>
        private static void SetDefaultFolderCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            SaveProjectDialog dialog = sender as SaveProjectDialog;

            if (dialog != null)
            {
                dialog.SelectDefaultFolderCommand();
            }
        }

        /// <summary>
        /// Разрешено ли выполнение команды выбора папки по умолчанию.
        /// </summary>
        private void SetDefaultFolderCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Обработка команды выбора папки по умолчанию.
        /// </summary>
        private void SelectDefaultFolderCommand()
        {
            // Takes the first StoreProj whose ProjectType the current project type Is; with no
            // match, the location is left unchanged.
            var defaultFolder = ProjectsDefaultFolder.FirstOrDefault(c => ProjectInfo.ProjectType.Is(c.ProjectType));
            if (defaultFolder != null)
            {
                // This goes through the same callback as a manual choice, so ProjectInfo and the
                // settings entry follow.
                ProjectsCurrentLocation = defaultFolder.Path;
            }
        }

        /// <summary>
        /// Команда назначения текущей папки папкой по умолчанию.
        /// </summary>
        private static void SetFolderAsDefaultFolderCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            SaveProjectDialog dialog = sender as SaveProjectDialog;

            if (dialog != null)
            {
                dialog.SetFolderAsDefaultFolderCommand();
            }
        }

        /// <summary>
        /// Разрешено ли выполнение команды назначения текущей папки папкой по умолчанию.
        /// </summary>
        private void SetFolderAsDefaultFolderCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Обработка команды назначения текущей папки папкой по умолчанию.
        /// </summary>
        private void SetFolderAsDefaultFolderCommand()
        {
            // This is the reverse of SelectDefaultFolderCommand: the matching entry's Path is
            // overwritten in place.
            var defaultFolder = ProjectsDefaultFolder.FirstOrDefault(c => ProjectInfo.ProjectType.Is(c.ProjectType));
            if (defaultFolder != null)
            {
                // The array itself is not replaced, so neither the dependency property callback
                // nor PropertyChanged runs for ProjectsDefaultFolder.
                defaultFolder.Path = ProjectsCurrentLocation;
            }
        }

        /// <summary>
        /// Команда закрытия диалога сохранения проекта.
        /// </summary>
        private static void CloseCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // This is a direct cast, so the handler requires the sender to be the dialog, unlike
            // the as-casts in the other handlers.
            var wrk = (SaveProjectDialog)sender;
            wrk.Close();
        }
        
        /// <summary>
        /// Закрыть диалог сохранения.
        /// </summary>
        public void Close()
        {
            var window = Window.GetWindow(this);
            // Only a hosting SaveProjectWindow is closed; inside any other window, or with no
            // window at all, the call does nothing.
            if(window is SaveProjectWindow)
            {
                window.Close();
            }
        }

        /// <summary>
        /// Инициализация команд диалога сохранения проекта.
        /// </summary>
        public void InitializeProjectCommands()
        {
            // The bindings are attached to this control, so commands raised by elements inside its
            // template route here with the dialog as sender; calling this method again adds a
            // second set of bindings.
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Save, SaveCommand_Executed, this.SaveCommand_CanExecute));
            this.CommandBindings.Add(new CommandBinding(FileCommands.SelectFolder, SelectFolderCommand_Executed, this.SelectFolderCommand_CanExecute));
            this.CommandBindings.Add(new CommandBinding(FileCommands.SetDefaultFolder, SetDefaultFolderCommand_Executed, this.SetDefaultFolderCommand_CanExecute));
            this.CommandBindings.Add(new CommandBinding(FileCommands.SetFolderAsDefaultFolder, SetFolderAsDefaultFolderCommand_Executed, this.SetFolderAsDefaultFolderCommand_CanExecute));
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Close, CloseCommand_Executed));
        }

        /// <summary>
        /// Инициализирует неявный экземпляр класса SaveProjectDialog.
        /// </summary>
        static SaveProjectDialog()
        {
            // Tells WPF to find the control template in the theme style keyed by the
            // SaveProjectDialog type.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SaveProjectDialog), new FrameworkPropertyMetadata(typeof(SaveProjectDialog)));
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса SaveProjectDialog.
        /// </summary>
        public SaveProjectDialog()
        {
            this.InitializeProjectCommands();

            // The store type is set before ProjectInfo so that assigning ProjectInfo copies it in
            // through the callback; it is null if no store types are registered.
            ProjectStoreType = TypesManager.Instance.StoreTypes.FirstOrDefault();
            // ProjectsCurrentLocation is still null at this point, so the new ProjectInfo starts
            // with a null location until a folder is chosen.
            ProjectInfo = new ProjectInfo{ ProjectLocation = this.ProjectsCurrentLocation, TypeName = TypesManager.Instance.DefaultProjectType.TypeName };
        }

        public StoreType ProjectStoreType
        {
            get
            {
                return (StoreType) GetValue(ProjectStoreTypeProperty);
            }
            set
            {
                SetValue(ProjectStoreTypeProperty, value);
            }
        }

        /// <summary>
        /// It is registered with the shared callback like the other properties, so changing it
        /// updates ProjectInfo.StoreType.
        /// </summary>
        public static DependencyProperty ProjectStoreTypeProperty = DependencyProperty.Register(
            "ProjectStoreType", typeof(StoreType), typeof(SaveProjectDialog), new PropertyMetadata(OnPropertyChanged));

        /// <summary>
        /// Событие изменения свойств.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Уведомляет клиентов о том, что значение свойства изменилось.
        /// </summary>
        protected void NotifyPropertyChanged(String info)
        {
            // Does nothing when no handler is subscribed.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
    }
}
