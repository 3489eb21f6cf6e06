/*
 * A list box for system messages that ties the Copy and Properties commands to its own selection
 * and turns a double-click on an item into navigation. Properties and double-click both need an
 * enclosing MessageTable to supply the project, then hand the message to MessageListView.Goto.
 */
namespace SelbeLia.Scheme.UI.Tables
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using AlvaVio.Framework.Core.DataModel.Messages;
    using AlvaVio.Library.Property;

    public class MessageListBox : ListBox
    {
        public MessageListBox()
        {
            // The bindings sit on the instance, so the static handlers below receive this control
            // as sender.
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Copy, Copy_Executed, Copy_Enabled));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Properties, Properties_Executed, Properties_Enabled));
        }

        private static void Copy_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var listBox = (MessageListBox)sender;
            // Copy_Enabled disables the command while nothing is selected, so SelectedItem is not
            // null here; the clipboard receives the item's ToString text.
            Clipboard.SetText(listBox.SelectedItem.ToString());
        }

        private static void Copy_Enabled(object sender, CanExecuteRoutedEventArgs e)
        {
            var listBox = (MessageListBox)sender;
            e.CanExecute = listBox.SelectedItem != null;
        }

        private static void Properties_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var listBox = (MessageListBox)sender;
            var table = e.Source.FindAncestor<MessageTable>();
            if (table == null) return;
            var instance = table.Project;
            MessageListView.Goto(instance, listBox.SelectedItem as SystemMessage);
        }

        private static void Properties_Enabled(object sender, CanExecuteRoutedEventArgs e)
        {
            var listBox = (MessageListBox)sender;
            e.CanExecute = listBox.SelectedItem != null;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Marking the click handled before the base call keeps it from bubbling on to ordinary
            // handlers on ancestor elements.
            e.Handled = true;
            base.OnMouseLeftButtonDown(e);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            e.Handled = true;
            base.OnMouseLeftButtonUp(e);
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            var mt = e.Source.FindAncestor<MessageTable>();
            if (mt == null) return;
            var instance = mt.Project;
            // Only a double-click inside an item navigates. A click on empty space finds no
            // ListBoxItem and falls through to the base handler, unless no MessageTable was found,
            // which returns before the base call.
            var element = e.OriginalSource.FindAncestor<ListBoxItem>();
            if (element != null)
            {
                MessageListView.Goto(instance, element.DataContext as SystemMessage);
                e.Handled = true;
            }
            base.OnMouseDoubleClick(e);
        }
    }
}
