// Stands in for the OPC .NET API (OpcNetApi.dll), namespace Opc.Da: the Data Access server wrapper,
// browsing and item properties.
using System;
using System.Collections.Generic;
using System.Xml;

namespace Opc.Da
{
    public struct PropertyID
    {
        public PropertyID(XmlQualifiedName name, int code)
        {
            Name = name;
            Code = code;
        }

        public XmlQualifiedName Name { get; }
        public int Code { get; }

        public override string ToString() => Name?.Name;
    }

    /// <summary>The standard item properties the callers ask for.</summary>
    public static class Property
    {
        public const string OPC_DATA_ACCESS = "http://opcfoundation.org/webservices/XMLDA/1.0/";

        public static readonly PropertyID DATATYPE = new PropertyID(new XmlQualifiedName("dataType", OPC_DATA_ACCESS), 1);
        public static readonly PropertyID ACCESSRIGHTS = new PropertyID(new XmlQualifiedName("accessRights", OPC_DATA_ACCESS), 5);
        public static readonly PropertyID DESCRIPTION = new PropertyID(new XmlQualifiedName("description", OPC_DATA_ACCESS), 101);
    }

    public class BrowseFilters
    {
        public bool ReturnAllProperties { get; set; }
        public bool ReturnPropertyValues { get; set; }
        public PropertyID[] PropertyIDs { get; set; }
    }

    /// <summary>Where a split browse continues; the stand-in returns whole branches, so it stays null.</summary>
    public class BrowsePosition
    {
    }

    public class BrowseElement
    {
        public string Name { get; set; }
        public string ItemName { get; set; }
        public string ItemPath { get; set; }
        public bool HasChildren { get; set; }
    }

    public class ItemProperty
    {
        public PropertyID ID { get; set; }
        public string Description { get; set; }
        public Type DataType { get; set; }
        public object Value { get; set; }
        public string ItemName { get; set; }
        public string ItemPath { get; set; }
        public string DiagnosticInfo { get; set; }
    }

    /// <summary>The properties of one item.</summary>
    public class ItemPropertyCollection : List<ItemProperty>
    {
        public ItemPropertyCollection(ItemIdentifier item)
        {
            ItemName = item?.ItemName;
            ItemPath = item?.ItemPath;
        }

        public string ItemName { get; set; }
        public string ItemPath { get; set; }
        public ResultID ResultID { get; set; }
    }

    /// <summary>Value of the accessRights property.</summary>
    public enum accessRights
    {
        readable = 1,
        writable = 2,
        readWritable = 3
    }

    /// <summary>What a connected Data Access server instance does.</summary>
    public interface IServer : Opc.IServer
    {
        void SetResultFilters(int filters);
        BrowseElement[] Browse(ItemIdentifier itemID, BrowseFilters filters, out BrowsePosition position);
        ItemPropertyCollection[] GetProperties(ItemIdentifier[] itemIDs, PropertyID[] propertyIDs, bool returnValues);
    }

    public class Server : Opc.Server
    {
        public Server(Factory factory, URL url) : base(factory, url) { }

        public void SetResultFilters(int filters) => Connected<IServer>().SetResultFilters(filters);

        public BrowseElement[] Browse(ItemIdentifier itemID, BrowseFilters filters, out BrowsePosition position) =>
            Connected<IServer>().Browse(itemID, filters, out position);

        public ItemPropertyCollection[] GetProperties(ItemIdentifier[] itemIDs, PropertyID[] propertyIDs, bool returnValues) =>
            Connected<IServer>().GetProperties(itemIDs, propertyIDs, returnValues);
    }
}

namespace Opc.Cpx
{
    /// <summary>Cache of complex data type descriptions, read from the server set here.</summary>
    public static class ComplexTypeCache
    {
        public static Opc.Da.Server Server { get; set; }
    }
}

namespace Opc.Da
{
    /// <summary>A value's quality as its 16-bit code.</summary>
    public struct Quality
    {
        private readonly short m_code;

        public Quality(short code)
        {
            m_code = code;
        }

        public short GetCode() => m_code;
    }
}
