/*
 * Declares the focus service configuration and, through the SerializationType attribute, binds it
 * to PersistFocusServiceConfig for XML persistence.
 */
namespace AlvaVio.Framework.Designer.UI.Services
{
    using AlvaVio.Framework.Core.Services.Item;
    using AlvaVio.Framework.Designer.UI.Services.Persistance;
    using AlvaVio.Library.Persistence;

    [SerializationType(SerializationType.Xml, typeof(PersistFocusServiceConfig))]
    public class FocusServiceConfig : ItemServiceConfig
    {
    }
}
