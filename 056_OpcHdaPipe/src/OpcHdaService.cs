/*
 * Implements the HDA service over one OPC server object held per session. Connect creates and
 * connects that server, and the browse, attribute and disconnect calls then use it, so Connect
 * must run first. Browsing starts at the root and walks into every node that reports children,
 * building the whole tree. Attribute reads turn WCF item ids into OPC identifiers and flatten the
 * returned attribute values. Public methods log any exception and rethrow it as a FaultException
 * carrying only its message.
 */
using AlvaVio.Library;
using Opc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Hda =  Opc.Hda;
using static System.DateTime;

namespace OpcHdaPipe
{
    public class OpcHdaService: IOpcHdaService
    {
        /// <summary>
        /// Ids passed to every attribute read, in this order: data type, then description.
        /// </summary>
        private readonly int[] _attributeIds = {OpcHdaPropertyType.DataType, OpcHdaPropertyType.Description};

        /// <summary>
        /// Null until Connect succeeds, and the other calls throw on it until then; their catch
        /// blocks report that as a fault.
        /// </summary>
        private Hda.Server _server;

        public IEnumerable<ItemTreeNodeHdaBrowseElementWcf> GetServiceSpace()
        {
            try
            {
                // A null identifier browses from the root of the server's address space.
                var space = GetServerSpace(null).ToList();
                // ToList forces the whole tree, because each node's constructor also lists its
                // children, which browses every branch while the call is still inside this try
                // block.
                return GetServerSpaceRec(space).ToList();
            }
            catch (Exception e)
            {
                TimedTrace.WriteException(false, e);
                throw new FaultException(e.Message);
            }
        }

        public List<OpcHdaPropertyCollection> GetProperties(List<Tuple<string, string>> nodeIds)
        {
            try
            {
                var idntList = new List<ItemIdentifier>();
                // Item1 becomes the item path and Item2 the item name, in the same order as
                // ItemIdentifier's constructor.
                nodeIds.ForEach(node => idntList.Add(new ItemIdentifier(node.Item1, node.Item2)));
                var properties = GetProperties(idntList.ToArray());
                return ConvertProperties(properties).ToList();
            }
            catch (Exception e)
            {
                TimedTrace.WriteException(false, e);
                throw new FaultException(e.Message);
            }
        }

        private IEnumerable<OpcHdaPropertyCollection> ConvertProperties(IEnumerable<Hda.ItemAttributeCollection> properties)
        {
            var result = new List<OpcHdaPropertyCollection>();

            foreach (var node in properties)
            {
                var collection = new OpcHdaPropertyCollection {ItemName = node.ItemName, ItemPath = node.ItemPath};

                foreach (Hda.AttributeValueCollection prop in node)
                {
                    foreach (Hda.AttributeValue value in prop)
                    {                        
                        // One entry is added per attribute value, so an attribute with several
                        // values gives several entries with the same Id; a null value is kept as a
                        // null string.
                        collection.Properties.Add(new OpcHdaProperty() { Id = prop.AttributeID, Value = value.Value?.ToString() });
                    }
                }

                result.Add(collection);
            }

            return result;
        }

        private Hda.ItemAttributeCollection[] GetProperties(ItemIdentifier[] nodeIds)
        {
            // Items the server can't resolve come back without a server handle, and they are
            // handled below.
            var itemIds = _server.CreateItems(nodeIds);

            var items = new List<Hda.ItemAttributeCollection>();
            foreach (var id in itemIds)
            {
                if (id.ServerHandle == null)
                {
                    // An unresolved item still gets an entry, built from the identifier, which
                    // converts to an empty property list.
                    items.Add(new Hda.ItemAttributeCollection(id));
                }
                else
                {                    
                    try
                    {
                        // Start and end time are both now, so the read asks for the attribute
                        // values at the current moment.
                        var item = _server.ReadAttributes(new Hda.Time(Now), new Hda.Time(Now), id, _attributeIds);
                        items.Add(item);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return items.ToArray();
        }

        private IEnumerable<Hda.BrowseElement> GetServerSpace(ItemIdentifier itemId)
        {
            Hda.BrowseElement[] elements = null;

            try
            {
                ResultID[] errors;
                // A null filter array browses with no filtering.
                Hda.BrowseFilter[] filters = null;                
                var browser = _server.CreateBrowser(filters, out errors);
                elements = browser.Browse(itemId);
            }
            catch (Exception)
            {
            }

            // A failed browse, or one that returns null, yields an empty sequence, so a branch
            // that can't be read shows up as a node with no children and the walk goes on.
            if (elements == null)
            {
                return new Hda.BrowseElement[0];
            }
            return elements.ToList();
        }

        private IEnumerable<ItemTreeNodeHdaBrowseElementWcf> GetServerSpaceRec(IEnumerable<Hda.BrowseElement> collection)
        {
            foreach (var node in collection)
            {
                // The identifier of this node is used to browse one level below it.
                var item = new ItemIdentifier(node.ItemPath, node.ItemName);
                var itemNode = new ItemTreeNodeHdaBrowseElementWcf(node.ItemPath, node.ItemName, node.Name,
                    node.HasChildren ? GetServerSpaceRec(GetServerSpace(item)) : null);

                yield return itemNode;
            }
        }

        public void Disconnect()
        {
            try
            {
                _server.Disconnect();
            }
            catch (Exception e)
            {
                TimedTrace.WriteException(false, e);
                throw new FaultException(e.Message);
            }
        }

        public void Connect(string endPoint)
        {
            try
            {
                // A server connected at another address is left; a new server is created when
                // there is none or the current one is not connected.
                if (_server != null && _server.IsConnected && _server.Url.ToString() != new URL(endPoint).ToString())
                    _server.Disconnect();
                // This also covers a server that was just disconnected above, so changing the
                // address reconnects to the new endpoint.
                if (_server == null || !_server.IsConnected)
                {
                    // Only the "opchda" scheme produces an Hda.Server; the other supported schemes
                    // fail this cast, and that is reported as a fault.
                    _server = (Hda.Server) CreateServer(endPoint);
                    // Connect data with no credentials or license key is passed to the server.
                    _server.Connect(new ConnectData(null, null));                    
                }
            }
            catch (Exception e)
            {
                TimedTrace.WriteException(false, e);
                throw new FaultException(e.Message);
            }
        }

        private Opc.Server CreateServer(string endPoint)
        {
            return GetServerForUrl(new URL(endPoint));
        }

       private static Opc.Server GetServerForUrl(URL url)
       {
            if (url == null)
            {
                throw new ArgumentNullException(nameof(url));
            }

            Opc.Server server;

            // The URL scheme picks the server kind and factory: "http" uses the XML factory and
            // the other schemes use the COM factory, while any unknown scheme throws
            // NotSupportedException.
            switch (url.Scheme)
            {
                case "http":
                    server = new Opc.Da.Server(new OpcXml.Factory(), url);
                    break;

                case "opcda":
                    server = new Opc.Da.Server(new OpcCom.Factory(), url);
                    break;

                case "opcae":
                    server = new Opc.Ae.Server(new OpcCom.Factory(), url);
                    break;

                case "opchda":
                    server = new Hda.Server(new OpcCom.Factory(), url);
                    break;

                case "opcdx":
                    server = new Opc.Dx.Server(new OpcCom.Factory(), url);
                    break;

                default:
                    throw new NotSupportedException(url.Scheme);

            }

            return server;
        }
    }
}
