/*
 * Pairs an item service configuration with the persisted form that its SerializationType attribute
 * names for XML serialization, under the element name given by XmlRoot. Neither class adds members
 * beyond its base.
 */
using System.Xml.Serialization;
using AlvaVio.Framework.Core.Services.Base.Persistance;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Library.Persistence;

namespace SelbeLia.View.UI.Services
{
    using SelbeLia.View.UI.Properties;

    [SerializationType(SerializationType.Xml, typeof (PersistEditResourceServiceConfig))]
    public class EditResourceServiceConfig : ItemServiceConfig
    {
    }

    [XmlRoot(ElementName = "SelbeLia.View.EditResourceService")]
    public class PersistEditResourceServiceConfig : PersistServiceBaseConfig
    {
    }
}
