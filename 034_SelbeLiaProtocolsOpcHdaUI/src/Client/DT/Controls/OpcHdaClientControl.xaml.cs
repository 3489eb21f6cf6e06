/*
 * Code-behind for the OPC HDA editor control that relays the group check and uncheck events from
 * its view model's checked tree view as its own Checked and Uncheked events, so a host can react
 * without touching the view model.
 */
#region
using System;
using System.Windows;
using System.Windows.Controls;
using SelbeLia.Protocols.OpcHda.Client.DT.ViewModels;
#endregion

namespace SelbeLia.Protocols.OpcHda.UI.Client.DT.Controls
{
    public partial class OpcHdaClientControl : UserControl, IDisposable
    {
        /// <summary>
        /// A direct cast: a DataContext of another type throws InvalidCastException, and a null
        /// DataContext yields null.
        /// </summary>
        public OpcHdaEditorControlViewModel OpcDaEditorControlDc => (OpcHdaEditorControlViewModel) DataContext;

        public event RoutedEventHandler Checked;
        public event RoutedEventHandler Uncheked;

        #region Ctor

        public OpcHdaClientControl()
        {
            InitializeComponent();
            // This line runs right after InitializeComponent, so the XAML must already have set
            // the DataContext. The null-conditional Invoke makes a check with no subscribers a
            // no-op.
            OpcDaEditorControlDc.CheckedTreeViewControl.GroupCheckBoxCheckedHandler += (sender, e) => Checked?.Invoke(sender, e);
            OpcDaEditorControlDc.CheckedTreeViewControl.GroupCheckBoxUnCheckedHandler += (sender, e) => Uncheked?.Invoke(sender, e);
        }

        #endregion

        #region Implementation of IDisposable

        public void Dispose()
        {

        }

        #endregion
    }
}
