// Stand-in for an OPC DA/HDA server on this machine (a real one is a COM host that can't be had here).
// OpcCom.Factory reaches it for opcda://localhost/<name> and opchda://localhost/<name>; the server
// <name>, its branches, items, item properties and HDA attributes come from the XML file that the
// appSettings key OpcStandInDataFile names (relative paths start at the program's folder).
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Opc;
using Opc.Da;
using Hda = Opc.Hda;

namespace OpcStandIn
{
    /// <summary>A branch (Children set) or an item of the stand-in server's address space.</summary>
    public class StandInNode
    {
        public string Name;
        public string ItemName;
        public List<StandInNode> Children;
        public Type DataType;
        public accessRights AccessRights;
        public string Description;
    }

    /// <summary>The address space of one stand-in server, read from the data file.</summary>
    public class StandInNamespace
    {
        public const string DataFileSetting = "OpcStandInDataFile";

        private readonly List<StandInNode> m_roots = new List<StandInNode>();
        private readonly Dictionary<string, StandInNode> m_nodes = new Dictionary<string, StandInNode>();

        public static StandInNamespace Load(URL url)
        {
            string host = url.HostName;
            if (host != "" && host != "." && host != "127.0.0.1"
                && !host.Equals("localhost", StringComparison.OrdinalIgnoreCase)
                && !host.Equals(Environment.MachineName, StringComparison.OrdinalIgnoreCase))
                throw new InvalidOperationException("Host " + host + " is not reachable: the stand-in OPC server runs on this machine only.");

            string file = ConfigurationManager.AppSettings[DataFileSetting];
            if (string.IsNullOrEmpty(file))
                throw new ConfigurationErrorsException("The appSettings key " + DataFileSetting + " names no data file.");
            file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file);

            XElement server = XDocument.Load(file).Root.Elements("server")
                .FirstOrDefault(s => (string)s.Attribute("name") == url.Path);
            if (server == null)
                throw new InvalidOperationException("No OPC server " + url.Path + " on this machine.");

            var result = new StandInNamespace();
            result.Read(server, null, result.m_roots);
            return result;
        }

        private void Read(XElement parent, string parentId, List<StandInNode> into)
        {
            foreach (XElement e in parent.Elements())
            {
                string name = (string)e.Attribute("name");
                var node = new StandInNode { Name = name, ItemName = parentId == null ? name : parentId + "." + name };
                if (e.Name == "branch")
                {
                    node.Children = new List<StandInNode>();
                    Read(e, node.ItemName, node.Children);
                }
                else
                {
                    node.DataType = Type.GetType((string)e.Attribute("dataType"), true);
                    node.AccessRights = (accessRights)Enum.Parse(typeof(accessRights), (string)e.Attribute("accessRights"));
                    node.Description = (string)e.Attribute("description");
                }
                into.Add(node);
                m_nodes.Add(node.ItemName, node);
            }
        }

        /// <summary>An item (not a branch) by its item name, or null.</summary>
        public StandInNode FindItem(string itemName)
        {
            StandInNode node;
            return itemName != null && m_nodes.TryGetValue(itemName, out node) && node.Children == null ? node : null;
        }

