using AlvaVio.Framework.Core.Services.Project.VersionConverter;
using AlvaVio.Library.Persistence;
using SelbeLia.Controllers.Services.Project.VersionConverter.Persistance;

namespace SelbeLia.Controllers.Services.Project.VersionConverter
{
    /// <summary>
    /// SelbeLiaProjectVersionConverterServiceConfig
    /// </summary>
    [SerializationType(SerializationType.Xml, typeof(SelbeLiaPersistProjectVersionConverterServiceConfig))]
    public class SelbeLiaProjectVersionConverterServiceConfig : ProjectVersionConverterServiceConfig
    {
    }
}
