/*
 * Persisted branch service configuration, marked Serializable and written by XmlSerializer under
 * the root element BranchService.
 */
namespace AlvaVio.Framework.Designer.UI.Services.Persistance
{
    using AlvaVio.Framework.Core.Services.Item.Persistance;
    using System;
    using System.Xml.Serialization;

    [Serializable, XmlRoot("BranchService")]
    public class PersistBranchServiceConfig : PersistItemServiceConfig
    {
    }
}
