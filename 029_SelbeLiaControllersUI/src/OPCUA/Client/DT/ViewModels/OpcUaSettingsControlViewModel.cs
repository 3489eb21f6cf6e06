using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using AlvaVio.Library.MVVM.Commands;

namespace SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.DT.ViewModels
{
    /// <summary>
    /// Модель представления окна настроек OPC UA: настройки соединения и прочие настройки.
    /// </summary>
    public class OpcUaSettingsControlViewModel : INotifyPropertyChanged
    {
        public OpcUaSettingsControlViewModel()
        {
            ApplyCommand = new RelayCommand(Apply);
        }

        /// <summary>
        /// Кнопка «Применить».
        /// </summary>
        public ICommand ApplyCommand { get; }

        /// <summary>
        /// Настройки применены и верны: окно закрывается.
        /// </summary>
        public event Action Close;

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

        /// <summary>
        /// Применяет настройки соединения (их ApplyChangesCommand) и закрывает окно, когда ни одна из настроек не содержит ошибок.
        /// </summary>
        public void Apply()
        {
            ConnectionSettings.ApplyChanngesCommandHandler();
            if (!ConnectionSettings.HasErrors && !OtherSettings.HasErrors)
                Close?.Invoke();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
