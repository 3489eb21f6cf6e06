/*
 * XML persistence form of the error-reporting config, written under the root element
 * ErrorReportingService.
 */
using System.Xml.Serialization;
using AlvaVio.Framework.Core.Services.Base.Persistance;

namespace AlvaVio.Framework.Core.Services.Project.ErrorReporting.Persistance
{
    [XmlRoot("ErrorReportingService")]
    public class PersistErrorReportingServiceConfig : PersistServiceBaseConfig
    {
    }
}
