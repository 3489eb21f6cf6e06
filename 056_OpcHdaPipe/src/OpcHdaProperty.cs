/*
 * Serializable result types for attribute reads. Each collection holds one item's name and path
 * with a flat list of id/value pairs, and the constants name the two attribute ids that the
 * service asks for.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace OpcHdaPipe
{
    [DataContract]
    public class OpcHdaPropertyCollection
    {
        public OpcHdaPropertyCollection()
        {
            // The list starts empty, so an item with no attributes read still serializes an empty
            // list rather than null.
            Properties = new List<OpcHdaProperty>();
        }
        [DataMember]
        public string ItemName { get; set; }
        [DataMember]
        public string ItemPath { get; set; }
        [DataMember]
        public List<OpcHdaProperty> Properties { get; set; }
    }

    [DataContract]
    public class OpcHdaProperty
    {
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public string Value { get; set; }
    }
    /// <summary>
    /// These ids are the attribute ids the service requests, and they show up again as
    /// OpcHdaProperty.Id.
    /// </summary>
    public static class OpcHdaPropertyType
    {
        public const int DataType = 1;
        public const int Description = 2;
    }
}
