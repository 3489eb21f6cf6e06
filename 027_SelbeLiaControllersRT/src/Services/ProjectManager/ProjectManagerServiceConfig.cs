/*
 * XML-serialized configuration for the project manager service that adds no settings to
 * ItemServiceConfig.
 */
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Library.Persistence;
using SelbeLia.Controllers.RT.Services.ProjectManager.Persistance;

namespace SelbeLia.Controllers.RT.Services.ProjectManager
{
    [SerializationType(SerializationType.Xml, typeof(PersistProjectManagerServiceConfig))]
    public class ProjectManagerServiceConfig : ItemServiceConfig
    {
    }
}
