namespace SelbeLia.Protocols.Mqtt.Client.DT.ViewModels
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    using AlvaVio.Library.CustomControls;

    /// <summary>
    /// Модель представления редактора MQTT: адрес брокера протокола.
    /// </summary>
    public class MqttEditorControlViewModel : INotifyPropertyChanged
    {
        private Common.Mqtt mqtt;

        /// <summary>
        /// Дерево элементов протокола.
        /// </summary>
        public CheckedTreeView CheckedTreeViewControl { get; } = new CheckedTreeView();

        public string EndPoint
        {
            get { return this.mqtt?.EndPoint; }
            set
            {
                this.mqtt.EndPoint = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// parameters[0] — протокол Mqtt; без него создаётся новый.
        /// </summary>
        public void Init(params object[] parameters)
        {
            this.mqtt = parameters?[0] as Common.Mqtt ?? new Common.Mqtt();
            this.OnPropertyChanged(nameof(this.EndPoint));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
