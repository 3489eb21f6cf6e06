/*
 * A dialog service whose editing is handed to the item's connection service. Alongside it sits a
 * config pair: the ServiceDefinition attribute points the service at its config, and the config
 * names the XML-persisted class it serializes through.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Base.Persistance;
using AlvaVio.Framework.Core.Services.Item;
using SelbeLia.Scheme.Services;
using AlvaVio.Framework.UI.Services.Visual;
using AlvaVio.Library.Persistence;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Windows.Controls;
using System.Windows;
using AlvaVio.Framework.Core.Services;

namespace SelbeLia.View.Services
{
    [XmlRoot("ConnectionDialogService")]
    public class PersistConnectionDialogServiceConfig : PersistServiceBaseConfig
    {
    }
    [DisplayName("Сервис диалога связи окна")]
    [ServiceDefinition(typeof(ConnectionDialogServiceConfig))]
    public class ConnectionDialogService : DialogService
    {
        /// <summary>
        /// True only when the connection service exists and the command returns an ItemInstance; a
        /// missing service gives null through the null-conditional call, and so false.
        /// </summary>
        public override bool EditDialog(ItemInstance obj, object parameter)
        {
            var couple = obj.GetService<ItemConnectionService>()?.ExecuteCommand("CreateIOLinkService.EditConverter", null) as ItemInstance;
            return (couple != null);

        }
    }

    [SerializationType(SerializationType.Xml, typeof(PersistConnectionDialogServiceConfig))]
    public class ConnectionDialogServiceConfig : ItemServiceConfig
    {
    }
}