        /// <summary>The nodes under a branch; a null item (or empty name) is the root.</summary>
        public List<StandInNode> Children(ItemIdentifier itemID)
        {
            if (itemID == null || string.IsNullOrEmpty(itemID.ItemName))
                return m_roots;
            StandInNode node;
            if (!m_nodes.TryGetValue(itemID.ItemName, out node))
                throw new ArgumentException("Unknown item " + itemID.ItemName + ".");
            return node.Children ?? new List<StandInNode>();
        }
    }

    /// <summary>The stand-in answering Data Access calls.</summary>
    public class StandInDaServer : Opc.Da.IServer
    {
        private readonly StandInNamespace m_space;
        private int m_filters;

        public StandInDaServer(StandInNamespace space)
        {
            m_space = space;
        }

        public void SetResultFilters(int filters)
        {
            m_filters = filters;
        }

        public BrowseElement[] Browse(ItemIdentifier itemID, BrowseFilters filters, out BrowsePosition position)
        {
            position = null;
            return m_space.Children(itemID).Select(n => new BrowseElement
            {
                Name = n.Name,
                ItemName = n.ItemName,
                ItemPath = itemID?.ItemPath,
                HasChildren = n.Children != null && n.Children.Count > 0
            }).ToArray();
        }

        public ItemPropertyCollection[] GetProperties(ItemIdentifier[] itemIDs, PropertyID[] propertyIDs, bool returnValues)
        {
            var ids = propertyIDs ?? new[] { Property.DATATYPE, Property.ACCESSRIGHTS, Property.DESCRIPTION };
            var result = new List<ItemPropertyCollection>();
            foreach (ItemIdentifier itemID in itemIDs)
            {
                var collection = new ItemPropertyCollection(itemID) { ResultID = ResultID.S_OK };
                StandInNode node = m_space.FindItem(itemID.ItemName);
                if (node == null)
                    collection.ResultID = ResultID.E_UNKNOWN_ITEM_NAME;
                else
                    foreach (PropertyID id in ids)
                    {
                        ItemProperty property;
                        if (id.Equals(Property.DATATYPE))
                            property = new ItemProperty { Description = "Item Canonical DataType", DataType = typeof(Type), Value = node.DataType };
                        else if (id.Equals(Property.ACCESSRIGHTS))
                            property = new ItemProperty { Description = "Item Access Rights", DataType = typeof(accessRights), Value = node.AccessRights };
                        else if (id.Equals(Property.DESCRIPTION))
                            property = new ItemProperty { Description = "Item Description", DataType = typeof(string), Value = node.Description };
                        else
                            continue;
                        property.ID = id;
                        if (!returnValues) property.Value = null;
                        collection.Add(property);
                    }
                result.Add(collection);
            }
            return result.ToArray();
        }

        public void Dispose()
        {
        }
    }

    /// <summary>The stand-in answering Historical Data Access calls; attributes 1 (data type) and 2 (description).</summary>
    public class StandInHdaServer : Hda.IServer, Hda.IBrowser
    {
        public const int DataTypeAttribute = 1;
        public const int DescriptionAttribute = 2;

        private readonly StandInNamespace m_space;

        public StandInHdaServer(StandInNamespace space)
        {
            m_space = space;
        }

        public IdentifiedResult[] CreateItems(ItemIdentifier[] items)
        {
            return items.Select(item =>
            {
                StandInNode node = m_space.FindItem(item.ItemName);
                return new IdentifiedResult(item, node == null ? ResultID.E_UNKNOWN_ITEM_NAME : ResultID.S_OK) { ServerHandle = node };
            }).ToArray();
        }

        public Hda.ItemAttributeCollection ReadAttributes(Hda.Time startTime, Hda.Time endTime, ItemIdentifier item, int[] attributeIDs)
        {
            var node = item.ServerHandle as StandInNode;
            if (node == null)
                throw new ArgumentException("Invalid server handle for " + item.ItemName + ".");

            var result = new Hda.ItemAttributeCollection(item);
            foreach (int id in attributeIDs)
            {
                var values = new Hda.AttributeValueCollection(id);
                if (id == DataTypeAttribute)
                    values.Add(new Hda.AttributeValue { Value = node.DataType });
                else if (id == DescriptionAttribute)
                    values.Add(new Hda.AttributeValue { Value = node.Description });
                result.Add(values);
            }
            return result;
        }

        public Hda.IBrowser CreateBrowser(Hda.BrowseFilter[] filters, out ResultID[] results)
        {
            results = (filters ?? new Hda.BrowseFilter[0]).Select(f => ResultID.S_OK).ToArray();
            return this;
        }

        public Hda.BrowseElement[] Browse(ItemIdentifier itemID)
        {
            return m_space.Children(itemID).Select(n => new Hda.BrowseElement(itemID?.ItemPath, n.ItemName)
            {
                Name = n.Name,
                HasChildren = n.Children != null && n.Children.Count > 0
            }).ToArray();
        }

        public void Dispose()
        {
        }
    }
}
