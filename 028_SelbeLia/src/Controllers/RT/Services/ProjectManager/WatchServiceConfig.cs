using System.Xml.Serialization;
using AlvaVio.Library.Persistence;

using AlvaVio.Framework.Core.Services.Item;

namespace SelbeLia.Controllers.RT.Services.ProjectManager
{
    /// <summary>
    /// Конфигурация для сервиса отладки
    /// </summary>
    [SerializationType(SerializationType.Xml, typeof(SelbeLia.Controllers.RT.Services.ProjectManager.Persistance.PersistWatchServiceConfig))]
    public class WatchServiceConfig : ItemServiceConfig
    {
    }
}
