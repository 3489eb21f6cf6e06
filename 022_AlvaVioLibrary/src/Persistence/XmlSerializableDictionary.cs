using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace AlvaVio.Library.Persistence
{
    /// <summary>
    /// A dictionary that XmlSerializer can write and read: one &lt;item&gt; element a pair, with
    /// &lt;key&gt; and &lt;value&gt; inside.
    /// </summary>
    public class XmlSerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
    {
        public XmlSerializableDictionary()
        {
        }

        public XmlSerializableDictionary(IDictionary<TKey, TValue> dictionary)
            : base(dictionary)
        {
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            var keySerializer = XmlSerializerCache.GetSerializer(typeof(TKey), "key");
            var valueSerializer = XmlSerializerCache.GetSerializer(typeof(TValue), "value");
            bool isEmpty = reader.IsEmptyElement;
            reader.Read();
            if (isEmpty)
                return;
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Read();
                    continue;
                }
                reader.ReadStartElement("item");
                var key = (TKey)keySerializer.Deserialize(reader);
                var value = (TValue)valueSerializer.Deserialize(reader);
                reader.ReadEndElement();
                this[key] = value;
                reader.MoveToContent();
            }
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            var keySerializer = XmlSerializerCache.GetSerializer(typeof(TKey), "key");
            var valueSerializer = XmlSerializerCache.GetSerializer(typeof(TValue), "value");
            var namespaces = new XmlSerializerNamespaces();
            namespaces.Add("", "");
            foreach (var pair in this)
            {
                writer.WriteStartElement("item");
                keySerializer.Serialize(writer, pair.Key, namespaces);
                valueSerializer.Serialize(writer, pair.Value, namespaces);
                writer.WriteEndElement();
            }
        }
    }
}
