/*
 * Provides a templated control that edits interpolation points shown as rows of a DataGrid
 * template part named DG, with class-level routed commands to delete, insert, move and sort the
 * rows. The static constructor creates the commands and registers their handlers once for the
 * type; each handler gets the table as sender and works on the grid's first selected item. Rows
 * are ItemInstance objects changed through their ManagementService, after which OrderedChilds and
 * UngroupedChilds change notifications refresh the bindings. A newly inserted point gets a Source
 * value chosen from the standard values that its siblings do not already use.
 */
namespace SelbeLia.View.UI.Tables
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;


    using SelbeLia.Scheme.Services.ValueType;
    using SelbeLia.View.UI.Properties;

    using AlvaVio.Framework.Core.DataModel.Instances;
    using AlvaVio.Library;
    using AlvaVio.Library.Property;
    using SelbeLia.View.Common;

    public class ConvertationTable : Control
    {

        /// <summary>
        /// Set in OnApplyTemplate. It is null before that, or when the template has no DataGrid
        /// named DG, and every command handler then does nothing.
        /// </summary>
        private DataGrid _dg;

        public ConvertationTable()
        {
        }

        static ConvertationTable()
        {
            // The default style key lets the theme's style for this type be applied, and that
            // style supplies the DG template part.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ConvertationTable), new FrameworkPropertyMetadata(typeof(ConvertationTable)));
            InitializeStaticCommands();
        }

        /// <summary>
        /// Creates the five commands and binds each to its executed and can-execute handlers for
        /// every ConvertationTable; the static constructor calls it once.
        /// </summary>
        public static void InitializeStaticCommands()
        {
            deleteCommand = new RoutedCommand("DeletePoint", typeof(ConvertationTable));
            CommandManager.RegisterClassCommandBinding(typeof(ConvertationTable), new CommandBinding(deleteCommand, DeleteCommand_Executed, CanDeleteCommand));

            insertCommand = new RoutedCommand("InsertPoint", typeof(ConvertationTable));
            CommandManager.RegisterClassCommandBinding(typeof(ConvertationTable), new CommandBinding(insertCommand, InsertCommand_Executed, CanInsertCommand));

            moveUpCommand = new RoutedCommand("MoveUpCommand", typeof(ConvertationTable));
            CommandManager.RegisterClassCommandBinding(typeof(ConvertationTable), new CommandBinding(moveUpCommand, MoveUpCommand_Executed, CanMoveUpCommand));

            moveDownCommand = new RoutedCommand("MoveDownCommand", typeof(ConvertationTable));
            CommandManager.RegisterClassCommandBinding(typeof(ConvertationTable), new CommandBinding(moveDownCommand, MoveDownCommand_Executed, CanMoveDownCommand));

            sortCommand = new RoutedCommand("SortCommand", typeof(ConvertationTable));
            CommandManager.RegisterClassCommandBinding(typeof(ConvertationTable), new CommandBinding(sortCommand, SortCommand_Executed, CanSortCommand));
        }

        #region TemplateProcessing

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            this._dg = GetTemplateChild("DG") as DataGrid;
        }

        #endregion

        #region Command 'Delete Point'

        private static RoutedCommand deleteCommand;

        public static RoutedCommand DeleteCommand
        {
            get { return deleteCommand; }
        }

        private static void DeleteCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var table = sender as ConvertationTable;

            // Without a grid or a selection nothing happens; only the first selected item is acted
            // on.
            if (table?._dg == null || table._dg.SelectedItems.Count == 0)
            {
                return;
            }

            var selectedItem = table._dg.SelectedItems[0];
            var index = table._dg.Items.IndexOf(selectedItem);

            // index picks the row to select after the delete: the same position, which the
            // following row moves into, or one up when the last row goes. With five rows, deleting
            // row 2 selects the former row 3, and deleting row 4 selects row 3. Deleting the only
            // row gives -1, and nothing is selected.
            if (index == table._dg.Items.Count - 1)
            {
                index--;
            }

            if (selectedItem is ItemInstance item)
            {
                ItemInstance parent = item.Parent;
                item.ManagementService.Delete(false);
                // Raised on the parent so views bound to its child lists drop the deleted row.
                parent.NotifyPropertyChanged("OrderedChilds");
                parent.NotifyPropertyChanged("UngroupedChilds");
                if (index != -1)
                {
                    table._dg.SelectedItems.Add(table._dg.Items[index]);
                }
            }
        }

        private static void CanDeleteCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            var table = sender as ConvertationTable;

            // Returning without setting CanExecute leaves it at its default of false.
            if (table?._dg == null || table._dg.SelectedItems.Count == 0)
            {
                return;
            }

            var selectedItem = table._dg.SelectedItems[0];
            var item = selectedItem as ItemInstance;

            if (item != null)
            {
                e.CanExecute = item.ManagementService.CanDelete();
            }
            else
            {
                e.CanExecute = false;
            }
        }

        #endregion

        #region Command 'Insert Point'

        private static RoutedCommand insertCommand;

        public static RoutedCommand InsertCommand
        {
            get { return insertCommand; }
        }

        /// <summary>
        /// Starts from the standard values of the new point's Source and removes the value of every
        /// sibling except the new point and the first child in order, compared as strings, with
        /// null becoming "". The first value left is assigned, or null if none is left. For
        /// example, with standard values A, B, C and checked siblings holding A and B, the new
        /// point gets C. If the new point and the first child are the only children, nothing is
        /// assigned.
        /// </summary>
        private static void CorrectValue(ItemInstance item)
        {
            var childSource = item.FindChildBySubtypeName("Source");
            var serviceSource = childSource?.GetService<ValueTypeService>();

            var allValue = serviceSource?.StandartValues?.ToList();
            if (allValue != null && allValue.Count > 0)
            {
                ItemInstance itemFirst = item.Parent.OrderedChilds.FirstOrDefault();

                foreach (ItemInstance child in item.Parent.OrderedChilds)
                {
                    if (child != item && child != itemFirst)
                    {
                        var childCheck = child.FindChildBySubtypeName("Source");
                        var check = childCheck?.GetService<ValueTypeService>();

                        if (check != null)
                        {
                            allValue.Remove(check.Value + "");
                        }

                        // Assigned again for each checked sibling, so the value that stays is the
                        // first one left after all removals.
                        serviceSource.Value = allValue.FirstOrDefault();
                    }
                }
            }
        }

        private static void InsertCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var table = sender as ConvertationTable;
            ItemInstance item = null;

            // The ConvertationTable found from the sender must have a VisualInstance data context;
            // its ItemInstance is the parent that receives the new InterpolationPoint child.
            ConvertationTable instance = VisualHelper.FindAncestor<ConvertationTable>(table);
            if (instance?.DataContext is VisualInstance visual)
            {
                item = visual.ItemInstance;

                if (item.OrderedChilds.Count > 1)
                {
                    ItemInstance newPoint = item.ManagementService.InsertChild(ViewTypes.InterpolationPoint);
                    CorrectValue(newPoint);
                }
                else
                {
                    ItemInstance newPoint = item.ManagementService.InsertChild(ViewTypes.InterpolationPoint);
                    CorrectValue(newPoint);
                }
            }

            // Notified only when a parent was found, so the grid's bound child lists show the new
            // point.
            if (item != null)
            {
                item.NotifyPropertyChanged("OrderedChilds");
                item.NotifyPropertyChanged("UngroupedChilds");
            }
        }

        private static void CanInsertCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            var table = sender as ConvertationTable;
            ItemInstance item = null;

            // Runs at most twice: the first pass finds the parent and takes its second child, and
            // the second pass decides from that child.
            while (true)
            {
                if (item != null)
                {
                    // Uses the standard values of the second child's first child. Insertion is
                    // refused once the child count of the second child's parent, minus one,
                    // reaches their count. With four standard values, five children give 4 >= 4
                    // and insertion is refused, while four children give 3 and it is allowed. With
                    // no service or no standard values, insertion is allowed.
                    var service = item.OrderedChilds[0].GetService<ValueTypeService>();

                    var standartValue = service?.StandartValues;
                    if (standartValue != null)
                    {
                        if (standartValue.Count > 0)
                        {
                            if (item.Parent.OrderedChilds.Count - 1 >= standartValue.Count)
                            {
                                e.CanExecute = false;
                                return;
                            }

                            e.CanExecute = true;
                            return;
                        }
                    }

                    e.CanExecute = true;
                    return;
                }

                ConvertationTable instance = VisualHelper.FindAncestor<ConvertationTable>(table);
                // A table without a VisualInstance data context leaves the loop, and insertion is
                // refused.
                if (!(instance?.DataContext is VisualInstance visual))
                {
                    break;
                }

                // With fewer than two children there is no second child to check, so insertion is
                // allowed.
                if (visual.ItemInstance.OrderedChilds.Count < 2)
                {
                    e.CanExecute = true;
                    return;
                }

                item = visual.ItemInstance.OrderedChilds[1];
            }

            e.CanExecute = false;
        }

        #endregion

        #region Command 'Move Up'

        private static RoutedCommand moveUpCommand;

        public static RoutedCommand MoveUpCommand
        {
            get { return moveUpCommand; }
        }

        private static void MoveUpCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var table = sender as ConvertationTable;

            if (table?._dg == null || table._dg.SelectedItems.Count == 0)
            {
                return;
            }

            var selectedItem = table._dg.SelectedItems[0];

            var index = table._dg.Items.IndexOf(selectedItem);
            // The top row cannot move up.
            if (index == 0)
            {
                return;
            }

            var item = selectedItem as ItemInstance;
            // Reorders the item against the row above with the flag true, the same flag the sort
            // uses to place items before the first row.
            item?.ManagementService.ChangeItemOrder(table._dg.Items[index - 1] as ItemInstance, true);
        }

        private static void CanMoveUpCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            var table = sender as ConvertationTable;

            if (table?._dg == null || table._dg.SelectedItems.Count == 0)
            {
                return;
            }

            var selectedItem = table._dg.SelectedItems[0];

            var index = table._dg.Items.IndexOf(selectedItem);
            e.CanExecute = index != 0;
        }

        #endregion

        #region Command 'Move Down'

        private static RoutedCommand moveDownCommand;

        public static RoutedCommand MoveDownCommand
        {
            get { return moveDownCommand; }
        }

        private static void MoveDownCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var table = sender as ConvertationTable;

            if (table?._dg == null || table._dg.SelectedItems.Count == 0)
            {
                return;
            }

            var selectedItem = table._dg.SelectedItems[0];

            var index = table._dg.Items.IndexOf(selectedItem);
            // The bottom row cannot move down.
            if (index == table._dg.Items.Count - 1)
            {
                return;
            }

            var item = selectedItem as ItemInstance;
            // Reorders against the row below with the flag false, the opposite of move-up.
            item?.ManagementService.ChangeItemOrder(table._dg.Items[index + 1] as ItemInstance, false);
        }

        private static void CanMoveDownCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            var table = sender as ConvertationTable;

            if (table?._dg == null || table._dg.SelectedItems.Count == 0)
            {
                return;
            }

            var selectedItem = table._dg.SelectedItems[0];

            var index = table._dg.Items.IndexOf(selectedItem);
            e.CanExecute = index != table._dg.Items.Count - 1;
        }

        #endregion

        #region Command 'SortCommand'

        private static RoutedCommand sortCommand;

        public static RoutedCommand SortCommand
        {
            get { return sortCommand; }
        }

        private static void SortCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var table = sender as ConvertationTable;

            if (table?._dg == null)
            {
                return;
            }
            if (table._dg.Items.Count == 0)
            {
                return;
            }

            // Rows are ordered ascending by the Value of each row's Source ValueTypeService, and
            // rows without one sort as null, which comes first. The default comparer is used, so
            // the values must be comparable with each other.
            var list = table._dg.Items.OfType<ItemInstance>().OrderBy(c => c.FindChildBySubtypeName("Source")?.
                GetService<Scheme.Services.ValueType.ValueTypeService>()?.Value).ToArray();

            // The row with the largest value is moved before the current first row before the
            // transaction below opens, so this move is outside it.
            list.Last().ManagementService.ChangeItemOrder(table._dg.Items[0] as ItemInstance, true);

            // The transaction comes from whichever item is first after that move, and it commits
            // all the remaining reorders together.
            using (var action = ((ItemInstance)table._dg.Items[0]).ActionManager.CreateTransaction(global::SelbeLia.View.UI.Properties.Resources.ConvertationTable_SortCommand_Executed_Сортировать_опорные_точки))
            {
                // Each point in descending order is placed before the current first row, so the
                // last placed, the smallest, ends on top: the result is ascending in Source value.
                foreach (var item in Enumerable.Reverse(list))
                {
                    // Items[0] is read again on each pass because every move changes which row is
                    // first.
                    item.ManagementService.ChangeItemOrder(table._dg.Items[0] as ItemInstance, true);
                }

                action.Commit();
            }
        }

        private static void CanSortCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            var table = sender as ConvertationTable;

            if (table == null)
            {
                return;
            }

            // When _dg is null, the lifted comparison null > 0 is false and sorting is disabled;
            // when the sender is not a ConvertationTable, CanExecute keeps its default.
            e.CanExecute = table._dg?.Items.Count > 0;
        }

        #endregion
    }
}
