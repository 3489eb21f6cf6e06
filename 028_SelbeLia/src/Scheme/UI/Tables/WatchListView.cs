using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Item.DragDrop;
using AlvaVio.Framework.UI.Controls.AsyncControls;
using AlvaVio.Library.CustomControls;
using AlvaVio.Library.Property;
using SelbeLia.Controllers.RT.Services.ProjectManager;
using DragEventArgs = System.Windows.DragEventArgs;
using DragDropEffects = System.Windows.DragDropEffects;

namespace SelbeLia.Scheme.UI.Tables {
    /// <summary>
    /// List view of watches that accepts dropped items to add new watches.
    /// </summary>
    public class WatchListView : AsyncListViewControl { 
        /// <summary>
        /// Initializes a new instance of the <see cref="WatchListView"/> class.
        /// </summary>
        public WatchListView() {
            // Copy and Properties are bound on the control itself, so they are enabled only while
            // it or an element inside it has keyboard focus and something is selected.
            CommandBindings.Add(
                new CommandBinding(
                    ApplicationCommands.Copy, Copy_Executed, Copy_Enabled));
            CommandBindings.Add(
                new CommandBinding(
                    ApplicationCommands.Properties, Properties_Executed,
                    Properties_Enabled));

            Drop += WatchListView_Drop;
            DragOver += WatchListView_DragOver;
            AllowDrop = true;
        }

        /// <summary>
        /// Runs repeatedly while a drag is over the list. The effect starts as None, so every early
        /// return refuses the drop, and only a payload the watch service accepts shows the Copy
        /// cursor.
        /// </summary>
        private void WatchListView_DragOver(object sender, DragEventArgs e) {
            try {
                e.Effects = DragDropEffects.None;

                if(!e.Data.GetDataPresent(typeof(DragDropObject))) return;

                var table = VisualHelper.FindAncestor<WatchTable>(this);
                if(table == null) return;

                var watchCollection = table.Source as WatchCollection;
                if(watchCollection == null) return;

                var visualInstance = table.DataContext as VisualInstance;
                if(visualInstance == null) return;

                var watchService = visualInstance.ProjectInstance.GetService<WatchService>();
                if(watchService == null) return;

                var dragDropObject = e.Data.GetData(typeof(DragDropObject)) as DragDropObject;

                if(dragDropObject != null && watchService.CanAddWatches(dragDropObject.Context,
                        dragDropObject.ActiveDocument)) {
                    e.Effects = DragDropEffects.Copy;
                }
            } finally {
                // Marked handled in finally, so even a refused drag does not bubble up and let an
                // outer element replace the effect.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Repeats the DragOver checks because Drop can arrive without a preceding accepted
        /// DragOver. Any missing piece (owning table, watch collection source, visual instance or
        /// watch service) makes the drop a no-op that stays unhandled.
        /// </summary>
        private void WatchListView_Drop(object sender, DragEventArgs e) {
            if(!e.Data.GetDataPresent(typeof(DragDropObject))) return;

            var table = VisualHelper.FindAncestor<WatchTable>(this);
            if(table == null) return;

            var watchCollection = table.Source as WatchCollection;
            if(watchCollection == null) return;

            var visualInstance = table.DataContext as VisualInstance;
            if(visualInstance == null) return;

            var watchService = visualInstance.ProjectInstance.GetService<WatchService>();
            if(watchService == null) return;

            var dragDropObject = e.Data.GetData(typeof(DragDropObject)) as DragDropObject;

            if(dragDropObject != null)
                watchService.AddWatches(dragDropObject.Context, dragDropObject.ActiveDocument);
            e.Handled = true;
        }

        private static void Copy_Executed(object sender, ExecutedRoutedEventArgs e) {
            var watch_view = (WatchListView)sender;
            // Copy_Enabled has already checked SelectedItem for null. The clipboard gets the
            // item's ToString text.
            Clipboard.SetText(watch_view.SelectedItem.ToString());
        }

        private static void Copy_Enabled(object sender, CanExecuteRoutedEventArgs e) {
            var watch_view = (WatchListView)sender;
            e.CanExecute = watch_view.SelectedItem != null;
        }

        private static void Properties_Executed(object sender, ExecutedRoutedEventArgs e) {
        }

        private static void Properties_Enabled(object sender, CanExecuteRoutedEventArgs e) {
            var watch_view = (WatchListView)sender;
            e.CanExecute = watch_view.SelectedItem != null;
        }

        /// <summary>
        /// Invoked when an unhandled MouseButtonEvent attached event reaches an element in
        /// its route that is derived from this class. Implement this method to add class
        /// handling for this event.
        /// </summary>
        /// <param name="e">Provides data about the event.</param>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e) {
            // Marking the press handled before the base call stops the list's own selection
            // handling from treating it as unhandled.
            e.Handled = true;
            base.OnMouseLeftButtonDown(e);
        }

        /// <summary>
        /// Invoked when an unhandled MouseButtonEvent attached event reaches an element in
        /// its route that is derived from this class. Implement this method to add class
        /// handling for this event.
        /// </summary>
        /// <param name="e">Provides data about the event.</param>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e) {
            e.Handled = true;
            base.OnMouseLeftButtonUp(e);
        }

        /// <summary>
        /// Invoked when an unhandled MouseButtonEvent attached event reaches an element in
        /// its route that is derived from this class. Implement this method to add class
        /// handling for this event.
        /// </summary>
        /// <param name="e">Provides data about the event.</param>
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e) {
            // Only a double-click that lands inside a row opens the watch editor; a click on empty
            // space or on the header is passed on unhandled.
            var x = VisualHelper.FindAncestor<ListBoxItem>(e.OriginalSource);
            if(x != null) {
                var wt = VisualHelper.FindAncestor<WatchTable>(x);
                // Assumes the list sits inside a WatchTable. Used standalone, wt is null and this
                // line throws.
                wt.EditWatches();
                e.Handled = true;
            }
            base.OnMouseDoubleClick(e);
        }
    }
}
