/*
 * Gives the base persisted service settings the XML root element IncludedLibrariesService and adds
 * no fields of its own.
 */
using AlvaVio.Framework.Core.Services.Base.Persistance;
using System.Xml.Serialization;

namespace AlvaVio.Framework.DbStore.Services.Item.Library.Persistance
{
    [XmlRoot(ElementName = "IncludedLibrariesService")]
    public class PersistIncludedLibrariesServiceConfig : PersistServiceBaseConfig
    {
    }

}
