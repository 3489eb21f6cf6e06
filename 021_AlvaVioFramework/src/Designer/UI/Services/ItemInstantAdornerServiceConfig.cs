/*
 * Declares the instant adorner service configuration on the shared adorner base and binds it to
 * PersistItemInstantAdornerServiceConfig for XML.
 */
namespace AlvaVio.Framework.Designer.UI.Services
{
    using AlvaVio.Framework.Designer.UI.Services.Persistance;
    using AlvaVio.Library.Persistence;

    [SerializationType(SerializationType.Xml, typeof(PersistItemInstantAdornerServiceConfig))]
    public class ItemInstantAdornerServiceConfig : BaseItemAdornerServiceConfig
    {
    }
}
