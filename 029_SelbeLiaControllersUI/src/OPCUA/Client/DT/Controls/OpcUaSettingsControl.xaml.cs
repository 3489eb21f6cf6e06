using System;
using System.Windows.Controls;
using SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.DT.ViewModels;

namespace SelbeLia.Controllers.UI.OPCUA.Client.DT.Controls
{
    /// <summary>
    /// Логика взаимодействия для OpcUaSettingsControl.xaml: настройки соединения и прочие настройки OPC UA.
    /// </summary>
    public sealed partial class OpcUaSettingsControl : UserControl
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public OpcUaSettingsControl()
        {
            InitializeComponent();
            // «Применить» с верными настройками закрывает окно, в котором размещён контрол.
            ((OpcUaSettingsControlViewModel)DataContext).Close += () => Close();
        }

        /// <summary>
        /// Закрыть окно, в котором размещён контрол.
        /// </summary>
        public event Action Close = () => { };
    }
}
