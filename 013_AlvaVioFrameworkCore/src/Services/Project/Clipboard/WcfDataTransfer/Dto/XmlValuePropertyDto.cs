/*
 * Carries an XML property value across a data contract as outer-XML text, rebuilding it into an
 * XmlElement of a fresh document on demand.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Xml;

using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.Core.Services.Project.Clipboard.WcfDataTransfer.Dto
{
    [DataContract]
    public class XmlValuePropertyDto:PropertyDto
    {
        [DataMember]
        public string XmlValueString { get; set; }

        public XmlElement GetXmlElement()
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver set, external resources that the text refers to are not fetched
            // while it loads.
            doc.XmlResolver = null;
            StringReader reader = new StringReader(XmlValueString);
            doc.Load(reader);
            return doc.DocumentElement;
        }

        public void SetXmlElement(XmlElement xmlElement)
        {
            this.XmlValueString = xmlElement.OuterXml;
        }
    }
}
