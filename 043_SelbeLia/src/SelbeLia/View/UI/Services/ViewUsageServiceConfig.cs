/*
 * Pairs a config type for the view usage service with an XML persistence type; the
 * SerializationType attribute links the two, and the persisted element is named ViewUsageService.
 */
using AlvaVio.Library.Persistence;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.Services.Base.Persistance;
using System.Xml.Serialization;
using AlvaVio.Framework.Core.Services;
using SelbeLia.View;

namespace SelbeLia.View.UI.Services
{  
    [SerializationType(SerializationType.Xml, typeof(PersistViewUsageServiceConfig))]
    public class ViewUsageServiceConfig : ItemServiceConfig
    {

    }

    [XmlRoot("ViewUsageService")]
    public class PersistViewUsageServiceConfig : PersistServiceBaseConfig
    {
    }
}
