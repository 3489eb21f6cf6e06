/*
 * Declares the select adorner service configuration on the shared adorner base and binds it to
 * PersistItemSelectAdornerServiceConfig for XML.
 */
namespace AlvaVio.Framework.Designer.UI.Services
{
    using AlvaVio.Framework.Designer.UI.Services.Persistance;
    using AlvaVio.Library.Persistence;

    [SerializationType(SerializationType.Xml, typeof(PersistItemSelectAdornerServiceConfig))]
    public class ItemSelectAdornerServiceConfig : BaseItemAdornerServiceConfig
    {
    }
}
