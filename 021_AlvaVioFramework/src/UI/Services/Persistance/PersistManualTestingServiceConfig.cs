/*
 * Declares a persistence config serialized under the XML root element ManualTestingService, adding
 * no members to its base.
 */
using System.Xml.Serialization;
using AlvaVio.Framework.Core.Services.Base.Persistance;

namespace AlvaVio.Framework.UI.Services.Persistance
{
    [XmlRoot("ManualTestingService")]
    public class PersistManualTestingServiceConfig : PersistServiceBaseConfig
    {
    }
}
