using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Library.Persistence;
using SelbeLia.Controllers.UI.Services.Protocols.Persistance;

namespace SelbeLia.Controllers.UI.Services.Protocols.OpcDaProtocolUI
{
    /// <summary>
    ///     Серивис OPCDAProtocolUI.
    /// </summary>
    [SerializationType(SerializationType.Xml, typeof(PersistOpcDaProtocolUIServiceConfig))]
    public class OpcDAProtocolUIServiceConfig : ItemServiceConfig
    {
    }
}
