namespace SelbeLia.Protocols.Mqtt.Client.DT.Settings
{
    using System;

    /// <summary>
    /// UI сервис протокола MQTT: редактор протокола.
    /// </summary>
    public interface IMqttProtocolUiService
    {
        IDisposable GetEditor(Common.Mqtt mqttProtocol);
    }
}
