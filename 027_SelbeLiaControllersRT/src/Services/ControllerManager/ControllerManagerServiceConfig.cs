/*
 * Settings of the controller manager service, persisted as XML through the persist type named in
 * the attribute.
 */
using SelbeLia.Controllers.RT.Services.ControllerManager.Persistance;

using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Library.Persistence;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SelbeLia.Controllers.RT.Services.ControllerManager
{
    [SerializationType(SerializationType.Xml, typeof(PersistControllerManagerServiceConfig))]
    public class ControllerManagerServiceConfig : ItemServiceConfig
    {
        public Dictionary<int, PlatformDef> Platforms;
    }

    public class PlatformDef
    {
        /// <summary>
        /// Id, Name and DisplayName serialize as XML attributes, not elements.
        /// </summary>
        [XmlAttribute]
        public int Id;
        [XmlAttribute]
        public string Name;
        [XmlAttribute]
        public string DisplayName;
    }
}
