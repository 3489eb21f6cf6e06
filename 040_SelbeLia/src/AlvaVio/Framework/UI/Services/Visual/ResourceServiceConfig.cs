/*
 * Pairs a resource service configuration with an XML-persisted counterpart; neither class adds
 * members, so both hold only what their base classes define.
 */
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Base.Persistance;
using AlvaVio.Library.Persistence;
using System.Xml;
using System.Xml.Serialization;
using AlvaVio.Framework.SelbeLia;
using AlvaVio.Library.Services;

namespace AlvaVio.Framework.UI.Services.Visual
{
    /// <summary>
    /// Marks XML as the serialization kind and PersistResourceServiceConfig as the persisted type.
    /// </summary>
    [SerializationType(SerializationType.Xml, typeof(PersistResourceServiceConfig))]
    public class ResourceServiceConfig : ServiceBaseConfig
    {
        public ResourceServiceConfig()
            : base()
        {

        }
    }

    /// <summary>
    /// XmlSerializer uses a ResourceService root element instead of the class name.
    /// </summary>
    [XmlRoot("ResourceService")]
    public class PersistResourceServiceConfig : PersistServiceBaseConfig
    {
        public PersistResourceServiceConfig()
            : base()
        {

        }
    }
}
