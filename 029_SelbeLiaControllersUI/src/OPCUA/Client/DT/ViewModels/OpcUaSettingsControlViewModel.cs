using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.DT.ViewModels
{
    /// <summary>
    /// Модель представления окна настроек OPC UA: настройки соединения и прочие настройки.
    /// </summary>
    public class OpcUaSettingsControlViewModel : INotifyPropertyChanged
    {
        public OpcUaConnectionSettingsViewModel ConnectionSettings { get; private set; } = new OpcUaConnectionSettingsViewModel();

        public OpcUaOtherSettingsViewModel OtherSettings { get; private set; } = new OpcUaOtherSettingsViewModel();

        /// <summary>
        /// Задаёт настройки; вместо null остаются настройки по умолчанию.
        /// </summary>
        public void Init(OpcUaConnectionSettingsViewModel connectionSettings, OpcUaOtherSettingsViewModel otherSettings)
        {
            ConnectionSettings = connectionSettings ?? ConnectionSettings;
            OtherSettings = otherSettings ?? OtherSettings;
            OnPropertyChanged(nameof(ConnectionSettings));
            OnPropertyChanged(nameof(OtherSettings));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
