using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Library.Persistence;

namespace SelbeLia.Controllers.UI.Services.Protocols.OPCUAProtocolUI
{
    /// <summary>
    ///     Серивис OPCUAProtocolUI.
    /// </summary>
    [SerializationType(SerializationType.Xml, typeof(Persistance.PersistOPCUAProtacolUIServiceConfig))]
    public class OPCUAProtocolUIServiceConfig : ItemServiceConfig
    {
    }
}
