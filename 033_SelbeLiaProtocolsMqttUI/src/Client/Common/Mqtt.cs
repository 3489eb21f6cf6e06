namespace SelbeLia.Protocols.Mqtt.Client.Common
{
    using System;
    using System.Collections.Generic;

    using AlvaVio.Framework.Core.Common;
    using AlvaVio.Framework.Core.DataModel.Instances;
    using AlvaVio.Framework.Core.DataModel.Types;
    using AlvaVio.Framework.Core.Services.Visual;

    using SelbeLia.Protocols.Mqtt.Client.DT.Settings;
    using SelbeLia.Scheme.Common;

    /// <summary>
    /// Протокол MQTT: адрес брокера; редактор даёт IMqttProtocolUiService.
    /// </summary>
    public class Mqtt : IEditorAdapter
    {
        public ItemInstance HostItem { get; set; }

        /// <summary>
        /// Адрес брокера MQTT: настройка EndPoint протокола (хранится в объекте проекта).
        /// </summary>
        public string EndPoint
        {
            get { return this.EndPointSetting?.GetPropertyValue<string>(SchemeProperties.InitialValue) ?? string.Empty; }
            set { this.EndPointSetting?.SetProperty(SchemeProperties.InitialValue, value); }
        }

        private ItemInstance EndPointSetting => this.HostItem?.FindChildByRefName("Settings")?.FindChildByRefName("EndPoint");

        #region IEditorAdapter

        /// <inheritdoc />
        public IDisposable GetEditor(VisualInstance instance)
        {
            this.HostItem = instance.ItemInstance;
            return instance.ProjectInstance.GetService<IMqttProtocolUiService>().GetEditor(this);
        }

        /// <inheritdoc />
        public IEnumerable<HostPanel> GetPanels()
        {
            return null;
        }

        /// <inheritdoc />
        public VisualType GetVisualType()
        {
            return CommonItems.CommonEditor;
        }

        /// <inheritdoc />
        public bool HasEditor()
        {
            return true;
        }

        #endregion
    }
}
