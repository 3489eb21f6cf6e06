/*
 * Declares XML-serialization configuration classes with no members of their own: two extend
 * PersistConnectionServiceConfig and one extends PersistServiceBaseConfig. Each XmlRoot attribute
 * sets the element name its configuration is written under.
 */
using System.Xml.Serialization;
using AlvaVio.Framework.Core.Services.Base.Persistance;
using AlvaVio.Framework.Designer.UI.Services.Persistance;

namespace AlvaVio.Framework.UI.Services.Visual.Document.Persistance
{
    [XmlRoot("SelbeLia.Scheme.ConnectionService")]
    public class PersistSchemeConnectionServiceConfig : PersistConnectionServiceConfig
    {
    }
    
    [XmlRoot("SelbeLia.Scheme.ConnectionService.LD")]
    public class PersistLDConnectionServiceConfig : PersistConnectionServiceConfig
    {
    }
    

    [XmlRoot("VisualConnectionService")]
    public class PersistVisualConnectionServiceConfig : PersistServiceBaseConfig
    {
    }
}
