/*
 * Hosts the IEC 61850 editor view and passes on events from the tree's group checkboxes: the
 * constructor hooks the view model's GroupCheckBoxCheckedHandler to Checked and
 * GroupCheckBoxUnCheckedHandler to Uncheked, and focus changes go to the view model's OnGotFocus.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SelbeLia.Protocols.IEC61850.Client.DT.ViewModels;

namespace SelbeLia.Protocols.IEC61850.UI.Client.DT.Controls
{
    /// <summary>
    /// Interaction logic for Iec68850ClientControl.xaml
    /// </summary>
    public partial class Iec68850ClientControl : UserControl, IDisposable
    {
        /// <summary>
        /// Casts on every read, so a DataContext of another type throws InvalidCastException and a
        /// missing one gives null, which makes the constructor's subscriptions throw.
        /// </summary>
        public Iec61850EditorControlViewModel Iec61850EditorControlDataContext => (Iec61850EditorControlViewModel) DataContext;

        public event RoutedEventHandler Checked;
        public event RoutedEventHandler Uncheked;

        public Iec68850ClientControl()
        {
            InitializeComponent();
            Iec61850EditorControlDataContext.CheckedTreeViewControl.GroupCheckBoxCheckedHandler +=
                (sender, e) => { Checked?.Invoke(sender, e); };
            Iec61850EditorControlDataContext.CheckedTreeViewControl.GroupCheckBoxUnCheckedHandler +=
                (sender, e) => { Uncheked?.Invoke(sender, e); };
        }

        public void Dispose()
        {

        }

        private void Iec68850ClientControl_OnGotFocus(object sender, RoutedEventArgs e)
        {
            Iec61850EditorControlDataContext.OnGotFocus();
        }
    }
}
