/*
 * A list view for system messages with the same Copy, Properties and double-click behaviour as
 * MessageListBox, plus the Goto routine that both controls share. Goto turns a message into a
 * selection change in the project's SelectionService. For the length of that call it forces the
 * global CommonSettings.SyncTrees flag on, then puts the old value back.
 */
namespace SelbeLia.Scheme.UI.Tables
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using AlvaVio.Framework.Core.DataModel.Instances;
    using AlvaVio.Framework.Core.DataModel.Messages;
    using AlvaVio.Framework.Core.Services.Project;
    using AlvaVio.Framework.UI.Controls.AsyncControls;
    using AlvaVio.Library.Property;
    using System.ComponentModel.Design;
    using AlvaVio.Library;
    using AlvaVio.Framework.Core.Common;

    public class MessageListView : AsyncListViewControl
    {
        public MessageListView()
        {
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Copy, Copy_Executed, Copy_Enabled));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Properties, Properties_Executed, Properties_Enabled));
        }

        private static void Copy_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var listView = (MessageListView)sender;
            Clipboard.SetText(listView.SelectedItem.ToString());
        }

        private static void Copy_Enabled(object sender, CanExecuteRoutedEventArgs e)
        {
            var listView = (MessageListView)sender;
            e.CanExecute = listView.SelectedItem != null;
        }

        private static void Properties_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var listView = (MessageListView)sender;
            var table = e.Source.FindAncestor<MessageTable>();
            if (table == null) return;
            var instance = table.Project;
            Goto(instance, listView.SelectedItem as SystemMessage);
        }

        private static void Properties_Enabled(object sender, CanExecuteRoutedEventArgs e)
        {
            var listView = (MessageListView)sender;
            e.CanExecute = listView.SelectedItem != null;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // As in MessageListBox, left-button clicks are marked handled before the base call, so
            // they do not bubble further to ancestor handlers.
            e.Handled = true;
            base.OnMouseLeftButtonDown(e);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            e.Handled = true;
            base.OnMouseLeftButtonUp(e);
        }

        /// <summary>
        /// Does nothing when the project or the message is null. If the message's Source is an
        /// ItemInstance, it becomes the selected component. If it is a VisualInstance, it replaces
        /// the current visuals. Any other source is ignored.
        /// </summary>
        internal static void Goto(ProjectInstance projectInstance, SystemMessage err)
        {
            if (projectInstance != null)
            {
                var css = projectInstance.GetService<SelectionService>();
                if (err != null)
                {
                    // SyncTrees is a shared setting, so its previous value is saved here and
                    // restored on both exits, including the early return for an unsupported
                    // source.
                    bool oldSync = CommonSettings.SyncTrees;
                    CommonSettings.SyncTrees = true;
                    var itemInsatance = err.Source as ItemInstance;
                    if (itemInsatance != null)
                    {
                        // The old component selection is cleared before the message's item is
                        // passed in as a one-element array.
                        css.ClearSelection();
                        css.SetSelectedComponents(new[] { itemInsatance }); 
                    }
                    else
                    {
                        var visualInstance = err.Source as VisualInstance;
                        if (visualInstance == null)
                        {
                            CommonSettings.SyncTrees = oldSync;
                            return;
                        }
                        css.SetCurrentVisuals(new[] { visualInstance }, SelectionTypes.Replace, true);
                    }

                    CommonSettings.SyncTrees = oldSync;
                }
            }
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            var mt = e.Source.FindAncestor<MessageTable>();
            if (mt == null) return;
            var instance = mt.Project;
            // Only a double-click inside a ListViewItem navigates and is marked handled. The base
            // handler runs either way, unless no MessageTable was found, which returns before it.
            var element = e.OriginalSource.FindAncestor<ListViewItem>();
            if (element != null)
            {
                Goto(instance, element.DataContext as SystemMessage);
                e.Handled = true;
            }
            base.OnMouseDoubleClick(e);
        }
    }
}
