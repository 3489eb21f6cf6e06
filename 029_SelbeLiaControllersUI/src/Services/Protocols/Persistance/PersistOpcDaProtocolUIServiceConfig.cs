/*
 * XML persistence type for the OPC DA UI service config, adding only the root name.
 */
using System.Xml.Serialization;
using AlvaVio.Framework.Core.Services.Base.Persistance;

namespace SelbeLia.Controllers.UI.Services.Protocols.Persistance
{    
    [XmlRoot("OpcDaProtocolUIService")]
    public class PersistOpcDaProtocolUIServiceConfig
         : PersistServiceBaseConfig
    {
    }
}
