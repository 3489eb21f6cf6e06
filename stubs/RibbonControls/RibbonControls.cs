// Stand-in for the ribbon control library (Ribbon.Controls, not served): the menu item collection,
// the tool panel and the tool dialog contract that the framework UI calls, with the members it uses.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace Ribbon.Controls
{
    /// <summary>
    /// Items of a ribbon menu (menu items, buttons, separators), bound as a menu's ItemsSource.
    /// </summary>
    public class MenuItemCollection : ObservableCollection<object>
    {
    }

    /// <summary>
    /// A ribbon panel that hosts a tool dialog; IsDialogVisible tells whether the dialog is shown.
    /// </summary>
    public class ToolPanel : ContentControl
    {
        public static readonly DependencyProperty IsDialogVisibleProperty =
            DependencyProperty.Register("IsDialogVisible", typeof(bool), typeof(ToolPanel), new PropertyMetadata(false));

        public bool IsDialogVisible
        {
            get { return (bool)GetValue(IsDialogVisibleProperty); }
            set { SetValue(IsDialogVisibleProperty, value); }
        }
    }

    /// <summary>
    /// A window that a tool panel creates, shows, hides and closes.
    /// </summary>
    public interface IToolDialog
    {
        IToolDialog CreateDialog(ToolPanel panel);
        IToolDialog CreateDialog(object dataContext, string source, object SelectedItem);
        void HideDialog(ToolPanel panel);
        void ShowDialog(ToolPanel panel);
        void CloseDialog();
        bool Instancing { get; set; }
    }
}
