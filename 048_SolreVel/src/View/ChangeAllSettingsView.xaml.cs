namespace SolreVel.View
{
    using System;

    using SolreVel.Vm;

    /// <summary>
    /// Диалог настроек службы и клиента
    /// </summary>
    public partial class ChangeAllSettingsView
    {
        public ChangeAllSettingsView(SettingsVm vm)
        {
            DataContext = vm;
            InitializeComponent();
            // The view model leaves the bus with the dialog, so a later dialog's answers don't reach it.
            Unloaded += (s, e) => (DataContext as IDisposable)?.Dispose();
        }
    }
}
