using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Library.Persistence;
using SelbeLia.View.Services.Persistance;

namespace SelbeLia.View.Services
{
    /// <summary>
    /// Конфигурация сервиса ViewCheckingService
    /// </summary>
    [SerializationType(SerializationType.Xml, typeof(PersistViewCheckingServiceConfig))]
    public class ViewCheckingServiceConfig : ServiceBaseConfig
    {

    }
}
