/*
 * Builds the MQTT editor on request. It creates a client control and passes the protocol object to
 * the control's view model. It then returns the control wrapped in a ControlShell, so the caller
 * only sees an IDisposable.
 */
namespace SelbeLia.Protocols.Mqtt.UI
{
    using System;
    using System.ComponentModel;

    using SelbeLia.Protocols.OpcHda.UI;

    using SelbeLia.Protocols.Mqtt.Client.DT.Settings;
    using SelbeLia.Protocols.Mqtt.Client.DT.ViewModels;
    using SelbeLia.Protocols.Mqtt.UI.Client.DT.Controls;

    using AlvaVio.Framework.Core.Services;
    using AlvaVio.Framework.Core.Services.Project;

    [DisplayName("Сервис работы с Mqtt протоколом")]
    [ServiceRegisterType(typeof(IMqttProtocolUiService))]
    [ServiceDefinition(typeof(MqttProtocolUiServiceConfig))]
    public class MqttProtocolUiService : ProjectService, IMqttProtocolUiService
    {
        #region IMqttProtocolUiService

        /// <inheritdoc />
        public IDisposable GetEditor(SelbeLia.Protocols.Mqtt.Client.Common.Mqtt opcDaProtocol)
        {
            // The constructor has already wired the check box forwarding, so Init runs on a fully
            // built control.
            MqttClientControl opcDaClientControl = new MqttClientControl();
            ((MqttEditorControlViewModel) opcDaClientControl.DataContext).Init(new object[] { opcDaProtocol, null });
            // The shell's Content holds the editor, and the caller decides where to place it.
            return new ControlShell { Content = opcDaClientControl };
        }
        #endregion
    }
}
