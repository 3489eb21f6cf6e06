/*
 * Models a configuration tree read from XML. Each Element holds nested Elements and a flat list of
 * name/value Property pairs, and exposes itself to tree controls through ITreeViewElement. Typed
 * accessors read those pairs by name through the string indexer and map them to a parameter kind
 * and a .NET value type.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using AlvaVio.Library;
using AlvaVio.OPC;

namespace Controllers.Protocols.TREI5B05.MasterOPCConfig
{
    [XmlRoot("Root")]
    public class Element : ITreeViewElement
    {
        [XmlElement("Element")]
        public List<Element> Elements;

        [XmlElement("Property")]
        public List<Property> Properties;

        public string Name
        {
            get { return this["MasterOpc.NameInTree"]; }
        }

        public object GetKey()
        {
            return this;
        }

        List<ITreeViewElement> ITreeViewElement.Childs
        {
            get
            {
                if (Elements == null)
                    return new List<ITreeViewElement>();
                return Elements.ConvertAll(input => (ITreeViewElement) input);
            }
        }

        /// <summary>
        /// Returns the value of the first property with the given name. Properties must be non-null
        /// and contain that name; otherwise the lookup dereferences null and throws.
        /// </summary>
        public string this[string name]
        {
            get { return Properties.Find(property => property.name == name).value; }
        }

        public TREI5B05ParamType TREI5B05ParamType
        {
            get
            {
                // Any kind string other than the two listed, including an empty one, maps to
                // Неопределен.
                switch (this["MasterOpc.Kind"])
                {
                    case "ПеременнаяЧтение": return TREI5B05ParamType.ПеременнаяЧтение;
                    case "ПеременнаяЗапись": return TREI5B05ParamType.ПеременнаяЗапись;
                    default: return TREI5B05ParamType.Неопределен;
                } 
            }
        }



        public Type ValueType
        {
            get
            {
                string valueType = this["ValueTypeName"];
                switch (valueType)
                {
                    case "System.Boolean": return typeof(bool);
                    // DataSize sets the width here: "2" gives short and anything else gives int.
                    // "System.Double" is narrowed to float.
                    case "System.Int32": return this["DataSize"] == "2" ? typeof(short) : typeof(int);
                    case "System.Double": return typeof(float);
                    default: return TypeHlp.StringToType(valueType);
                }
            }
        }
    }

	public class Property
	{
		[XmlAttribute] public string name;
		[XmlAttribute] public string value;
	}
}
