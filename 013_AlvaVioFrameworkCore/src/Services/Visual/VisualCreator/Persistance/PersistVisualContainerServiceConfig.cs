/*
 * XML form rooted at VisualContainer, adding no settings beyond the base persisted service config.
 */
using AlvaVio.Framework.Core.Services.Base.Persistance;
using AlvaVio.Framework.Core.DataModel.Types;
using System.Xml.Serialization;

namespace AlvaVio.Framework.Core.Services.Visual.VisualCreator.Persistance
{
    [XmlRoot("VisualContainer")]
    public class PersistVisualContainerServiceConfig : PersistServiceBaseConfig
    {
    }
}
