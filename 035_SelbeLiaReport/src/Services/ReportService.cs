/*
 * Defines an item service for reports together with its runtime and persisted configuration
 * classes, linked through the ServiceDefinition and SerializationType attributes. Constructing the
 * service makes sure the report library is initialized first.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Base.Persistance;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Library.Persistence;


namespace SelbeLia.Report.Services
{
    [XmlRoot("ReportService")]
    public class PersistReportServiceConfig : PersistServiceBaseConfig
    {
    }

    [DisplayName("Сервис отчета")]
    [ServiceDefinition(typeof(ReportServiceConfig))]
    public class ReportService : ItemService, IDisposable
    {
        public ReportService()
        {
            if (!ReportInitializer.IsInitialized)
                ReportInitializer.Initialize();
        }

        public ItemInstance Item
        {
            get
            {
                // A visual instance is mapped to its underlying item; otherwise the instance
                // itself is returned as an item, or null if it is neither.
                var instance = base.Instance;
                var visualInstance = instance as VisualInstance;
                return visualInstance == null? instance as ItemInstance: visualInstance.ItemInstance;
            }
        }

        public new ReportServiceConfig Config
        {
            // The hard cast throws InvalidCastException if the service config is of another type.
            get { return (ReportServiceConfig)base.ServiceConfig; }
        }

        public void Dispose()
        {
        }
    }

    [SerializationType(SerializationType.Xml, typeof (PersistReportServiceConfig))]
    public class ReportServiceConfig : ServiceBaseConfig
    {
    }
}
