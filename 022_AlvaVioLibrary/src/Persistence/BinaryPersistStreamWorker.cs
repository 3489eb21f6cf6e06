using System;
using System.IO;
using System.Xml;

namespace AlvaVio.Library.Persistence
{
    /// <summary>
    /// PersistStreamWorker для классов с SerializationType.Binary: объект ([Serializable]) хранится
    /// целиком, со своими закрытыми полями, кроме помеченных [NonSerialized]; в XML-элементе - в base64.
    /// </summary>
    public class BinaryPersistStreamWorker : PersistStreamWorker
    {
        public override void Save(Stream stream)
        {
            var data = BinarySerializerHlp.SerializeObject(SavingObject);
            stream.Write(data, 0, data.Length);
        }

        public override object Load(Stream stream)
        {
            using (var data = new MemoryStream())
            {
                stream.CopyTo(data);
                return Restore(BinarySerializerHlp.DeserializeObject(data.ToArray()));
            }
        }

        public override XmlElement SaveToXmlElement(string elementName)
        {
            var element = new XmlDocument().CreateElement(elementName);
            element.InnerText = Convert.ToBase64String(BinarySerializerHlp.SerializeObject(SavingObject));
            return element;
        }

        public override object Load(XmlElement element)
        {
            return Restore(BinarySerializerHlp.DeserializeObject(Convert.FromBase64String(element.InnerText)));
        }
    }
}
