/*
 * Implements the service by forwarding calls to one OPC server object held by the service
 * instance. Connect creates and connects that server from an endpoint URL. GetServiceSpace then
 * browses from the root down through every node that reports children, and GetProperties reads
 * three fixed properties for a list of items. Each public method logs any exception and rethrows
 * it as a FaultException carrying only the message, and results are converted into the data
 * contract types before they are returned.
 */
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using AlvaVio.Library;
using Opc;
using Opc.Cpx;
using Opc.Da;
using OpcDaPipe.Data;
using System;
using Server = Opc.Da.Server;

namespace OpcDaPipe
{
    public class OpcDaService : IOpcDaService
    {
        /// <summary>
        /// Null until Connect succeeds; every other operation dereferences it, so calling them
        /// first ends in a fault.
        /// </summary>
        private Server _server;
        /// <summary>
        /// Shared by browsing and property reads: only access rights, description and data type are
        /// requested, and their values are included.
        /// </summary>
        private readonly BrowseFilters _browseFilters = new BrowseFilters()
        {
            ReturnAllProperties = false,
            ReturnPropertyValues = true,
            PropertyIDs = new[]
                {
                    Property.ACCESSRIGHTS,
                    Property.DESCRIPTION,
                    Property.DATATYPE
                }
        };

        public IEnumerable<ItemTreeNodeDaBrowseElementWcf> GetServiceSpace()
        {
            try
            {
                // A null identifier browses from the root of the server's address space.
                List<BrowseElement> elementsList = GetServerSpace(null).ToList();
                // ToList forces the lazy recursion, so the whole tree is read before the reply is
                // sent.
                return GetServerSpaceRec(elementsList).ToList();
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(false, ex);
                throw new FaultException(ex.Message);
            }
        }

        public List<OpcDaPropertyCollection> GetProperties(List<Tuple<string, string>> nodeIds)
        {
            try
            {
                List<ItemIdentifier> idList = new List<ItemIdentifier>();
                // Item1 becomes the item path and Item2 the item name.
                nodeIds.ForEach(node =>
                                    {
                                        idList.Add(new ItemIdentifier(node.Item1, node.Item2));
                                    });
                ItemPropertyCollection[] properties = GetProperties(idList.ToArray());

                return ConvertProperties(properties).ToList();
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(false, ex);
                throw new FaultException(ex.Message);
            }
        }

        private IEnumerable<OpcDaPropertyCollection> ConvertProperties(ItemPropertyCollection[] properties)
        {
            List<OpcDaPropertyCollection> result = new List<OpcDaPropertyCollection>();
            foreach (var ipc in properties)
            {
                OpcDaPropertyCollection opp = new OpcDaPropertyCollection()
                                                  {
                                                      ItemName = ipc.ItemName,
                                                      ItemPath = ipc.ItemPath
                                                  };
                // DataType and Value may be null and then stay null; Id keeps only the local part
                // of the property's qualified name.
                foreach (ItemProperty prop in ipc)
                {
                    opp.Properties.Add(new OpcDaProperty()
                                           {
                                               ItemName = prop.ItemName,
                                               ItemPath = prop.ItemPath,
                                               DataType = prop.DataType?.ToString(),
                                               Description = prop.Description,
                                               DiagnosticInfo = prop.DiagnosticInfo,
                                               Id = prop.ID.Name.Name,
                                               Value = prop.Value?.ToString()
                                           });
                }
                result.Add(opp);
            }
            return result;
        }

        private ItemPropertyCollection[] GetProperties(ItemIdentifier[] nodeIds)
        {
            // Passes the same three property IDs used for browsing and asks for their values, not
            // just their descriptions.
            return _server.GetProperties(nodeIds, _browseFilters.PropertyIDs, _browseFilters.ReturnPropertyValues);
        }

        private IEnumerable<BrowseElement> GetServerSpace(ItemIdentifier itemId)
        {
            BrowseElement[] elements = null;
            // Any browse failure is swallowed, so a node that cannot be browsed contributes no
            // children instead of failing the whole tree.
            try
            {
                BrowsePosition position;
                elements = _server.Browse(itemId, _browseFilters, out position);
            }
            catch (Exception) //for not browsable nodes
            {
            }

            if (elements == null)
            {
                return new BrowseElement[0];
            }

            return elements.ToList();
        }

        private IEnumerable<ItemTreeNodeDaBrowseElementWcf> GetServerSpaceRec(IEnumerable<BrowseElement> collection)
        {
            // Lazy iterator: each node's children are passed as another lazy sequence, which the
            // node constructor enumerates with ToList. The traversal therefore runs depth first,
            // and a node is yielded only after its whole subtree is read. Parent is never set
            // here, so every node's Parent stays null.
            foreach (BrowseElement element in collection)
            {
                ItemIdentifier itemId = new ItemIdentifier(element.ItemPath, element.ItemName);
                yield return new ItemTreeNodeDaBrowseElementWcf(element.ItemPath,
                                                                     element.ItemName,
                                                                     element.Name,
                                                                     element.HasChildren
                                                                         ? GetServerSpaceRec(
                                                                             GetServerSpace(itemId))
                                                                         : null);
            }
        }

        public void Disconnect()
        {
            try
            {
                // Disconnect is one-way, so a fault thrown here is logged but not returned to the
                // caller.
                _server.Disconnect();
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(false, ex);
                throw new FaultException(ex.Message);
            }
        }

        public void Connect(string endPoint)
        {
            try
            {
                // A new server is created only when none exists or the current one is
                // disconnected. A connected server is kept, and endPoint is then ignored.
                if (_server == null || !_server.IsConnected)
                {
                    // The same instance is also assigned to ComplexTypeCache.Server. The cast
                    // succeeds only for the http and opcda schemes. The other schemes yield AE,
                    // HDA or DX servers, so the cast throws and the call ends in a fault.
                    ComplexTypeCache.Server = _server = (Server)CreateServer(endPoint);
                    _server.Connect(new ConnectData(null, null));
                    _server.SetResultFilters(63);
                }
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(false, ex);
                throw new FaultException(ex.Message);
            }
        }

        private Opc.Server CreateServer(string endPoint)
        {
            return GetServerForUrl(new URL(endPoint));
        }

        /// <summary>
        /// Chooses the factory and server type from the URL scheme: http uses the OpcXml factory
        /// and the opc schemes use the COM factory. Any other scheme throws NotSupportedException
        /// with the scheme as its message.
        /// </summary>
        private static Opc.Server GetServerForUrl(Opc.URL url)
        {
            if (url == null) throw new ArgumentNullException(nameof(url));

            Opc.Server server;

            // create the DA server.
            if (url.Scheme == "http")
            {
                server = new Opc.Da.Server(new OpcXml.Factory(), url);
            }       
            // create the COM DA server.
            else if (url.Scheme == "opcda")
            {
                server = new Opc.Da.Server(new OpcCom.Factory(), url);
            }
            // create the AE server.
            else if (url.Scheme == "opcae")
            {
                server = new Opc.Ae.Server(new OpcCom.Factory(), url);
            }
            // create the HDA server.
            else if (url.Scheme == "opchda")
            {
                server = new Opc.Hda.Server(new OpcCom.Factory(), url);
            }
            // create the DX server.
            else if (url.Scheme == "opcdx")
            {
                server = new Opc.Dx.Server(new OpcCom.Factory(), url);
            }
            else
            {
                throw new NotSupportedException(url.Scheme);
            } 

            return server;
        }
    }
}
