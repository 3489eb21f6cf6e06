using System.Xml.Serialization;
using AlvaVio.Framework.Core.Services.Base.Persistance;

namespace SelbeLia.Controllers.RT.Services.ProjectManager.Persistance
{
    /// <summary>
    /// Класс-сериализатор для сервиса управления проектом
    /// </summary>
    [XmlRoot("ProjectManagerService")]
    public class PersistProjectManagerServiceConfig : PersistServiceBaseConfig
    {
    }
}
