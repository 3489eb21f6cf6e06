/*
 * Classes that XmlSerializer maps to and from a template's XML. PersistTemplate holds the shared
 * items, the template definitions and a tree of nodes. Each TemplateDef holds the property
 * settings and items for one TemplateID.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using SelbeLia.Common;

namespace FB.Persist
{
    /// <summary>
    /// Хранение информации шаблона в XML
    /// </summary>
    public class PersistTemplate
    {
        /// <summary>
        /// Every element under the TemplateItems wrapper is read as the type given by its name: Pin
        /// becomes PersistPin, Pout PersistPout, Group PersistGroup.
        /// </summary>
        [XmlArray("TemplateItems")]
        [XmlArrayItem("Pin", typeof(PersistPin))]
        [XmlArrayItem("Pout", typeof(PersistPout))]
        [XmlArrayItem("Group", typeof(PersistGroup))]
        public List<PersistItemBase> Items;

        /// <summary>
        /// Шаблоны для объекта
        /// </summary>
        [XmlArray("TemplateDefinitions")]
        [XmlArrayItem("TemplateDef", typeof(TemplateDef))]
        public List<TemplateDef> TemplateDefs;

        /// <summary>
        /// A recursive tree in which each node carries a TemplateID and nested Node children.
        /// </summary>
        public PersistTemplateNode TemplateTree;

        /// <summary>
        /// Базовый адрес конечных контактов
        /// </summary>
        [XmlAttribute]
        public int BasePinAddress = 1;

    }

    public class TemplateDef
    {
        [XmlAttribute]
        public int TemplateID;

        [XmlElement("SetProperty")]
        public SetPropertyDef[] SetPropertyDefs;

        /// <summary>
        /// With no wrapper, the Pin, Pout and Group elements sit directly inside TemplateDef.
        /// </summary>
        [XmlElement("Pin", typeof(PersistPin))]
        [XmlElement("Pout", typeof(PersistPout))]
        [XmlElement("Group", typeof(PersistGroup))]
        public List<PersistItemBase> Items;

        /// <summary>
        /// XmlSerializer needs this parameterless constructor to build instances on read.
        /// </summary>
        public TemplateDef()
        {
        }

        public TemplateDef(int templateID)
        {
            TemplateID = templateID;
        }

    }

    public class SetPropertyDef
    {
        [XmlAttribute]
        public int PropID;

        [XmlAttribute]
        public string Value;
    }

    public class PersistTemplateNode
    {
        [XmlAttribute]
        public int TemplateID;

        /// <summary>
        /// Each repeated Node child element becomes one entry of this array.
        /// </summary>
        [XmlElement("Node")]
        public PersistTemplateNode[] Childs;
    }
}
