/*
 * Empty subclass of the converter service config that only sets the XML root element name used
 * when the config is serialized.
 */
namespace SelbeLia.Controllers.Services.Project.VersionConverter.Persistance
{
    using System.Xml.Serialization;
    using AlvaVio.Framework.Core.Services.Project.VersionConverter.Persistance;

    [XmlRoot(ElementName = "SelbeLiaProjectVersionConverterService")]
    public class SelbeLiaPersistProjectVersionConverterServiceConfig : PersistProjectVersionConverterServiceConfig
    {
    }
}
