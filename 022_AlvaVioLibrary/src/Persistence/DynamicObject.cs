using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace AlvaVio.Library.Persistence
{
    /// <summary>
    /// Объект любого типа в XML вместе с именем своего типа (атрибут Type), чтобы его можно было
    /// создать заново: элемент с атрибутом Type, внутри которого объект в виде XmlSerializer.
    /// </summary>
    public class DynamicObject : IXmlSerializable
    {
        private const string TypeAttribute = "Type";
        private object _object;
        private XmlElement _element;

        public DynamicObject()
        {
        }

        public DynamicObject(object obj)
        {
            _object = obj;
        }

        /// <summary>
        /// Объект из элемента вида, который пишет DynamicObject (создается CreateObject).
        /// </summary>
        public DynamicObject(XmlElement element)
        {
            _element = element;
        }

        public object CreateObject()
        {
            if (_object != null || _element == null)
                return _object;
            var type = Type.GetType(_element.GetAttribute(TypeAttribute), true);
            XmlElement content = null;
            foreach (XmlNode node in _element.ChildNodes)
                if (node is XmlElement)
                {
                    content = (XmlElement) node;
                    break;
                }
            if (content == null)
                return Activator.CreateInstance(type);
            using (var reader = new XmlNodeReader(content))
                _object = XmlSerializerCache.GetSerializer(type).Deserialize(reader);
            return _object;
        }

        public string SaveToString()
        {
            var document = new XmlDocument();
            using (var writer = document.CreateNavigator().AppendChild())
            {
                writer.WriteStartElement("DynamicObject");
                WriteXml(writer);
                writer.WriteEndElement();
            }
            return document.DocumentElement.OuterXml;
        }

        public static object LoadObjectFromString(string data)
        {
            var document = new XmlDocument();
            document.LoadXml(data);
            return new DynamicObject(document.DocumentElement).CreateObject();
        }

        XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            var document = new XmlDocument();
            _element = (XmlElement) document.ReadNode(reader);
            _object = null;
        }

        public void WriteXml(XmlWriter writer)
        {
            if (_object == null)
            {
                if (_element != null)
                {
                    writer.WriteAttributeString(TypeAttribute, _element.GetAttribute(TypeAttribute));
                    foreach (XmlNode node in _element.ChildNodes)
                        node.WriteTo(writer);
                }
                return;
            }
            var type = _object.GetType();
            writer.WriteAttributeString(TypeAttribute, type.FullName + ", " + type.Assembly.GetName().Name);
            var namespaces = new XmlSerializerNamespaces();
            namespaces.Add("", "");
            XmlSerializerCache.GetSerializer(type).Serialize(writer, _object, namespaces);
        }
    }
}
