/*
 * Provides a WPF control whose class-level routed commands add and delete watch collections kept
 * by a WatchService. The static constructor sets the default style key, then creates and registers
 * both commands once for the type. Each handler gets its data through the control's Tag, which
 * must hold a ProjectInstance, and asks that instance for its WatchService; if any link is
 * missing, the handler does nothing. Adding gives the new collection a unique numbered name and
 * makes it current. Deleting asks the user to confirm, moves the current selection elsewhere, then
 * disposes and removes the collection, and is allowed only while more than one collection exists.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using SelbeLia.Controllers.RT.Services.ProjectManager;
using System.Collections.ObjectModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Library.CustomWindows;

namespace SelbeLia.Controllers.RT.UI.Tables
{
    public class WatchList : Control
    {
        /// <summary>
        /// Registered with no default value, so Source is null until a style or binding sets it;
        /// the command handlers work through Tag and do not read it.
        /// </summary>
        public static DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(System.Collections.ObjectModel.ObservableCollection<SelbeLia.Controllers.RT.Services.ProjectManager.WatchCollection>), typeof(WatchList));
        public ObservableCollection<SelbeLia.Controllers.RT.Services.ProjectManager.WatchCollection> Source
        {
            set { SetValue(SourceProperty, value); }
            get { return (ObservableCollection<SelbeLia.Controllers.RT.Services.ProjectManager.WatchCollection>)GetValue(SourceProperty); }
        }
        static WatchList()
        {
            // Style lookup then finds a theme style keyed by WatchList instead of using the plain
            // Control style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(WatchList), new FrameworkPropertyMetadata(typeof(WatchList)));
            InitializeCommands();
        }

        private static RoutedCommand addWatchCollectionCommmand;
        public static RoutedCommand AddWatchCollectionCommmand
        {
            get { return addWatchCollectionCommmand; }
        }

        private static RoutedCommand deleteWatchCollectionCommmand;
        public static RoutedCommand DeleteWatchCollectionCommmand
        {
            get { return deleteWatchCollectionCommmand; }
        }

        /// <summary>
        /// Public, so a second call would create new command objects and register further class
        /// bindings alongside the first ones.
        /// </summary>
        public static void InitializeCommands()
        {

            addWatchCollectionCommmand = new RoutedCommand("AddWatchCollection", typeof(WatchList));
            // Class bindings apply to every WatchList, so each handler's sender is the WatchList
            // that received the routed command.
            CommandManager.RegisterClassCommandBinding(typeof(WatchList), new CommandBinding(
                addWatchCollectionCommmand,
                OnAddWatchCollectionCommand));

            deleteWatchCollectionCommmand = new RoutedCommand("DeleteWatchCollection", typeof(WatchList));
            // Only Delete has a CanExecute handler; Add, having none, is enabled whenever it
            // reaches a WatchList.
            CommandManager.RegisterClassCommandBinding(typeof(WatchList), new CommandBinding(
                deleteWatchCollectionCommmand,
                OnDeleteWatchCollectionCommand,
                OnCanDeleteWatchCollectionCommand));
        }

        /// <summary>
        /// Returns the first "bas N" name, counting N up from 1, that no collection in the list
        /// uses; a null or empty list yields "bas 1". Example: with "Set 1" and "Set 2" present,
        /// the first scan matches "Set 1" and moves to 2, the second matches "Set 2" and moves to
        /// 3, and the third finds no match, so the result is "Set 3".
        /// </summary>
        private static string GenerateName(string bas, IList<WatchCollection> list)
        {
            bool again;
            int i = 1;
            string vName = bas + " " + i;
            if (list != null
                && list.Count > 0)
                do
                {
                    again = false;
                    // Each match restarts the whole scan, because a name already passed over may
                    // equal the new candidate.
                    foreach (WatchCollection wc in list)
                    {
                        if (wc.Name == vName)
                        {
                            i++;
                            vName = bas + " " + i;
                            again = true;
                            break;
                        }
                    }
                } while (again);
            return vName;
        }

        private static void OnAddWatchCollectionCommand(object sender, ExecutedRoutedEventArgs e)
        {
            WatchList table = sender as WatchList;
            if (table == null)
                return;
            ProjectInstance instance = table.Tag as ProjectInstance;
            if (instance == null)
                return;
            WatchService service = instance.GetService<WatchService>();
            if (service == null)
                return;

            SelbeLia.Controllers.RT.Services.ProjectManager.WatchCollection vNewWatch = new SelbeLia.Controllers.RT.Services.ProjectManager.WatchCollection()
            {
                Name = GenerateName(Properties.Resources.WatchTable_OnAddWatchCollectionCommand_Новый_набор, service.Watches)
            };
            service.Watches.Add(vNewWatch);
            // Added before it becomes current, so anything reacting to the CurrentWatch change
            // already finds it in Watches.
            service.CurrentWatch = vNewWatch;
        }

        private static void OnDeleteWatchCollectionCommand(object sender, ExecutedRoutedEventArgs e)
        {
            WatchList table = sender as WatchList;
            if (table == null)
                return;
            ProjectInstance instance = table.Tag as ProjectInstance;
            if (instance == null)
                return;
            WatchService service = instance.GetService<WatchService>();
            if (service == null)
                return;

            // The same two-or-more rule as the CanExecute handler, so one collection always
            // remains.
            if (service.Watches.Count > 1)
            {
                // The collection being deleted is the current one, captured before CurrentWatch is
                // reassigned below.
                SelbeLia.Controllers.RT.Services.ProjectManager.WatchCollection vCurrent =
                   service.CurrentWatch;
                YesNoWindow messageBox = new YesNoWindow
                {
                    Title = Properties.Resources.WatchTable_OnDeleteWatchCollectionCommand_Подтверждение,
                    Message = string.Format(Properties.Resources.WatchTable_OnDeleteWatchCollectionCommand_Удалить_набор_наблюдений__0___, vCurrent.Name),
                    Owner = Application.Current.MainWindow,
                    YesButtonName = Properties.Resources.WatchTable_OnDeleteWatchCollectionCommand_Да,
                    NoButtonName = Properties.Resources.WatchTable_OnDeleteWatchCollectionCommand_Нет
                };
                messageBox.ShowDialog();
                // A null or false dialog result cancels without changing anything.
                if (!messageBox.Result.HasValue
                    || !messageBox.Result.Value)
                    return;

                // With at least two collections, the first and last differ, so this falls back to
                // the last only when the first is being deleted. With A, B, C and B current, A
                // becomes current; with A current, C does.
                service.CurrentWatch = service.Watches.FirstOrDefault();
                if (vCurrent == service.CurrentWatch)
                    service.CurrentWatch = service.Watches.LastOrDefault();
                // By now CurrentWatch no longer refers to this collection.
                vCurrent.Dispose();
                service.Watches.Remove(vCurrent);
            }
        }

        private static void OnCanDeleteWatchCollectionCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            // Every early return leaves e.CanExecute at its default of false, so the command is
            // disabled when the control, the instance or the service is missing, or when the
            // instance is disposed.
            WatchList table = sender as WatchList;
            if (table == null)
                return;
            ProjectInstance instance = table.Tag as ProjectInstance;
            if (instance == null)
                return;
            if (instance.Disposed)
                return;
            if (instance.Disposed)
                return;
            WatchService service = instance.GetService<WatchService>();
            if (service == null)
                return;

            if (service.Watches.Count > 1)
            {
                e.CanExecute = true;
                return;
            }
            e.CanExecute = false;
            return;
        }
    }
}
