/*
 * The XML form of the service configuration, written under the root element
 * OpcHdaProtocolUiService, adding nothing to the base configuration.
 */
#region using
using System.Xml.Serialization;
using AlvaVio.Framework.Core.Services.Base.Persistance;
#endregion

namespace SelbeLia.Protocols.OpcHda.UI.Persistance
{
    [XmlRoot("OpcHdaProtocolUiService")]
    public class PersistOpcHdaProtocolUiServiceConfig : PersistServiceBaseConfig
    {
    }
}
