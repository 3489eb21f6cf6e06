/*
 * Configuration type for ErrorReportingService that declares XML serialization through
 * PersistErrorReportingServiceConfig and adds no members to ServiceBaseConfig.
 */
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Project.ErrorReporting.Persistance;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.Core.Services.Project.ErrorReporting
{
    [SerializationType(SerializationType.Xml, typeof(PersistErrorReportingServiceConfig))]
    public class ErrorReportingServiceConfig : ServiceBaseConfig
    {
    }
}
