namespace SolreVel.View
{
    using SolreVel.Vm;

    /// <summary>
    /// Диалог настроек клиента (без службы)
    /// </summary>
    public partial class ChangeOnlyClientSettingsView
    {
        public ChangeOnlyClientSettingsView(ClientSettingsVm vm)
        {
            DataContext = vm;
            InitializeComponent();
        }
    }
}
