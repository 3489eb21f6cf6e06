/*
 * Step is a Control carrying two routed commands, AddActionCommmand and DeleteActionCommmand,
 * bound at class level so every Step or subclass instance handles them as they route through it.
 * Adding inserts an ActionUsage child under the step item's "Actions" child; deleting removes the
 * item bound to whichever element raised the command. The static properties return null until
 * InitializeCommands has run, which first access to them guarantees by triggering the static
 * constructor.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using SelbeLia.Scheme.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SelbeLia.Scheme.UI.Controls
{
    public class Step : Control
    {
        private static RoutedCommand addActionCommmand;
        public static RoutedCommand AddActionCommmand
        {
            get { return Step.addActionCommmand; }
        }

        private static RoutedCommand deleteActionCommmand;
        public static RoutedCommand DeleteActionCommmand
        {
            get { return Step.deleteActionCommmand; }
        }

        static Step()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Step), new FrameworkPropertyMetadata(typeof(Step)));
            InitializeCommands();
        }

        /// <summary>
        /// Creates both commands and registers their handlers for the Step type; it is protected so
        /// subclass static constructors such as Start's can call it, and each call replaces the
        /// command instances the properties return.
        /// </summary>
        protected static void InitializeCommands()
        {
            Step.addActionCommmand = new RoutedCommand("AddAction", typeof(Step));
            CommandManager.RegisterClassCommandBinding(typeof(Step), new CommandBinding(Step.addActionCommmand, OnAddActionCommand));

            Step.deleteActionCommmand = new RoutedCommand("DeleteAction", typeof(Step));
            CommandManager.RegisterClassCommandBinding(typeof(Step), new CommandBinding(Step.deleteActionCommmand, OnDeleteActionCommand));
        }

        /// <summary>
        /// sender is the Step that caught the command, so the step's own bound item is used; a
        /// sender that isn't a Step, a missing VisualInstance or no "Actions" child each end the
        /// command silently.
        /// </summary>
        private static void OnAddActionCommand(object sender, ExecutedRoutedEventArgs e)
        {
            var control = sender as Step;
            if (control == null)
            {
                return;
            }

            var visualInstance = control.DataContext as VisualInstance;
            if (visualInstance == null)
            {
                return;
            }
            var actions = visualInstance.ItemInstance.FindChildByRefName("Actions");
            if (actions == null)
            {
                return;
            }
            actions.ManagementService.InsertChild(SchemeTypes.ActionUsage);
        }

        private static void OnDeleteActionCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // Uses OriginalSource rather than sender so the target is the element that raised the
            // command, whose DataContext must be the ItemInstance itself rather than a
            // VisualInstance.
            var control = e.OriginalSource as FrameworkElement;
            if (control == null)
            {
                return;
            }

            var action = control.DataContext as ItemInstance;
            if (action == null)
            {
                return;
            }
            action.ManagementService.Delete(false);
        }
    }
}
