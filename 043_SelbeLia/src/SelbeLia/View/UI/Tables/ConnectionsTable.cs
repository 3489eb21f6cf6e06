/*
 * A table of connections with its own class-wide "DeletePoint" command. The static constructor
 * sets the default style key to this type and registers one class command binding, so every
 * instance shares the delete handlers. Each instance turns off header renaming and multi-sort and
 * sorts with ItemInstanceComparer. View layouts and grouping sources are looked up by name as
 * component resources keyed by this type.
 */
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Library.CustomControls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlvaVio.Framework.Core.DataModel.Instances;
using System.Windows.Data;
using AlvaVio.Framework.UI.Tables;
using SelbeLia.View.Services;

namespace SelbeLia.View.UI.Tables
{
    public class ConnectionsTable : TableControl<ConnectionsTable>
    {
        private static RoutedCommand deleteCommand;

        static ConnectionsTable()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ConnectionsTable), new FrameworkPropertyMetadata(typeof(ConnectionsTable)));
            InitializeStaticCommands();
        }

        public static RoutedCommand DeleteCommand
        {
            get { return deleteCommand; }
        }

        public static void InitializeStaticCommands()
        {
            // A class command binding applies to all ConnectionsTable instances, so no
            // per-instance binding is needed for this command.
            deleteCommand = new RoutedCommand("DeletePoint", typeof(ConnectionsTable));
            //Объявляем обработку команд
            CommandManager.RegisterClassCommandBinding(typeof(ConnectionsTable), new CommandBinding(deleteCommand, DeleteCommand_Executed, CanDeleteCommand));
        }

        public ConnectionsTable() 
        {
            Settings.RenamableHeaders = false;
            Settings.MultiSort = false;
            defaultComparer = new ItemInstanceComparer();

            InitializeCommands();
        }

        private static void DeleteCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Unlike the tab control, this uses the original source itself rather than searching
            // its ancestors for the bound element.
            var sourceElement = e.OriginalSource as FrameworkElement;
            var instance = sourceElement.DataContext as ItemInstance;
            if (instance != null)
            {
                instance.ManagementService.Delete(false);
            }
        }

        /// <summary>
        /// The command is enabled only when the source element is bound to an ItemInstance whose
        /// management service allows deletion.
        /// </summary>
        private static void CanDeleteCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            var sourceElement = e.OriginalSource as FrameworkElement;
            var childInstance = sourceElement.DataContext as ItemInstance;
            if (childInstance != null)
            {
                e.CanExecute = childInstance.ManagementService.CanDelete();
            }
            else
                e.CanExecute = false;
        }
        public override System.Windows.Controls.ViewBase GetView(string res)
        {
            // TryFindResource yields null when the key is missing, and the "as" cast yields null
            // when the resource is not a ViewBase.
            return TryFindResource(new ComponentResourceKey(typeof(ConnectionsTable), res)) as ViewBase;
        }

        public override CollectionViewSource GetGroup(string res)
        {
            return TryFindResource(new ComponentResourceKey(typeof(ConnectionsTable), res)) as CollectionViewSource;
        }

    }
}
