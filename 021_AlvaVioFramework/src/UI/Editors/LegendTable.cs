/*
 * Shows a legend inspector built on TableControl, whose template provides a list part named
 * PART_ListView that may be a TreeList, TreeListBox, DataGrid or ListBox. OnApplyTemplate
 * subscribes to that control's selection changes and keeps it in oldIcControl. The selection
 * handlers copy the control's selection into IsSelected on ItemInstance objects or tree nodes, and
 * clear the project's SelectionService when nothing is left selected. The static constructor
 * registers three class-wide routed commands, insert, delete and edit; their static handlers reach
 * the table through the sender and read the project's SelectionService through the DataContext.
 * Views and groupings come from GridStyle and GroupStyle instead of a resource lookup by name.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using AlvaVio.Framework.Core;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Framework.UI.Controls.AsyncControls;
using AlvaVio.Framework.UI.Controls.TreeListView;
using AlvaVio.Framework.UI.Dialogs;
using AlvaVio.Framework.UI.Properties;
using AlvaVio.Framework.UI.Services;
using AlvaVio.Framework.UI.Tables;
using AlvaVio.Library.CustomControls;
using AlvaVio.Library.Property;
using TextBox = System.Windows.Controls.TextBox;

namespace AlvaVio.Framework.UI.Editors
{
    /// <summary>
    /// Делает из наследника контрола инспектора легенды
    /// </summary>
    public class LegendTable : TableControl<LegendTable>
    {
        /// <summary>
        /// These properties are registered without metadata, so IsSimple and SortOn default to
        /// false and the other properties to null.
        /// </summary>
        public static DependencyProperty IsSimpleProperty =
            DependencyProperty.Register(nameof(IsSimple), typeof(bool),
            typeof(LegendTable));
        public static DependencyProperty SortOnProperty =
            DependencyProperty.Register(nameof(SortOn), typeof(bool),
            typeof(LegendTable));

        /// <summary>
        /// GetView returns this value whatever view name is asked for.
        /// </summary>
        public static DependencyProperty GridStyleProperty =
            DependencyProperty.Register(nameof(GridStyle), typeof(ViewBase),
            typeof(LegendTable));

        /// <summary>
        /// GetGroup returns this value whatever group name is asked for.
        /// </summary>
        public static DependencyProperty GroupStyleProperty =
            DependencyProperty.Register(nameof(GroupStyle), typeof(CollectionViewSource),
            typeof(LegendTable));

        public static DependencyProperty ToolBarTemplateProperty =
            DependencyProperty.Register(nameof(ToolBarTemplate), typeof(DataTemplate),
            typeof(LegendTable));

        /// <summary>
        /// Коллекция текущих выбранных компонентов
        /// </summary>
        public static DependencyProperty CurrentSelectionProperty =
            DependencyProperty.Register(
                "CurrentSelection",
                typeof(object),
                typeof(LegendTable),
                new PropertyMetadata(OnCurrentSelectionChanged));

        /// <summary>
        /// InitializeStaticCommands assigns these fields, and the public InsertCommand,
        /// DeleteCommand and EditCommand properties expose them. Each call to that public method
        /// replaces them with new command objects and registers another class binding.
        /// </summary>
        private static RoutedCommand insertCommand;
        private static RoutedCommand deleteCommand;
        private static RoutedCommand editCommand;

        /// <summary>
        /// Происходит при изменении коллекции выделенных объектов.
        /// </summary>
        private static void OnCurrentSelectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

        }

        static LegendTable()
        {
            // Makes WPF take the theme style keyed by LegendTable for this control.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LegendTable),
                new FrameworkPropertyMetadata(typeof(LegendTable)));
            // A static constructor runs once per application domain, so all LegendTable instances
            // share the same commands and class bindings.
            InitializeStaticCommands();
        }
        /// <summary>
        ///     Инициализирует статические поля класса.
        /// </summary>
        public static void InitializeStaticCommands()
        {
            insertCommand = new RoutedCommand("InsertCommand", typeof(LegendTable));
            // A class binding applies to every LegendTable. That is why the handlers are static
            // and find their table or item through the sender or the event's source.
            CommandManager.RegisterClassCommandBinding(
                typeof(LegendTable),
                new CommandBinding(InsertCommand, InsertCommand_Executed, CanInsertCommand));

            deleteCommand = new RoutedCommand("DeleteCommand", typeof(LegendTable));
            CommandManager.RegisterClassCommandBinding(
                typeof(LegendTable),
                new CommandBinding(DeleteCommand, DeleteCommand_Executed, CanDeleteCommand));

            editCommand = new RoutedCommand("EditCommand", typeof(LegendTable));
            CommandManager.RegisterClassCommandBinding(
                typeof(LegendTable),
                new CommandBinding(EditCommand,EditCommand_Executed, CanEditCommand));
        }
        #region Insert command

        private static void InsertCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The command parameter is used as the parent item when it is an ItemInstance.
            // Otherwise the code falls back to the ItemInstance of the VisualInstance that is the
            // DataContext of the element that raised the command.
            FrameworkElement tbl = e.OriginalSource as FrameworkElement;
            ItemInstance par = e.Parameter as ItemInstance;
            if (par == null)
            {
                VisualInstance ctrl = tbl?.DataContext as VisualInstance;
                if (ctrl != null)
                    par = ctrl.ItemInstance;
            }
            var addSubCommands = AddMenuHelper.GetAddSubCommands(par);
            // If there is exactly one add subcommand, it runs at once. For any other count, a new
            // context menu is filled by AddMenuHelper and opened so the user can choose.
            if (addSubCommands.Count == 1)
            {
                AddMenuHelper.ExecAddCom(addSubCommands[0], par);
                return;
            }
            ContextMenu menu = new ContextMenu();
            AddMenuHelper.FillSubCommands(par, menu.Items, addSubCommands);
            menu.IsOpen = true;
        }

        /// <summary>
        /// Finds the parent the same way as InsertCommand_Executed. CanExecute keeps its incoming
        /// value, false by default, when no FrameworkElement raised the event or the parent is
        /// disposed.
        /// </summary>
        private static void CanInsertCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            var proxy = e.OriginalSource as FrameworkElement;
            if (proxy == null)
                return;
            var par = e.Parameter as ItemInstance;
            if (par == null)
            {
                var ctrl = proxy.DataContext as VisualInstance;
                if (ctrl != null)
                    par = ctrl.ItemInstance;
            }
            if (par != null)
            {
                if (par.Disposed)
                    return;
                // Enables the command if any non-null add subcommand can run. The loop does not
                // stop at the first match. With an empty list or no match, the incoming value
                // stays.
                var itemCommands = par.ManagementService.GetAddSubcommands();
                foreach (var com in itemCommands)
                {
                    if(com==null)
                        continue;
                    if (par.ManagementService.CanExecuteCommand(com.CommandName, com.CommandParameter))
                        e.CanExecute = true;
                }
                return;
            }
            // Reached only when no parent item could be found.
            e.CanExecute = false;
        }
        /// <summary>
        /// Команда "Вставить"
        /// </summary>
        public static RoutedCommand InsertCommand => insertCommand;
        #endregion

        #region Delete command

        /// <summary>
        /// Deletes each deletable selected item. After each deletion the selection moves to a
        /// nearby item, so something stays selected.
        /// </summary>
        private static void DeleteCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var tree = sender as LegendTable;
            var sel = tree?.SelectionService.CurrentSelection;
            if (sel != null)
            {
                // ToArray takes a snapshot, so the loop walks the selection as it was before any
                // deletion or reselection.
                foreach (var icItem in sel.ToArray())
                {
                    if (icItem.ManagementService.CanDelete())
                    {
                        ItemInstance par = icItem.Parent;
                        // The index is read before Delete so the same slot can be reselected
                        // afterwards. If the child has been removed from OrderedChilds, deleting
                        // index 2 of five leaves four, and index 2 then points at the former
                        // fourth child. Deleting index 4 of five leaves Count 4, and idx is
                        // clamped to 3.
                        int idx = par.OrderedChilds.IndexOf(icItem);
                        icItem.ManagementService.Delete(false);
                        if (idx != 0)
                        {
                            if (idx > par.OrderedChilds.Count - 1)
                            {
                                idx = par.OrderedChilds.Count - 1;
                            }
                            tree.SelectionService.SetSelectedComponents(new[] { par.OrderedChilds[idx] });
                        }
                        else
                        {
                            // If the deleted item was the first child, at index 0, the parent is
                            // selected instead of a sibling.
                            tree.SelectionService.SetSelectedComponents(new[] { par });
                        }
                    }
                }
            }
        }

        private static void CanDeleteCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            // Starts as false and becomes true only when at least one selected item has a
            // management service, allows deletion and is shown in the attached list control. The
            // first such item ends the search.
            e.CanExecute = false;
            var tree = sender as LegendTable;
            var sel = tree?.SelectionService?.CurrentSelection;
            if (sel != null)
            {
                foreach (var icItem in sel.ToArray())
                {
                    if (icItem.ManagementService != null && icItem.ManagementService.CanDelete()&& tree.HasSelectionInList(icItem))
                    {
                        e.CanExecute = true;
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Команда "Удалить"
        /// </summary>
        public static RoutedCommand DeleteCommand => deleteCommand;
        #endregion

        #region Edit command
        private static void EditCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var tree = sender as LegendTable;
            var sel = tree.SelectionService.CurrentSelection;
            // Opens the edit dialog for each item of a snapshot of the current selection, one
            // after another.
            foreach (var icItem in sel.ToArray())
            {
                VisualElementEditService.EditItemInDialog(icItem, null);
            }
        }

        private static void CanEditCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            var tree = sender as LegendTable;
            var sel = tree?.SelectionService?.CurrentSelection;
            // FirstOrDefault rules out both a missing and an empty selection, and also a selection
            // whose first element is null.
            if (sel?.FirstOrDefault() != null)
            {
                foreach (var icItem in sel.ToArray())
                {
                    // The command needs an item that can be edited in a dialog and that also
                    // appears in the attached list control.
                    if (VisualElementEditService.CanEditItemInDialog(icItem, null) && tree.HasSelectionInList(icItem))
                    {
                        e.CanExecute = true;
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Команда "Редактировать"
        /// </summary>
        public static RoutedCommand EditCommand => editCommand;
        #endregion.
        /// <summary>
        /// Находится ли выделенный объект в списке
        /// </summary> 
        private bool HasSelectionInList(ItemInstance inst)
        {
            // Searches the control saved by OnApplyTemplate. In a TreeList or TreeListBox, the
            // TreeListViewNode items are matched through their Tag. In a DataGrid or ListBox, the
            // ItemInstance items are compared directly. Only items the control currently holds
            // count. Returns false if no control is attached or it is of another type.
            if (oldIcControl != null)
            {
                var treeListView = oldIcControl as TreeList;
                if (treeListView != null)
                {
                    foreach (var item in treeListView.Items.OfType<TreeListViewNode>())
                    {
                        // Tag is typed object, so this is a reference comparison with the
                        // instance.
                        if (item.Tag == inst)
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    var treeListBox = oldIcControl as TreeListBox;
                    if (treeListBox != null)
                    {
                        foreach (var item in treeListBox.Items.OfType<TreeListViewNode>())
                        {
                            if (item.Tag == inst)
                            {
                                return true;
                            }
                        }
                    }
                    else
                    {
                        var dataGrid = oldIcControl as DataGrid;
                        if (dataGrid != null)
                        {
                            foreach (var item in dataGrid.Items.OfType<ItemInstance>())
                            {
                                if (item == inst)
                                {
                                    return true;
                                }
                            }
                        }
                        else
                        {
                            var listBox = oldIcControl as ListBox;
                            if (listBox != null)
                            {
                                foreach (var item in listBox.Items.OfType<ItemInstance>())
                                {
                                    if (item == inst)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// True only while one of the selection-change handlers is running.
        /// </summary>
        bool internalChange;
        /// <summary>
        /// The PART_ListView element from the last applied template. It is kept so its selection
        /// handler can be removed when the template changes or the table is disposed.
        /// </summary>
        FrameworkElement oldIcControl;

        public LegendTable()
        {
            Settings.RenamableHeaders = false;
            Settings.MultiSort = false;
            // Uses the same settings as the other editor tables: fixed headers, single-column
            // sorting and ItemInstanceComparer.
            defaultComparer = new ItemInstanceComparer();
        }

        public override void Dispose()
        {
            // Base cleanup runs first, then the list control's selection handler is removed.
            base.Dispose();
            Detach(oldIcControl);
        }

        /// <summary>
        /// The parameter hides the field of the same name. The type checks run in the same order as
        /// in OnApplyTemplate, so the handler removed is the same one that was added.
        /// </summary>
        private void Detach(FrameworkElement oldIcControl)
        {
            if (oldIcControl == null)
                return;
            if (oldIcControl != null)
            {
                var treeListView = oldIcControl as TreeList;
                var treeListBox = oldIcControl as TreeListBox;
                var dataGrid = oldIcControl as DataGrid;
                var listBox = oldIcControl as ListBox;
                if (treeListView != null)
                {
                    treeListView.SelectionChanged -= TreeList_SelectionChanged;
                }
                else if (treeListBox != null)
                {
                    treeListBox.SelectionChanged -= TreeList_SelectionChanged;
                }
                else if (dataGrid != null)
                {
                    dataGrid.SelectionChanged -= DataGrid_SelectionChanged;
                }
                else if (listBox != null)
                {
                    listBox.SelectionChanged -= Listbox_SelectionChanged;
                }
            }
        }
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The control from the previous template is unhooked before the new one is hooked, so
            // after re-templating only one list control sends selection changes to this table.
            FrameworkElement icControl = GetTemplateChild(@"PART_ListView") as FrameworkElement;
            Detach(oldIcControl);
            var treeListView = icControl as TreeList;
            var treeListBox = icControl as TreeListBox;
            var dataGrid = icControl as DataGrid;
            var listBox = icControl as ListBox;
            if (treeListView != null)
            {
                // TreeList and TreeListBox share one handler, because both kinds of control treat
                // their items as TreeListViewNode objects.
                treeListView.SelectionChanged += TreeList_SelectionChanged;
                treeListView.SelectedItems.Clear();
            }
            else if (treeListBox != null)
            {
                treeListBox.SelectionChanged += TreeList_SelectionChanged;
                treeListBox.SelectedItems.Clear();
            }
            else if (dataGrid != null)
            {
                dataGrid.SelectionChanged += DataGrid_SelectionChanged;
                // Clearing after subscribing means any items still selected pass through the
                // handler as removed items, and their IsSelected flags are reset.
                dataGrid.SelectedItems.Clear();
            }
            else if (listBox != null)
            {
                listBox.SelectionChanged += Listbox_SelectionChanged;
                listBox.SelectedItems.Clear();
            }
            // Saved even when null or of an unsupported type. In that case HasSelectionInList
            // finds nothing and Detach does nothing.
            oldIcControl = icControl;
        }

        /// <summary>
        /// Сервис выделения
        /// </summary>
        public SelectionService SelectionService
        {
            get
            {
                // Returns null when the DataContext is not a VisualInstance, or when it or its
                // project is missing or disposed. Otherwise it returns the project's
                // SelectionService.
                var instancebase = DataContext as VisualInstance;
                if (instancebase == null || instancebase.Disposed)
                    return null;
                if (instancebase.ProjectInstance == null || instancebase.ProjectInstance.Disposed)
                    return null;
                return instancebase?.ProjectInstance?.GetService<SelectionService>();
            }
        }

        private void Listbox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Copies the ListBox selection into ItemInstance.IsSelected. Removed items are cleared
            // before added items are set, so an item listed in both ends up selected.
            internalChange = true;
            var icControl = sender as ListBox;
            // If the sender is not a ListBox, icControl is null and the comparison is false, so
            // the project selection is left alone.
            if (icControl?.SelectedItems.Count == 0)
            {
                // When the control has nothing selected, the whole project selection is cleared
                // before the flags are updated.
                SelectionService?.ClearSelection();
            }
            foreach (var item in e.RemovedItems)
            {
                var icItem = item as ItemInstance;
                if (icItem != null)
                {
                    icItem.IsSelected = false;
                }
            }
            foreach (var item in e.AddedItems)
            {
                var icItem = item as ItemInstance;
                if (icItem != null)
                {
                    icItem.IsSelected = true;
                }
            }
            internalChange = false;
        }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Does the same as Listbox_SelectionChanged for a DataGrid. Rows that are not
            // ItemInstance objects are skipped.
            internalChange = true;
            var icControl = sender as DataGrid;
            if (icControl?.SelectedItems.Count == 0)
            {
                SelectionService?.ClearSelection();
            }
            foreach (var item in e.RemovedItems)
            {
                var icItem = item as ItemInstance;
                if (icItem != null)
                {
                    icItem.IsSelected = false;
                }
            }
            foreach (var item in e.AddedItems)
            {
                var icItem = item as ItemInstance;
                if (icItem != null)
                {
                    icItem.IsSelected = true;
                }
            }
            internalChange = false;
        }

        private void TreeList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Handles both tree controls. First, the empty-selection check runs for whichever of
            // TreeList or TreeListBox sent the event.
            internalChange = true;
            var treeListView = sender as TreeList;
            if (treeListView != null)
            {
                if ((treeListView as TreeList)?.SelectedItems.Count == 0)
                {
                    SelectionService?.ClearSelection();
                }
            }
            else
            {
                var treeListBox = sender as TreeListBox;
                if (treeListBox != null)
                {
                    if ((treeListBox as TreeListBox)?.SelectedItems.Count == 0)
                    {
                        SelectionService?.ClearSelection();
                    }
                }
            }
            // Each changed node gets IsSelected, and so does the ItemInstance in its Tag if there
            // is one. Clearing runs before setting.
            foreach (var item in e.RemovedItems)
            {
                var icItem = item as TreeListViewNode;
                if (icItem != null)
                {
                    icItem.IsSelected = false;
                    var icItemTi = icItem.Tag as ItemInstance;
                    if (icItemTi != null)
                    {
                        icItemTi.IsSelected = false;
                    }
                }
            }
            foreach (var item in e.AddedItems)
            {
                var icItem = item as TreeListViewNode;
                if (icItem != null)
                {
                    icItem.IsSelected = true;
                    var icItemTi = icItem.Tag as ItemInstance;
                    if (icItemTi != null)
                    {
                        icItemTi.IsSelected = true;
                    }
                }
            }
            internalChange = false;
        }

        /// <summary>
        /// CLR wrapper for IsSimpleProperty. Values set from XAML or styles go straight to the
        /// dependency property, not through this accessor.
        /// </summary>
        public bool IsSimple
        {
            get { return (bool)GetValue(IsSimpleProperty); }
            set { SetValue(IsSimpleProperty, value); }
        }

        public bool SortOn
        {
            get { return (bool)GetValue(SortOnProperty); }
            set { SetValue(SortOnProperty, value); }
        }

        public ViewBase GridStyle
        {
            get { return (ViewBase)GetValue(GridStyleProperty); }
            set { SetValue(GridStyleProperty, value); }
        }
        public CollectionViewSource GroupStyle
        {
            get { return (CollectionViewSource)GetValue(GroupStyleProperty); }
            set { SetValue(GroupStyleProperty, value); }
        }

        public DataTemplate ToolBarTemplate
        {
            get { return (DataTemplate)GetValue(ToolBarTemplateProperty); }
            set { SetValue(ToolBarTemplateProperty, value); }
        }

        /// <summary>
        /// Выбранные объекты
        /// </summary>
        public object CurrentSelection
        {
            // Registered as object, so any value is accepted. Its change callback is
            // OnCurrentSelectionChanged.
            get { return GetValue(CurrentSelectionProperty); }
            set { SetValue(CurrentSelectionProperty, value); }
        }

        public override ViewBase GetView(String res)
        {
            // The res name is ignored; the view always comes from GridStyle.
            return GridStyle;
        }

        public override CollectionViewSource GetGroup(String res)
        {
            // The res name is ignored; the grouping always comes from GroupStyle.
            return GroupStyle;
        }
    }
}
