// Stands in for the OPC .NET API (OpcNetApi.dll), namespace Opc.Hda: the Historical Data Access server
// wrapper, its browser and item attributes.
using System;
using System.Collections.Generic;

namespace Opc.Hda
{
    /// <summary>A time for an HDA request; the callers give absolute times only.</summary>
    public class Time
    {
        public Time(DateTime absoluteTime)
        {
            AbsoluteTime = absoluteTime;
        }

        public DateTime AbsoluteTime { get; }
    }

    public class BrowseFilter
    {
    }

    public class BrowseElement : ItemIdentifier
    {
        public BrowseElement(string itemPath, string itemName) : base(itemPath, itemName) { }

        public string Name { get; set; }
        public bool HasChildren { get; set; }
    }

    public interface IBrowser : IDisposable
    {
        BrowseElement[] Browse(ItemIdentifier itemID);
    }

    public class AttributeValue
    {
        public object Value { get; set; }
    }

    /// <summary>The values of one attribute over the requested time span.</summary>
    public class AttributeValueCollection : List<AttributeValue>
    {
        public AttributeValueCollection(int attributeID)
        {
            AttributeID = attributeID;
        }

        public int AttributeID { get; }
    }

    /// <summary>The attributes read for one item.</summary>
    public class ItemAttributeCollection : List<AttributeValueCollection>
    {
        public ItemAttributeCollection(ItemIdentifier item)
        {
            ItemName = item?.ItemName;
            ItemPath = item?.ItemPath;
        }

        public string ItemName { get; set; }
        public string ItemPath { get; set; }
    }

    /// <summary>What a connected HDA server instance does.</summary>
    public interface IServer : Opc.IServer
    {
        IdentifiedResult[] CreateItems(ItemIdentifier[] items);
        ItemAttributeCollection ReadAttributes(Time startTime, Time endTime, ItemIdentifier item, int[] attributeIDs);
        IBrowser CreateBrowser(BrowseFilter[] filters, out ResultID[] results);
    }

    public class Server : Opc.Server
    {
        public Server(Factory factory, URL url) : base(factory, url) { }

        public IdentifiedResult[] CreateItems(ItemIdentifier[] items) => Connected<IServer>().CreateItems(items);

        public ItemAttributeCollection ReadAttributes(Time startTime, Time endTime, ItemIdentifier item, int[] attributeIDs) =>
            Connected<IServer>().ReadAttributes(startTime, endTime, item, attributeIDs);

        public IBrowser CreateBrowser(BrowseFilter[] filters, out ResultID[] results) =>
            Connected<IServer>().CreateBrowser(filters, out results);
    }
}

namespace Opc.Hda
{
    /// <summary>An item as given to a processed read: the identifier and the aggregate to compute.</summary>
    public class Item : ItemIdentifier
    {
        public Item(ItemIdentifier item) : base(item) { }

        public int AggregateID { get; set; }
    }

    public class ItemValue
    {
        public object Value { get; set; }
        public DateTime Timestamp { get; set; }
        public Opc.Da.Quality Quality { get; set; }
    }

    /// <summary>The values read for, or written to, one item.</summary>
    public class ItemValueCollection : List<ItemValue>
    {
        public ItemValueCollection(ItemIdentifier item)
        {
            Item = item;
        }

        public ItemIdentifier Item { get; }
    }
}
