/*
 * XML shape for a list of FB elements, each with a Guid attribute and repeated PinID elements.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using SelbeLia.Hlp;

namespace Controllers.Configuration
{
    public class Map
    {
        [XmlElement("FB")]
        public FB[] Fbs;
    }

    public class FB
    {
        [XmlAttribute]
        public string Guid;

        [XmlElement("PinID")]
        public PinIDInItem[] PinIDs;
    }
}
