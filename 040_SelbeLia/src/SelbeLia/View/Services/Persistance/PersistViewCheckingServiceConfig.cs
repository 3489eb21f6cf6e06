/*
 * Configuration for the view checking service, serialized as XML under the root element
 * ViewCheckingService. It adds no members to its base.
 */
using AlvaVio.Framework.Core.Services.Base.Persistance;
using System.Xml.Serialization;
using AlvaVio.Framework.SelbeLia;
using static AlvaVio.Library.Utils;

namespace SelbeLia.View.Services.Persistance
{
    [XmlRoot("ViewCheckingService")]
    public class PersistViewCheckingServiceConfig : PersistServiceBaseConfig
    {
    }
}
