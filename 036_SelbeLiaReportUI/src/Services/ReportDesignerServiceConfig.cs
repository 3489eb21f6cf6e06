using System.Xml.Serialization;
using AlvaVio.Framework.Core.Services.Item.Persistance;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Library.Persistence;

namespace SelbeLia.Report.UI.Services
{
    [XmlRoot("ReportDesignerService")]
    public class PersistReportDesignerServiceConfig : PersistVisualServiceConfig
    {
    }

    /// <summary>
    /// Конфигурация <see cref="ReportDesignerService" />.
    /// </summary>
    [SerializationType(SerializationType.Xml, typeof(PersistReportDesignerServiceConfig))]
    public class ReportDesignerServiceConfig : VisualServiceConfig
    {
    }
}
