/*
 * The XML persisted form for the alarm compile service configuration, stored under the root
 * element CompileAlarmService. It has no members beyond its base class.
 */
using System.Xml.Serialization;
using AlvaVio.Framework.Core.Services.Base.Persistance;

namespace SelbeLia.Scheme.Services.CompileService.Persistance
{
    /// <summary>
    /// Постоянный класс типа 'CompileAlarmService'.
    /// </summary>
    [XmlRoot("CompileAlarmService")]
    public class PersistCompileAlarmServiceConfig : PersistServiceBaseConfig
    {
        public PersistCompileAlarmServiceConfig()
        {
        }
    }
}
