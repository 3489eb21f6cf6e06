using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.UI.Services.Visual.Document.Persistance;
using AlvaVio.Library.Persistence;
using SelbeLia.Scheme.Services.Persistance;

namespace SelbeLia.Scheme.Services
{
    /// <summary>
    /// Конфигурация сервиса проверки схем.
    /// </summary>
    [SerializationTypeAttribute(SerializationType.Xml, typeof(PersistSchemeCheckingServiceConfig))]
    public class SchemeCheckingServiceConfig : ServiceBaseConfig
    {
    }
}
