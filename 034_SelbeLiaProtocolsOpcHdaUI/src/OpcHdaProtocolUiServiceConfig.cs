/*
 * A service configuration with no members of its own, serialized as XML through
 * PersistOpcHdaProtocolUiServiceConfig.
 */
#region using
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Library.Persistence;
using SelbeLia.Protocols.OpcHda.UI.Persistance;
#endregion

namespace SelbeLia.Protocols.OpcHda.UI
{
    [SerializationType(SerializationType.Xml, typeof(PersistOpcHdaProtocolUiServiceConfig))]
    public class OpcHdaProtocolUiServiceConfig : ItemServiceConfig
    {
    }
}
