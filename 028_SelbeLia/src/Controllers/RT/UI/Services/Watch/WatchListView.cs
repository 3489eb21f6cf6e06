/*
 * A WPF list view for watch entries that mirrors WatchListBox: it accepts DragDropObject drops and
 * handles the Copy and Properties commands. Drag handling finds the enclosing WatchTable, requires
 * a WatchCollection as its Source and a ProjectInstance with a WatchService in its Tag, and then
 * asks that service whether it can add watches for the payload's Context and ActiveDocument
 * (DragOver) or adds them (Drop). Copy writes the selected item's text to the clipboard, and both
 * commands depend on a current selection.
 */
using System.Windows;
using System.Windows.Input;
using AlvaVio.Framework.Core;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Item.DragDrop;
using AlvaVio.Framework.UI.Controls.AsyncControls;
using AlvaVio.Library.Property;
using SelbeLia.Controllers.RT.Services.ProjectManager;
using SelbeLia.Scheme.UI.Tables;
using WatchCollection = SelbeLia.Controllers.RT.Services.ProjectManager.WatchCollection;

namespace SelbeLia.Controllers.RT.UI.Services.Watch
{
    public class WatchListView : AsyncListViewControl
    {
        public WatchListView()
        {
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Copy, Copy_Executed, Copy_Enabled));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Properties, Properties_Executed, Properties_Enabled));
            Drop += WatchListView_Drop;
            DragOver += WatchListView_DragOver;
            // Enables the Drop and DragOver events subscribed above.
            AllowDrop = true;
        }

        private void WatchListView_DragOver(object sender, DragEventArgs e)
        {
            try
            {
            // Resetting Effects to None first means any return before the service check shows a
            // refused drop.
            e.Effects = DragDropEffects.None;
                if (!e.Data.GetDataPresent(typeof(DragDropObject)))
                    return;

                var watchTable = VisualHelper.FindAncestor<WatchTable>(this);
                var watchCollection = (watchTable)?.Source as WatchCollection;
                if (watchCollection == null) return;

                // The WatchTable's Tag must hold the ProjectInstance; any other value ends the
                // check with no effect.
                var projectInstance = (watchTable).Tag as ProjectInstance;
                var service = (projectInstance)?.GetService<WatchService>();
                if (service == null) return;

                var d = e.Data.GetData(typeof(DragDropObject)) as DragDropObject;
                // The effect becomes Copy only when a payload is present and the service accepts
                // its context and document.
                if (d != null && service.CanAddWatches(d.Context, d.ActiveDocument))
                    e.Effects = DragDropEffects.Copy;
            }
            finally
            {
                // Runs on every path, so this control always consumes DragOver, even when it
                // rejects the drop.
                e.Handled = true;
            }
        }

        private void WatchListView_Drop(object sender, DragEventArgs e)
        {
            // Unlike DragOver, a failed check here returns without setting Handled, so the drop
            // can still bubble to an ancestor.
            if (!e.Data.GetDataPresent(typeof(DragDropObject)))
                return;

            var watchTable = VisualHelper.FindAncestor<WatchTable>(this);
            var watchCollection = (watchTable)?.Source as WatchCollection;
            if (watchCollection == null) return;

            var projectInstance = (watchTable).Tag as ProjectInstance;
            var service = (projectInstance)?.GetService<WatchService>();
            if (service == null) return;

            var d = e.Data.GetData(typeof(DragDropObject)) as DragDropObject;
            if (d != null)
                service.AddWatches(d.Context, d.ActiveDocument);

            // Set even when the payload cast produced null.
            e.Handled = true;
        }

        private static void Copy_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var watchtable = (WatchListView)sender;

            // Safe from a null selection only because Copy_Enabled disables the command when
            // nothing is selected.
            Clipboard.SetText(watchtable.SelectedItem.ToString());

        }

        private static void Copy_Enabled(object sender, CanExecuteRoutedEventArgs e)
        {
            var watchtable = (WatchListView)sender;
            e.CanExecute = watchtable.SelectedItem != null;
        }

        private static void Properties_Executed(object sender, ExecutedRoutedEventArgs e)
        {
        }

        /// <summary>
        /// The Properties command is available only while an item is selected.
        /// </summary>
        private static void Properties_Enabled(object sender, CanExecuteRoutedEventArgs e)
        {
            var wathctable = (WatchListView)sender;
            e.CanExecute = wathctable.SelectedItem != null;
        }

        /// <summary>
        /// Marking the press handled before calling the base keeps the list view's own selection
        /// behaviour while hiding the event from ancestors that skip handled events.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            e.Handled = true;
            base.OnMouseLeftButtonDown(e);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            e.Handled = true;
            base.OnMouseLeftButtonUp(e);
        }

    }
}
