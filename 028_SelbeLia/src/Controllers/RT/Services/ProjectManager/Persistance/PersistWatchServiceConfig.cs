using System.Xml.Serialization;
using AlvaVio.Library.Persistence;
using System.Windows.Controls;
using AlvaVio.Framework.Core.Services.Base.Persistance;

namespace SelbeLia.Controllers.RT.Services.ProjectManager.Persistance
{
    /// <summary>
    /// Класс-сериализатор для сервиса наблюдения
    /// </summary>
    [XmlRoot("WatchService")]
    public class PersistWatchServiceConfig : PersistServiceBaseConfig
    {
      
    }
}
