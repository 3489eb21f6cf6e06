using System.Xml.Serialization;
using AlvaVio.Framework.Core.Services.Base.Persistance;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.UI.Services.Visual
{
    /// <summary>
    /// Settings of the visual drop target (DragDrop.DropTargetService); it adds none to the base
    /// configuration.
    /// </summary>
    [SerializationType(SerializationType.Xml, typeof(PersistDropTargetServiceConfig))]
    public class DropTargetServiceConfig : ItemServiceConfig
    {
    }

    [XmlRoot("DropTargetService")]
    public class PersistDropTargetServiceConfig : PersistServiceBaseConfig
    {
    }
}
