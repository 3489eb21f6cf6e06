/*
 * Declares the hover adorner service configuration on the shared adorner base and binds it to
 * PersistItemHoverAdornerServiceConfig for XML.
 */
namespace AlvaVio.Framework.Designer.UI.Services
{
    using AlvaVio.Framework.Designer.UI.Services.Persistance;
    using AlvaVio.Library.Persistence;

    [SerializationType(SerializationType.Xml, typeof(PersistItemHoverAdornerServiceConfig))]
    public class ItemHoverAdornerServiceConfig : BaseItemAdornerServiceConfig
    {
    }
}
