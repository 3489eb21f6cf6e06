/*
 * Code-behind for the server selection control: once its view model reports that selection is
 * complete, the control raises Close. A hosting window can then shut itself.
 */
#region using
using System;
using System.Windows;
using System.Windows.Controls;
using SelbeLia.Protocols.OpcHda.Client.DT.ViewModels;
#endregion

namespace SelbeLia.Protocols.OpcHda.UI.Client.DT.Controls
{
    public partial class SelectOpcServerControl : UserControl, IDisposable
    {
        public event Action Close;

        #region Ctor

        public SelectOpcServerControl()
        {
            // InitializeComponent must run first because the next line casts the DataContext that
            // the XAML sets.
            InitializeComponent();
            ((SelectServerControlViewModel)DataContext).SelectionOfCompleted += () => Close?.Invoke();
        }

        #endregion

        #region Implementation of IDisposable

        public void Dispose()
        {

        }

        #endregion
    }
}
