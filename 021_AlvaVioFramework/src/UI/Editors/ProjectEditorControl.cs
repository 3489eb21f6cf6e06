/*
 * Hosts a project editor in WPF. The constructor binds the editor's routed commands (open, go to,
 * add, delete, previous/next selection, watches) to static handlers. Each handler casts the sender
 * back to this control and takes its target item from the command parameter or from the
 * DataContext of the element that raised the command. The Project dependency property carries the
 * editor's state: changing it drops the cached selection service, disposes the previous project,
 * moves event subscriptions to the new one, applies the undo limit and queues a library version
 * check. That check collects library references needing a refresh and either updates them at once
 * or shows the update window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using ICSharpCode.AvalonEdit.CodeCompletion;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Library.Property;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement;
using AlvaVio.Framework.Core.Services.Item.Library;
using AlvaVio.Framework.Core.Services.Project.ProjectCache;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.DbStore.Services.Item.Library;
using AlvaVio.Framework.ProjectEditorStarter;
using AlvaVio.Framework.UI.Services.Visual;
using AlvaVio.Framework.UI.Services.Visual.Document;
using AlvaVio.Framework.UI.Settings;
using AlvaVio.Library;
using AlvaVio.Framework.UI.Helpers;
using AlvaVio.Framework.Core.DataModel.Instances.Events;
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.UI.Windows;
using System.ComponentModel;
using AlvaVio.Framework.UI.Controls;
using AlvaVio.Framework.Core.Services.Project.UndoRedo;
using AlvaVio.Framework.UI.Commands;
using AlvaVio.Framework.Core.Properties;

namespace AlvaVio.Framework.UI.Editors
{
    /// <summary>
    /// Implements INotifyPropertyChanged next to its dependency property, so a change of Project is
    /// also raised as PropertyChanged under the property's name.
    /// </summary>
    public class ProjectEditorControl : System.Windows.Controls.ContentControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Stays null until SelectionService finds a value; a null lookup result is not stored, so
        /// later reads try the lookup again.
        /// </summary>
        private SelectionService _selectionService;

        public ProjectEditorControl()
        {
            // The wait cursor covers construction and is put back to the default in the Loaded
            // handler.
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            Loaded += ProjectEditorControl_Loaded;

            // These bindings catch the routed commands as they bubble up from elements inside the
            // control, so every handler receives this control as sender.
            CommandBindings.Add(new CommandBinding(EditorCommands.OpenDocCommand, OpenCommand_Executed, OpenCommand_CanExecute));
            CommandBindings.Add(new CommandBinding(EditorCommands.GotoDocCommand, GotoDocCommand_Executed, GotoDocCommand_CanExecute));
            CommandBindings.Add(new CommandBinding(EditorCommands.AddDocCommand, AddCommand_Executed, AddCommand_CanExecute));
            CommandBindings.Add(new CommandBinding(EditorCommands.DeleteDocCommand, DeleteCommand_Executed, DeleteCommand_CanExecute));

            CommandBindings.Add(new CommandBinding(EditorCommands.PrevSelectionCommand, PrevSelectionCommand_Executed, PrevSelectionCommand_CanExecute));
            CommandBindings.Add(new CommandBinding(EditorCommands.NextSelectionCommand, NextSelectionCommand_Executed, NextSelectionCommand_CanExecute));

            // No CanExecute handler is given, so while this binding handles the query WPF reports
            // the watches command as executable.
            CommandBindings.Add(new CommandBinding(EditorCommands.OpenWatchesCommand, OpenWatches_Executed));
        }

        /// <summary>
        /// Null when the DataContext is not a VisualInstance or offers no HostService; then OpenDoc
        /// and GotoDoc return true without opening or navigating, and the open command stays
        /// disabled.
        /// </summary>
        public HostService HostService
        {
            get
            {
                // Если внешний вид является экземпляром элемента конфигурации
                return (DataContext as VisualInstance)?.GetService<HostService>();
            }
        }

        public SelectionService SelectionService
        {
            get
            {
                // Looked up from Project on first access and cached once a value is found, until the project changes.
                return _selectionService ??
                       (_selectionService = Project?.GetService<SelectionService>());
            }
        }

        #region Static methods

        /// <summary>
        /// Returns a new collection on each call; it is empty when project is null, when the cache
        /// service is missing or when no LibraryRoot child exists. The candidates are the ungrouped
        /// children of LibraryRoot. Each one whose LibraryReferenceService reports NeedRefresh is
        /// added pre-selected, with its last refreshed version and the newer version that
        /// NeedRefresh gives out.
        /// </summary>
        public static ObservableCollection<LibraryItemUpdateWrap> GetLibrariesToUpdate(ProjectInstance project)
        {
            ObservableCollection<LibraryItemUpdateWrap> libsForUpdate = new ObservableCollection<LibraryItemUpdateWrap>();

            if (project == null)
            {
                return libsForUpdate;
            }

            // The cache service is only tested for presence; nothing below reads it.
            ProjectCacheService store = project.GetService<ProjectCacheService>();
            if (store != null)
            {
                List<ItemInstance> libsParents = new List<ItemInstance>();
                ItemInstance libroot = (ItemInstance)project.RootItem.FindChildByRefName("LibraryRoot");
                if (libroot != null)
                {
                    libsParents.AddRange(libroot.UngroupedChilds);
                }

                foreach (ItemInstance inst in libsParents)
                {
                    LibraryReferenceService libModel = inst.GetService<LibraryReferenceService>();
                    string version;

                    if (libModel != null && libModel.NeedRefresh(out version))
                    {
                        libsForUpdate.Add(new LibraryItemUpdateWrap { Instance = inst, IsSelected = true, NewVersion = version, Version = libModel.LastRefreshVersion });
                    }
                }
            }
            return libsForUpdate;
        }

        /// <summary>
        /// Loads the result of GetLibrariesToUpdate into the shared UpdateLibrariesWindow, but only
        /// when something needs a refresh. An existing Source is cleared and refilled in place, so
        /// anything holding that collection sees the new items; otherwise the new list becomes the
        /// Source. With ForceUpdate set, the libraries are updated without showing the window. The
        /// returned list is always the one computed here, even when its items were copied into an
        /// older Source.
        /// </summary>
        internal static ObservableCollection<LibraryItemUpdateWrap> CheckLibrariesVersion(ProjectInstance project, Window winown)
        {
            ObservableCollection<LibraryItemUpdateWrap> libsForUpdate = GetLibrariesToUpdate(project);
            if (libsForUpdate.Count != 0)
            {
                UpdateLibrariesWindow winLoader = UpdateLibrariesWindow.Instance;
                if (winLoader.Source != null)
                {
                    winLoader.Source.Clear();
                    foreach (LibraryItemUpdateWrap wrap in libsForUpdate)
                    {
                        winLoader.Source.Add(wrap);
                    }
                }
                else
                {
                    winLoader.Source = libsForUpdate;
                }

                if (UpdateLibrariesWindow.ForceUpdate)
                {
                    winLoader.UpadateLibraries();
                }
                else
                {
                    // If setting Owner fails, the failure is traced and ignored, and the window
                    // still opens.
                    try { winLoader.Owner = winown; }
                    catch (Exception ex)
                    {
                        TimedTrace.WriteException(false, ex);
                    }
                    // Nothing is shown when no IUIService is registered.
                    var uiService = SystemServices.Instance.GetService<IUIService>();
                    if (uiService != null)
                    {
                        uiService.OpenWindow(winLoader, false, null, null, false);
                    }
                }
            }
            return libsForUpdate;
        }
        #endregion

        /// <summary>
        /// Shows the shared ResetDefaultsWindow modally, passing HostService as its host (which may
        /// be null), and blocks until the dialog closes.
        /// </summary>
        public void ResetDefaults(Window winown, string projectName)
        {
            ResetDefaultsWindow resetWindow = ResetDefaultsWindow.Instance;
            resetWindow.Owner = winown;
            resetWindow.Host = HostService;
            resetWindow.ProjectName = projectName;
            resetWindow.ShowDialog();
        }

        void sd(object sender, KeyboardFocusChangedEventArgs e)
        {
        }

        /// <summary>
        /// Runs once, because the handler removes itself; a later Loaded event, which WPF can raise
        /// again, does not reset the cursor or move focus a second time. Focus goes to the
        /// enclosing ProjectEditorWindow, if there is one, so keyboard input starts at that window.
        /// </summary>
        private void ProjectEditorControl_Loaded(object sender, RoutedEventArgs e)
        {
            Loaded -= ProjectEditorControl_Loaded;
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;

            Keyboard.AddGotKeyboardFocusHandler(this, sd);

            ProjectEditorWindow wnd = this.FindAncestor<ProjectEditorWindow>();
            if (wnd != null)
            {
                wnd.Focus();
                Keyboard.Focus(wnd);
            }
        }

        /// <summary>
        /// Enabled for any FrameworkElement source without looking at its DataContext; GotoDoc
        /// later returns false when that DataContext is not an ItemInstance.
        /// </summary>
        static void GotoDocCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            ProjectEditorControl target = sender as ProjectEditorControl;
            if (target != null)
            {
                FrameworkElement element = e.OriginalSource as FrameworkElement;
                if (element != null)
                {
                    e.CanExecute = true;
                    return;
                }
            }

            e.CanExecute = false;
        }

        static void GotoDocCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ProjectEditorControl target = sender as ProjectEditorControl;
            if (target != null)
            {
                FrameworkElement element = e.OriginalSource as FrameworkElement;
                if (element != null)
                {
                    // Navigation is requested, so the selection moves to the item when a
                    // HostService exists.
                    target.GotoDoc(element.DataContext as ItemInstance, true);
                }
            }
        }

        static void OpenCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ProjectEditorControl target = sender as ProjectEditorControl;
            if (target != null)
            {
                FrameworkElement element = e.OriginalSource as FrameworkElement;
                if (element != null)
                {
                    target.OpenDoc(element.DataContext as ItemInstance, true);
                }
            }
        }

        /// <summary>
        /// CanExecute keeps its default false when Project is null or HostService is missing,
        /// because those paths return without setting it. Otherwise the item from the source's
        /// DataContext can be opened if DocumentService accepts it as a document or, failing that,
        /// if a DialogService is found for it. These are the same two routes OpenDoc uses to open
        /// an item.
        /// </summary>
        static void OpenCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            ProjectEditorControl target = sender as ProjectEditorControl;
            if (target != null)
            {
                FrameworkElement element = e.OriginalSource as FrameworkElement;
                if (element != null)
                {
                    if (element == null)
                    {
                        return;
                    }

                    ItemInstance inst = element.DataContext as ItemInstance;

                    if (target.Project == null)
                    {
                        return;
                    }
                    HostService hs = target.HostService;
                    if (hs != null)
                    {
                        bool canOpen = DocumentService.CanOpenDocument(inst, hs, true, false);
                        if (!canOpen)
                        {
                            DialogService ds = inst?.FindService<DialogService>(true);
                            if (ds != null)
                            {
                                canOpen = true;
                            }
                        }
                        e.CanExecute = canOpen;
                    }

                    return;
                }
            }

            e.CanExecute = false;
        }

        /// <summary>
        /// The Command is taken from the source element's Tag first and from the command parameter
        /// second; any Command enables the add, without checking the current selection.
        /// </summary>
        private static void AddCommand_CanExecute(Object sender, CanExecuteRoutedEventArgs e)
        {
            ProjectEditorControl target = sender as ProjectEditorControl;
            if (target != null)
            {
                FrameworkElement element = e.OriginalSource as FrameworkElement;
                var c = element?.Tag as Command ?? e.Parameter as Command;
                if (c != null)
                {
                    e.CanExecute = true;
                    return;
                }
            }

            e.CanExecute = false;
        }

        /// <summary>
        /// Adds items under the context source of the first selected object, inside one undo
        /// transaction. A ChildItemDef parameter creates a single item through AddItem, selects it
        /// and opens it. The transaction commits only when OpenDoc returns true, so a creation
        /// whose dialog is declined is undone. An InsertCommand parameter runs the command under
        /// its own name and selects every returned item.
        /// </summary>
        private static void AddCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ProjectEditorControl target = sender as ProjectEditorControl;
            if (target != null)
            {
                FrameworkElement element = e.OriginalSource as FrameworkElement;
                var c = element?.Tag as Command ?? e.Parameter as Command;
                if (c != null)
                {
                    // The context source is the item that receives new children; when it is null
                    // the command does nothing.
                    ItemInstance source = ContextEditor.GetContextSource(target.SelectionService.CurrentSelection.First);
                    if (source != null)
                    {
                        if (c.CommandParameter is ChildItemDef definition)
                        {
                            if (source.ManagementService.CanExecuteCommand("AddItem", definition))
                            {
                                using (Transaction _undo = source.ActionManager.CreateTransaction(""))
                                {
                                    if (source.ManagementService.ExecuteCommand("AddItem", definition) is ItemInstance inst)
                                    {
                                        // SyncTrees is forced on only for this selection change
                                        // and then restored, so the new item is selected with tree
                                        // synchronisation whatever the user's setting is.
                                        bool oldSync = ProjectEditorSettings.Instance.SyncTrees;
                                        ProjectEditorSettings.Instance.SyncTrees = true;
                                        target.SelectionService.SetSelectedComponents(new[] { inst });
                                        ProjectEditorSettings.Instance.SyncTrees = oldSync;

                                        if (target.OpenDoc(inst, false))
                                        {
                                            _undo.Commit();
                                            return;
                                        }
                                    }

                                    // Reached when no item was created or when OpenDoc returned
                                    // false; the rollback removes the added item.
                                    _undo.Rollback();
                                }
                            }
                        }
                        else
                        {
                            // The capability check passes null instead of the insert data, so it
                            // only asks whether adding is possible at all. The command that runs
                            // is whatever name the Command carries.
                            if (c.CommandParameter is ItemsManagementService.InsertCommand InsertData &&
                                source.ManagementService.CanExecuteCommand("AddItem", null))
                            {
                                using (Transaction _undo = source.ActionManager.CreateTransaction(""))
                                {
                                    if (source.ManagementService.ExecuteCommand(c.CommandName, c.CommandParameter) is IEnumerable<ItemInstance> result)
                                    {
                                        bool oldSync = ProjectEditorSettings.Instance.SyncTrees;
                                        ProjectEditorSettings.Instance.SyncTrees = true;
                                        target.SelectionService.SetSelectedComponents(result.ToArray());
                                        ProjectEditorSettings.Instance.SyncTrees = oldSync;

                                        // Commits whenever the command returns an item sequence,
                                        // even an empty one.
                                        _undo.Commit();
                                    }
                                    else
                                    {
                                        _undo.Rollback();
                                    }
                                }
                            }

                            // Selection listeners are notified on this branch even when nothing
                            // was inserted.
                            target.SelectionService.NotifySelectedObjects();
                        }
                    }
                }
            }
        }

        private static void PrevSelectionCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ProjectEditorControl target = sender as ProjectEditorControl;
            target?.SelectionService.SelectPrev();
        }

        /// <summary>
        /// When SelectionService is missing, CanExecute is not set and stays false; otherwise the
        /// selection service decides.
        /// </summary>
        private static void PrevSelectionCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            ProjectEditorControl target = sender as ProjectEditorControl;
            if (target?.SelectionService != null)
            {
                e.CanExecute = target.SelectionService.CanSelectPrev();
            }
        }

        private static void NextSelectionCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ProjectEditorControl target = sender as ProjectEditorControl;
            target?.SelectionService.SelectNext();
        }

        private static void NextSelectionCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            ProjectEditorControl target = sender as ProjectEditorControl;
            if (target?.SelectionService != null)
            {
                e.CanExecute = target.SelectionService.CanSelectNext();
            }
        }

        /// <summary>
        /// The watch service is fetched by key from the project's service table and called through
        /// dynamic, so EditWatches is bound at run time on whatever object is registered under that
        /// key.
        /// </summary>
        static void OpenWatches_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ProjectEditorControl PE = sender as ProjectEditorControl;
            dynamic clientWatches = PE.Project.Services["WatchService"];
            if (clientWatches != null)
            {
                clientWatches.EditWatches();
            }
        }

        /// <summary>
        /// An ItemInstance passed as the parameter takes precedence over the source element and
        /// ends the handler, even when that item is already disposed. Without a parameter, the
        /// DataContext of the element that raised the command is deleted. Deletion is handed to the
        /// item's management service under the name ApplicationCommands.Delete.
        /// </summary>
        private static void DeleteCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ProjectEditorControl target = sender as ProjectEditorControl;
            if (target != null)
            {
                ItemInstance parameter = e.Parameter as ItemInstance;
                if (parameter != null)
                {
                    if (!parameter.Disposed)
                    {
                        parameter.ManagementService.ExecuteCommand("ApplicationCommands.Delete", null);
                    }
                    return;
                }

                FrameworkElement element = e.OriginalSource as FrameworkElement;
                ItemInstance inst = element?.DataContext as ItemInstance;
                if (inst != null && !inst.Disposed)
                {
                    inst.ManagementService.ExecuteCommand("ApplicationCommands.Delete", null);
                }
            }
        }

        /// <summary>
        /// Follows the same precedence as the Executed handler: a parameter item can be deleted
        /// while it is not disposed, and any FrameworkElement source enables the command without a
        /// look at its DataContext.
        /// </summary>
        private static void DeleteCommand_CanExecute(Object sender, CanExecuteRoutedEventArgs e)
        {
            ProjectEditorControl target = sender as ProjectEditorControl;
            if (target != null)
            {
                ItemInstance parameter = e.Parameter as ItemInstance;
                if (parameter != null)
                {
                    e.CanExecute = !((ItemInstance)e.Parameter).Disposed;
                    return;
                }

                FrameworkElement element = e.OriginalSource as FrameworkElement;
                if (element != null)
                {
                    e.CanExecute = true;
                    return;
                }
            }

            e.CanExecute = false;
        }

        /// <summary>
        /// Returns false for a null item or a missing project and true otherwise, whether or not
        /// navigation took place; navigation needs both navigate and a HostService.
        /// </summary>
        bool GotoDoc(ItemInstance inst, bool navigate)
        {
            if (inst == null)
            {
                return false;
            }

            if (Project == null)
            {
                return false;
            }

            var hs = HostService;
            if (hs != null)
            {
                if (navigate)
                {
                    bool oldSync = ProjectEditorSettings.Instance.SyncTrees;
                    ProjectEditorSettings.Instance.SyncTrees = true;
                    // Goto gets a one-element array, with SyncTrees forced on only for the call,
                    // as in AddCommand_Executed.
                    SelectionService.Goto(new[] { inst });
                    ProjectEditorSettings.Instance.SyncTrees = oldSync;
                }

                return true;
            }

            return true;
        }

        /// <summary>
        /// Opens the item as a document through DocumentService. If that gives no visual, the
        /// DialogService found for the item edits it instead, and the dialog's answer becomes the
        /// result; with neither route available the result is still true. False comes back only for
        /// a null item, a missing project or a declined dialog, and AddCommand_Executed relies on
        /// this to choose between commit and rollback.
        /// </summary>
        private bool OpenDoc(ItemInstance inst, bool navigate)
        {
            if (inst == null)
            {
                return false;
            }

            if (Project == null)
            {
                return false;
            }

            HostService hs = HostService;
            if (hs != null)
            {
                VisualInstance osh = DocumentService.OpenDocument(inst, hs, true, false);
                if (osh == null)
                {
                    DialogService ds = inst.FindService<DialogService>(true);
                    bool result = true;
                    if (ds != null)
                    {
                        result = ds.EditDialog(inst, null);
                    }
                    return result;
                }
            }

            return true;
        }

        #region - DependencyProperties -
        
        /// <summary>
        /// Assigning a different value disposes the project held before, through OnProjectChanged.
        /// </summary>
        public ProjectInstance Project
        {
            get { return (ProjectInstance)GetValue(ProjectProperty); }
            set { SetValue(ProjectProperty, value); }
        }
        /// <summary>
        /// Registered with a change callback and no default value, so the property starts as null.
        /// </summary>
        public static DependencyProperty ProjectProperty =
            DependencyProperty.Register("Project", typeof(ProjectInstance), typeof(ProjectEditorControl), new PropertyMetadata(OnProjectChanged));

        /// <summary>
        /// Runs on every change of Project, including a change to null. The old project is disposed
        /// only when it has a StoreInstance, while event handlers are detached from any old value.
        /// </summary>
        protected static void OnProjectChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ProjectEditorControl target = (ProjectEditorControl)d;
            // the window keeps its editor when another project opens in it: the selection is the new project's
            target._selectionService = null;
            // For a project never saved or opened read-only, the directory containing its per-user
            // settings file is deleted with all its contents before the project is disposed.
            ProjectInstance oldProj = e.OldValue as ProjectInstance;
            if (oldProj?.StoreInstance != null)
            {
                StoreService oldStoreService = oldProj.StoreProjectService;
                if (oldStoreService.IsNewUnSavedProject || oldStoreService.OpenedAsReadOnly)
                {
                    var projectHome = Path.GetDirectoryName(EnvironmentHelper.GetProjectUserSettingsPath(oldProj.Name));
                    if (Directory.Exists(projectHome))
                    {
                        Directory.Delete(projectHome, true);
                    }
                }

                oldProj.Dispose();
            }
            ProjectInstance oldProject = e.OldValue as ProjectInstance;
            if (oldProject != null)
            {
                oldProject.ProjectCorruptedException -= target.ProjectEditorWindow_ProjectCorruptedException;
                oldProject.PropertyChanged -= target.Instance_PropertyChanged;
            }

            ProjectInstance project = e.NewValue as ProjectInstance;
            if (project != null)
            {
                // Removing the handler before adding it keeps a single subscription if the same
                // project instance is attached again.
                project.ProjectCorruptedException -= target.ProjectEditorWindow_ProjectCorruptedException;
                project.ProjectCorruptedException += target.ProjectEditorWindow_ProjectCorruptedException;
                MemoryService ms = SystemServices.Instance.GetService<MemoryService>();
                if (ms != null)
                {
                    ms.Project = project;
                }

                IUIService svc = project.GetService<IUIService>();
                // The version check is deferred through LazyInvoke instead of running inside the
                // property change; it reads Project at the moment it runs.
                svc.LazyInvoke(() => target.CheckLibraries());

                project.PropertyChanged -= target.Instance_PropertyChanged;
                project.PropertyChanged += target.Instance_PropertyChanged;
                // The undo limit is applied here and again whenever the project reports a
                // MaxUndoSize change.
                project.ActionManager.HistoryMaxSize = ProjectEditorSettings.Instance.MaxUndoSize;
            }

            // Raised after all the wiring, so PropertyChanged listeners see the project fully set
            // up.
            target.NotifyPropertyChanged(e.Property.Name);
        }

        private void CheckLibraries()
        {
            // Uses the current Project and the owner window of this control; the returned list is
            // discarded.
            CheckLibrariesVersion(Project, ProjectHelper.GetOwnerWindow(this));
        }

        /// <summary>
        /// A change named MaxUndoSize on the project re-reads the limit from the editor settings,
        /// not from the sender.
        /// </summary>
        void Instance_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "MaxUndoSize" && Project != null)
            {
                Project.ActionManager.HistoryMaxSize = ProjectEditorSettings.Instance.MaxUndoSize;
            }
        }

        #endregion - DependencyProperties -

        /// <summary>
        /// Posting to this control's dispatcher shows the modal error window on the UI thread,
        /// outside the call that raised the event. The window is owned by the main window when that
        /// is a ProjectEditorWindow and otherwise has no owner.
        /// </summary>
        private void ProjectEditorWindow_ProjectCorruptedException(object sender, NotifyProjectCorruptedEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                var winown = Application.Current.MainWindow as ProjectEditorWindow;
                var wnd = new CriticalErrorWindow { Owner = winown, el = winown, Project = Project };
                wnd.ShowDialog();
            }));
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// A change callback for dependency properties that passes the change on as PropertyChanged
        /// under the property's registered name.
        /// </summary>
        protected static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ProjectEditorControl target = (ProjectEditorControl)d;
            target.NotifyPropertyChanged(e.Property.Name);
        }

        protected void NotifyPropertyChanged(string s)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(s));
        }

        #endregion INotifyPropertyChanged Members

        /// <summary>
        /// Points the default style key at this type, so the control takes its template from a
        /// theme style keyed by ProjectEditorControl.
        /// </summary>
        static ProjectEditorControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ProjectEditorControl), new FrameworkPropertyMetadata(typeof(ProjectEditorControl)));
        }
    }
}
