/*
 * Empty service configuration, saved as XML through PersistIec68850ProtocolUiServiceConfig, whose
 * root element is Iec68850ProtocolUiService.
 */
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Library.Persistence;
using SelbeLia.Protocols.IEC61850.UI.Persistance;

namespace SelbeLia.Protocols.IEC61850.UI
{
    [SerializationType(SerializationType.Xml, typeof(PersistIec68850ProtocolUiServiceConfig))]
    public class Iec68850ProtocolUiServiceConfig : ItemServiceConfig
    {
    }
}
