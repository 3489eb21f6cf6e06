/*
 * Table control for editing the conditions of a MultiCondition held in its DataContext. The static
 * constructor assigns the default style and registers three class-level routed commands that add,
 * delete and duplicate conditions by changing MultiCondition.Conditions directly. Add needs only
 * the table's DataContext, while delete and duplicate also read the target condition from the
 * DataContext of the element that raised the command, typically a control inside a row. GetView
 * and GetGroup resolve view and grouping resources keyed by this control type and a name.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement.Triggers;
using AlvaVio.Framework.UI.Tables;
using AlvaVio.Library.CustomControls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace AlvaVio.Framework.UI.Controls
{
    public class ConditionsTable : TableControl<ConditionsTable>
    {
        static ConditionsTable()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ConditionsTable),
                new FrameworkPropertyMetadata(typeof(ConditionsTable)));

            InitializeCommands();
        }
        
        // Routed Commands (static members)
        private static RoutedCommand addConditionCommmand;
        /// <summary>
        /// Like addConditionCommmand, each is created once in InitializeCommands; the public
        /// getters only return these fields.
        /// </summary>
        private static RoutedCommand deleteConditionCommmand;
        private static RoutedCommand duplicateConditionCommmand;
        public ConditionsTable()
		{
            // Header renaming and multi-column sorting are turned off, and rows are compared with
            // ItemInstanceComparer by default.
            Settings.RenamableHeaders = false;
            Settings.MultiSort = false;
            defaultComparer = new ItemInstanceComparer();
		}

        public override ViewBase GetView(string res)
        {
            // Looks up a ComponentResourceKey built from this type and the given name; yields null
            // when the resource is missing or is not a ViewBase, so callers must handle null.
            return TryFindResource(new ComponentResourceKey(typeof(ConditionsTable), res)) as ViewBase;
        }

        public override CollectionViewSource GetGroup(string res)
        {
            // Same lookup as GetView, returning null unless the resource is a
            // CollectionViewSource.
            return TryFindResource(new ComponentResourceKey(typeof(ConditionsTable), res)) as CollectionViewSource;
        }
        public static RoutedCommand AddConditionCommmand
        {
            get
            {
                return addConditionCommmand;
            }
        }
        public static RoutedCommand DeleteConditionCommmand
        {
            get
            {
                return deleteConditionCommmand;
            }
        }
        public static RoutedCommand DuplicateConditionCommmand
        {
            get
            {
                return duplicateConditionCommmand;
            }
        }
        private static void InitializeCommands()
        {
            // Define the add command, and register a class handler.

            addConditionCommmand = new RoutedCommand("AddCondition", typeof(ConditionsTable));

            // Class bindings let every ConditionsTable handle these commands; the sender in each
            // handler is the table instance that caught the routed command.
            CommandManager.RegisterClassCommandBinding(typeof(ConditionsTable), new CommandBinding(addConditionCommmand, OnAddConditionCommand));

            deleteConditionCommmand = new RoutedCommand("DeleteCondition", typeof(ConditionsTable));

            CommandManager.RegisterClassCommandBinding(typeof(ConditionsTable), new CommandBinding(deleteConditionCommmand, OnDeleteConditionCommand));

            duplicateConditionCommmand = new RoutedCommand("DuplicateCondition", typeof(ConditionsTable));
            CommandManager.RegisterClassCommandBinding(typeof(ConditionsTable), new CommandBinding(duplicateConditionCommmand, OnDuplicateConditionCommand));

            
        }

        private static void OnAddConditionCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // Each early return in these handlers quietly ignores the command when the table or
            // its DataContext is not what the handler expects.
            var control = sender as ConditionsTable;

            if (control == null)
            {
                return;
            }

            var multiCondition = control.DataContext as MultiCondition;

            if (multiCondition == null)
            {
                return;
            }

            // A new condition always starts as an EqualsNameCondition appended at the end of the
            // list.
            multiCondition.Conditions.Add(new EqualsNameCondition());

        }

        private static void OnDeleteConditionCommand(object sender, ExecutedRoutedEventArgs e)
        {
            var control = sender as ConditionsTable;

            if (control == null)
            {
                return;
            }

            var multiCondition = control.DataContext as MultiCondition;

            if (multiCondition == null)
            {
                return;
            }

            // OriginalSource is the element that raised the command, so its DataContext tells
            // which condition row was acted on rather than the table's own DataContext.
            var fe = e.OriginalSource as FrameworkElement;

            if (fe == null)
            {
                return;
            }

            // Anything other than a ConditionBase, such as the table's own MultiCondition
            // inherited by a header element, ends the command here.
            var condition = fe.DataContext as ConditionBase;

            if (condition == null)
            {
                return;
            }

            multiCondition.Conditions.Remove(condition);

        }
        private static void OnDuplicateConditionCommand(object sender, ExecutedRoutedEventArgs e)
        {
            var control = sender as ConditionsTable;

            if (control == null)
            {
                return;
            }

            var multiCondition = control.DataContext as MultiCondition;

            if (multiCondition == null)
            {
                return;
            }

            var fe = e.OriginalSource as FrameworkElement;

            if (fe == null)
            {
                return;
            }

            var condition = fe.DataContext as ConditionBase;

            if (condition == null)
            {
                return;
            }

            // The copy returned by Clone is appended at the end of the list, not inserted next to
            // the original.
            multiCondition.Conditions.Add(condition.Clone());

        }
    }
}
