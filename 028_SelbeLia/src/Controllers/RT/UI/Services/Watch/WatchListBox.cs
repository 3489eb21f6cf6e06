/*
 * A WPF list box for watch entries that accepts drag and drop of DragDropObject payloads and
 * handles the Copy and Properties commands. DragOver and Drop both walk up the visual tree to the
 * enclosing WatchTable, require its Source to be a WatchCollection and its Tag to be a
 * ProjectInstance that provides a WatchService, and then hand the payload's Context and
 * ActiveDocument to that service: CanAddWatches chooses the cursor effect, AddWatches adds the
 * entries. Copy places the selected item's text on the clipboard, and both commands are enabled
 * only while an item is selected.
 */
using System.Windows;
using System.Windows.Input;
using AlvaVio.Framework.Core;
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Attributes;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Item.DragDrop;
using AlvaVio.Framework.UI.Controls.AsyncControls;
using AlvaVio.Library.Property;
using SelbeLia.Controllers.RT.Services.ProjectManager;
using SelbeLia.Scheme.UI.Tables;
using WatchCollection = SelbeLia.Controllers.RT.Services.ProjectManager.WatchCollection;

namespace SelbeLia.Controllers.RT.UI.Services.Watch
{
    public class WatchListBox : AsyncListBoxControl
    {
        public WatchListBox()
        {
            // Copy_Enabled acts as the CanExecute guard, so Copy_Executed is reached only while
            // SelectedItem is not null.
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Copy, Copy_Executed, Copy_Enabled));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Properties, Properties_Executed, Properties_Enabled));
            Drop += WatchListBox_Drop;
            DragOver += WatchListBox_DragOver;
            // Without AllowDrop WPF raises neither DragOver nor Drop on this control.
            AllowDrop = true;
        }

        private void WatchListBox_DragOver(object sender, DragEventArgs e)
        {
            // Effects starts as None, so every early return leaves the cursor showing that a drop
            // is refused.
            e.Effects = DragDropEffects.None;
            try
            {
                if (!e.Data.GetDataPresent(typeof(DragDropObject)))
                    return;

                // If the control is not hosted inside a WatchTable, the null-conditional access
                // below yields null and the handler returns.
                var watchTable = VisualHelper.FindAncestor<WatchTable>(this);
                var watchCollection = (watchTable)?.Source as WatchCollection;
                if (watchCollection == null) return;

                // The table's Tag is expected to carry the ProjectInstance that owns the
                // WatchService.
                var projectInstance = (watchTable).Tag as ProjectInstance;
                var service = (projectInstance)?.GetService<WatchService>();
                if (service == null) return;

                e.Effects = DragDropEffects.None;

                var d = e.Data.GetData(typeof(DragDropObject)) as DragDropObject;
                // Copy is offered only when the service accepts this particular context and
                // document.
                if (d != null && service.CanAddWatches(d.Context, d.ActiveDocument))
                    e.Effects = DragDropEffects.Copy;
            }
            finally
            {
                // The finally block marks the event handled on every path, early returns included,
                // so an ancestor cannot replace the effect chosen here.
                e.Handled = true;
            }
        }

        private void WatchListBox_Drop(object sender, DragEventArgs e)
        {
            // Drop performs the lookups again itself; any failed lookup returns before Handled is
            // set, leaving the event free to bubble on.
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
            // Reached even when the payload is null, so a drop of that kind is still consumed
            // here.
            e.Handled = true;
        }

        private static void Copy_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var watchTable = (WatchListBox)sender;

            // The copied text is whatever the selected item's ToString returns.
            Clipboard.SetText(watchTable.SelectedItem.ToString());
        }

        private static void Copy_Enabled(object sender, CanExecuteRoutedEventArgs e)
        {
            var watchTable = (WatchListBox)sender;
            e.CanExecute = watchTable.SelectedItem != null;
        }

        private static void Properties_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var wathctable = (WatchListBox)sender;
        }

        private static void Properties_Enabled(object sender, CanExecuteRoutedEventArgs e)
        {
            var wathctable = (WatchListBox)sender;
            e.CanExecute = wathctable.SelectedItem != null;
        }

        /// <summary>
        /// Handled is set before the base call, so the base behaviour still runs while ancestors
        /// that ignore handled events do not also process the press.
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
