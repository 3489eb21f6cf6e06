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
    /// List box of watches that accepts dropped items to add new watches.
    /// </summary>
    public class WatchListBox : AsyncListBoxControl {
        /// <summary>
        /// Initializes a new instance of the <see cref="WatchListBox"/> class.
        /// </summary>
        public WatchListBox() {
            CommandBindings.Add(
                new CommandBinding(
                    ApplicationCommands.Copy, Copy_Executed, Copy_Enabled));
            CommandBindings.Add(
                new CommandBinding(
                    ApplicationCommands.Properties, Properties_Executed,
                    Properties_Enabled));

            Drop += WatchListBox_Drop;
            DragOver += WatchListBox_DragOver;
            AllowDrop = true;
        }

        /// <summary>
        /// Unlike the view, the effect is reset before the try, so it is None even when the payload
        /// check returns early.
        /// </summary>
        private void WatchListBox_DragOver(object sender, DragEventArgs e) {
            e.Effects = DragDropEffects.None;

            try {
                if(!e.Data.GetDataPresent(typeof(DragDropObject))) return;

                var table = VisualHelper.FindAncestor<WatchTable>(this);
                if(table == null) return;

                var watchCollection = table.Source as WatchCollection;
                if(watchCollection == null) return;

                var visualInstance = table.DataContext as VisualInstance;
                if(visualInstance == null) return;

                var watchService = visualInstance.ProjectInstance.GetService<WatchService>();
                if(watchService == null) return;

                // The effect is already None here; this only repeats it before the final
                // acceptance check.
                e.Effects = DragDropEffects.None;

                var dragDropObject = e.Data.GetData(typeof(DragDropObject)) as DragDropObject;

                if(dragDropObject != null && watchService.CanAddWatches(dragDropObject.Context,
                        dragDropObject.ActiveDocument)) {
                    e.Effects = DragDropEffects.Copy;
                }
            } finally {
                // Handled even when refused, so outer drop targets cannot override the cursor
                // chosen here.
                e.Handled = true;
            }
        }

        /// <summary>
        /// The lookups run again rather than trusting DragOver, since the tree or the data context
        /// may have changed between the two events.
        /// </summary>
        private void WatchListBox_Drop(object sender, DragEventArgs e) {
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

            // Handled whenever a watch service was found, even if the payload did not cast to
            // DragDropObject.
            e.Handled = true;
        }

        private static void Copy_Executed(object sender, ExecutedRoutedEventArgs e) {
            var watch_list = (WatchListBox)sender;

            // Safe to dereference only because the command is disabled while SelectedItem is null.
            Clipboard.SetText(watch_list.SelectedItem.ToString());
        }

        private static void Copy_Enabled(object sender, CanExecuteRoutedEventArgs e) {
            var watch_list = (WatchListBox)sender;

            e.CanExecute = watch_list.SelectedItem != null;
        }

        private static void Properties_Executed(object sender, ExecutedRoutedEventArgs e) {
            var watch_list = (WatchListBox)sender;
        }

        private static void Properties_Enabled(object sender, CanExecuteRoutedEventArgs e) {
            var watch_list = (WatchListBox)sender;

            e.CanExecute = watch_list.SelectedItem != null;
        }


        /// <summary>
        /// Invoked when an unhandled MouseButtonEvent attached event reaches an element in
        /// its route that is derived from this class. Implement this method to add class
        /// handling for this event.
        /// </summary>
        /// <param name="e">Provides data about the event.</param>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e) {
            // Handling the press here keeps the list's own selection logic from reacting to the
            // left button.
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
            // Only a double-click on a ListBoxItem edits watches; other targets go to the base
            // handler unchanged.
            var x = VisualHelper.FindAncestor<ListBoxItem>(e.OriginalSource);
            if(x != null) {
                var wt = VisualHelper.FindAncestor<WatchTable>(x);
                // Requires a WatchTable ancestor; without one, wt is null and this line throws.
                wt.EditWatches();
                e.Handled = true;
            }
            base.OnMouseDoubleClick(e);
        }
    }
}
