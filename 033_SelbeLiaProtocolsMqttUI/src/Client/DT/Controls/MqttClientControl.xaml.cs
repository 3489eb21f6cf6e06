/*
 * Hosts the MQTT editor view. After its markup loads, it reads its view model from DataContext. It
 * then re-raises the tree's group check box checked and unchecked events as its own Checked and
 * Uncheked events, so owners can listen without reaching into the view model.
 */
namespace SelbeLia.Protocols.Mqtt.UI.Client.DT.Controls
{
    using System;
    using System.Windows.Controls;

    using SelbeLia.Protocols.Mqtt.Client.DT.ViewModels;

    /// <summary>
    /// Логика взаимодействия для MqttClientControl.xaml
    /// </summary>
    public partial class MqttClientControl : UserControl, IDisposable
    {
        #region Properties

        /// <summary>
        /// Контекст данных контрола
        /// </summary>
        public MqttEditorControlViewModel OpcDaEditorControlDc
        {
            // The cast throws if DataContext holds another type, and yields null if DataContext is
            // unset.
            get { return (MqttEditorControlViewModel)this.DataContext; }
        }

        #endregion

        public event System.Windows.RoutedEventHandler Checked;

        public event System.Windows.RoutedEventHandler Uncheked;

        /// <summary>
        /// Конструктор контрола
        /// </summary>
        public MqttClientControl() : base()
        {
            // The subscriptions below read DataContext, so they must follow InitializeComponent. A
            // null DataContext would throw there.
            InitializeComponent();

            // Forwards the original sender and arguments unchanged. The null check skips raising
            // when no one has subscribed.
            this.OpcDaEditorControlDc.CheckedTreeViewControl.GroupCheckBoxCheckedHandler += (sender, e) => { this.Checked?.Invoke(sender, e); } ;
            this.OpcDaEditorControlDc.CheckedTreeViewControl.GroupCheckBoxUnCheckedHandler += (sender, e) => { this.Uncheked?.Invoke(sender, e); };
        }

        /// <inheritdoc />
        public void Dispose()
        {

        }
    }
}
