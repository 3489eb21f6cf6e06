/*
 * Declares the branch service configuration and, through the SerializationType attribute, binds it
 * to PersistBranchServiceConfig for XML persistence.
 */
namespace AlvaVio.Framework.Designer.UI.Services
{
    using AlvaVio.Framework.Core.Services.Item;
    using AlvaVio.Framework.Designer.UI.Services.Persistance;
    using AlvaVio.Library.Persistence;

    [SerializationType(SerializationType.Xml, typeof(PersistBranchServiceConfig))]
    public class BranchServiceConfig : ItemServiceConfig
    {
    }
}
