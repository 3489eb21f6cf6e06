/*
 * Wraps OPC UA client services for the connection code: endpoint discovery, attribute reads,
 * history reads, browsing and value writes. Most methods act on a Session the caller passes in.
 * GetAttributes and its helpers instead use the session of the shared OpcUaConnection, and they
 * reopen that connection between retries. When a batch attribute read keeps failing, each node is
 * read on its own, the failing nodes are collected, and the batch is repeated without them.
 * Responses are checked with ClientBase validation, and a bad status code on a history read or a
 * write is raised as a ServiceResultException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Opc.Ua;
using Opc.Ua.Client;
using StatusCode = Opc.Ua.StatusCode;
using AlvaVio.Library;

namespace SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.Connection
{
    using Attributes = Opc.Ua.Attributes;

    public class OpcUaProtocolAdapter
    {
        /// <summary>
        /// Supplies the session for GetAttributes, ExcludeNodeWithBadAttribute and
        /// TryGetAttributes; its Open is called to reconnect after a failed read.
        /// </summary>
        private readonly OpcUaConnection _connection;

        public OpcUaProtocolAdapter(OpcUaConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Asks the server at the configured URL for all of its endpoints, through a discovery
        /// client built from the application configuration and limited by operationTimeout.
        /// </summary>
        public EndpointDescriptionCollection GetEndpointDescriptionCollection(ConfiguredEndpoint configuredEndpoint, ApplicationConfiguration appConfiguration, int operationTimeout)
        {
            var endpointUri = configuredEndpoint.EndpointUrl;
            EndpointDescriptionCollection endpoints;
            using (var client = DiscoveryClient.Create(endpointUri, BindingFactory.Create(appConfiguration, appConfiguration.CreateMessageContext()), EndpointConfiguration.Create(appConfiguration)))
            {
                client.OperationTimeout = operationTimeout;
                endpoints = client.GetEndpoints(null);
            }
            // Every returned endpoint gets the URL the client actually reached, replacing the
            // address the server reported for itself; a null collection is passed through
            // unchanged.
            endpoints?.ForEach(x => x.EndpointUrl = endpointUri.ToString());
            return endpoints;
        }

        /// <summary>
        /// Reads every attribute id the stack knows for one node in a single request and maps each
        /// attribute's browse name, such as Value or DisplayName, to its DataValue. Returns an
        /// empty dictionary when the session is null or disconnected.
        /// </summary>
        public Dictionary<string, object> GetAllAttributes(Session session, NodeId nodeId)
        {
            var values = new Dictionary<string, object>();
            if (session != null && session.Connected)
            {
                var itemsToRead = new ReadValueIdCollection();
                itemsToRead.AddRange(Attributes.GetIdentifiers()
                    .Select(attributeId => new ReadValueId() {NodeId = nodeId, AttributeId = attributeId, IndexRange = null, DataEncoding = null}));

                session.Read(
                    null,
                    0,
                    TimestampsToReturn.Both,
                    itemsToRead,
                    out var results,
                    out var diag);
                ClientBase.ValidateResponse(results, itemsToRead);
                ClientBase.ValidateDiagnosticInfos(diag, itemsToRead);
                for (int i = 0; i < itemsToRead.Count; i++)
                {
                    // The server answers BadAttributeIdInvalid for attributes the node's class
                    // lacks, such as Value on an Object node, so those attributes are left out of
                    // the dictionary.
                    if (results[i].StatusCode != StatusCodes.BadAttributeIdInvalid)
                    {
                        values.Add(Attributes.GetBrowseName(itemsToRead[i].AttributeId), results[i]);
                    }
                }
            }

            return values;
        }

        /// <summary>
        /// Returns DataValues in node-major order: with 3 nodes and 2 attributes there are 6
        /// results, and index 3 is the second node's second attribute. Entries of
        /// badReferenceDescription are first removed from nodes by matching NodeId, which changes
        /// the caller's list, so the results line up with the shortened list.
        /// </summary>
        public DataValueCollection GetAttributes(IList<ReferenceDescription> nodes, uint[] attriures, IList<ReferenceDescription> badReferenceDescription = null)
        {
            if (badReferenceDescription != null)
            {
                foreach (var id in badReferenceDescription)
                {
                    var temp = nodes.FirstOrDefault(x => x.NodeId == id.NodeId);
                    nodes.Remove(temp);
                }
            }

            var itemsToRead = new ReadValueIdCollection();

            foreach (var node in nodes)
            {
                itemsToRead.AddRange(attriures.Select(attribute =>
                    new ReadValueId {NodeId = node.NodeId, AttributeId = attribute, IndexRange = null, DataEncoding = null}));
            }

            DataValueCollection results = null;

            if (itemsToRead.Count > 0)
            {
                try
                {
                    // Makes up to four attempts. A success sets i to 3 to end the loop. Each of
                    // the first three failures is logged and followed by reopening the connection,
                    // and the fourth failure is rethrown to the outer catch.
                    for (int i = 0; i <= 3; i++)
                    {
                        try
                        {
                            _connection.Session.Read(
                                null,
                                0,
                                TimestampsToReturn.Both,
                                itemsToRead,
                                out results,
                                out var diag);
                            ClientBase.ValidateResponse(results, itemsToRead);
                            ClientBase.ValidateDiagnosticInfos(diag, itemsToRead);
                            i = 3;
                        }
                        catch (Exception e)
                        {
                            TimedTrace.WriteException(false, e, i, CollectionUtils.GetArrayString(nodes.Select(node => node.NodeId)));
                            if (i >= 3)
                            {
                                throw;
                            }
                            _connection.Open();
                        }
                    }
                }
                catch (Exception)
                {
                    // Each node is probed on its own and failing ones are collected. The call then
                    // recurses with the smaller list. If no further node fails, the batch read error
                    // is raised again.
                    var excludedBefore = badReferenceDescription?.Count ?? 0;
                    // When the list already exists, the helper extends that same object in place,
                    // which is why its count is taken before the call.
                    badReferenceDescription = ExcludeNodeWithBadAttribute(nodes, attriures, badReferenceDescription ?? new List<ReferenceDescription>());
                    // A null result means the list was empty and every node read on its own. An
                    // unchanged count means no new node failed since the last round. Either way,
                    // excluding more nodes cannot help, and this check keeps the recursion from
                    // repeating the same set.
                    if (badReferenceDescription == null || badReferenceDescription.Count == excludedBefore)
                    {
                        throw;
                    }
                    // Each round removes at least one more node, so the recursion ends. If every
                    // node ends up excluded, itemsToRead is empty and null is returned.
                    results = GetAttributes(nodes, attriures, badReferenceDescription);
                }
            }

            return results;
        }

        /// <summary>
        /// Reads raw history for one node between startTime and endTime, capped at
        /// numberValuePerNode values, with source timestamps and no bounding values. Returns null
        /// when the session is null.
        /// </summary>
        public HistoryReadResult ReadRaw(Session session, NodeId nodeId, uint numberValuePerNode, DateTime startTime, DateTime endTime)
        {
            if (session != null)
            {
                ReadRawModifiedDetails details = new ReadRawModifiedDetails();
                details.StartTime = startTime;
                details.EndTime = endTime;
                details.IsReadModified = false;
                details.NumValuesPerNode = numberValuePerNode;
                details.ReturnBounds = false;

                HistoryReadValueId nodeToRead = new HistoryReadValueId();
                nodeToRead.NodeId = nodeId;

                HistoryReadValueIdCollection nodesToRead = new HistoryReadValueIdCollection();
                nodesToRead.Add(nodeToRead);

                // Because releaseContinuationPoints is false, a result that reaches the value cap
                // may carry a ContinuationPoint that is left open on the server for the caller.
                session.HistoryRead(
                    null,
                    new ExtensionObject(details),
                    TimestampsToReturn.Source,
                    false,
                    nodesToRead,
                    out var results,
                    out var diagnosticInfos);
                ClientBase.ValidateResponse(results, nodesToRead);
                ClientBase.ValidateDiagnosticInfos(diagnosticInfos, nodesToRead);

                if (StatusCode.IsBad(results[0].StatusCode))
                {
                    throw new ServiceResultException(results[0].StatusCode);
                }
                return results[0];
            }

            return null;
        }

        /// <summary>
        /// Treats two references as equal by DisplayName alone, ignoring NodeId and all other
        /// fields.
        /// </summary>
        public class ReferenceDescriptionComparer : IEqualityComparer<ReferenceDescription>
        {
            public bool Equals(ReferenceDescription x, ReferenceDescription y)
            {
                return x.DisplayName == y.DisplayName;
            }

            public int GetHashCode(ReferenceDescription obj)
            {
                return obj.DisplayName.GetHashCode();
            }
        }

        /// <summary>
        /// Browses the references of nodeId with the browser's own settings and keeps one entry per
        /// display name, as the comparer judges it.
        /// </summary>
        public ReferenceDescriptionCollection GetServerSpace(Browser browser, NodeId nodeId)
        {
            ReferenceDescriptionCollection references = null;
            try
            {
                references = browser.Browse(nodeId).Distinct(new ReferenceDescriptionComparer()).ToArray();

            }
            catch (Exception e)
            {
                // A browse failure is logged rather than thrown and leads to an empty collection,
                // so callers never receive null.
                TimedTrace.WriteException(false, e, nodeId.ToString());
            }

            if (references == null)
            {
                return new ReferenceDescriptionCollection();
            }
            return references;
        }

        /// <summary>
        /// Writes dataValue to the Value attribute of the referenced node in a one-item request.
        /// </summary>
        public void WriteValue(Session session, ReferenceDescription referenceDescription, DataValue dataValue)
        {
            WriteValueCollection nodesToWrite = new WriteValueCollection();

            WriteValue valueToWrite1 = new WriteValue();
            valueToWrite1.NodeId = referenceDescription.NodeId;
            valueToWrite1.AttributeId = Attributes.Value;
            valueToWrite1.IndexRange = null;
            valueToWrite1.Value = dataValue;

            nodesToWrite.Add(valueToWrite1);
            if (nodesToWrite.Count == 0)
            {
                return;
            }
            session.Write(
                null,
                nodesToWrite,
                out var results,
                out var diagnosticInfos);
            ClientBase.ValidateResponse(results, nodesToWrite);
            ClientBase.ValidateDiagnosticInfos(diagnosticInfos, nodesToWrite);
            // A bad status for the single write is raised as an exception; good or uncertain
            // statuses return normally.
            if (StatusCode.IsBad(results[0]))
            {
                throw new ServiceResultException(results[0]);
            }
        }

        /// <summary>
        /// Reads each node on its own, with up to four attempts per node and a connection reopen
        /// between attempts. A node that fails all four is appended to badNodes, which is modified
        /// in place.
        /// </summary>
        private IList<ReferenceDescription> ExcludeNodeWithBadAttribute(IList<ReferenceDescription> nodes, uint[] attriures, IList<ReferenceDescription> badNodes)
        {

            foreach (var node in nodes)
            {
                try
                {
                    for (int i = 0; i <= 3; i++)
                    {
                        try
                        {
                            TryGetAttributes(node, attriures);
                            i = 3;
                        }
                        catch (Exception)
                        {
                            if (i >= 3)
                            {
                                throw;
                            }
                            _connection.Open();
                        }
                    }
                }
                catch (Exception)
                {
                    badNodes.Add(node);
                }
            }

            // The check covers the whole list, including entries passed in, so null comes back
            // only when the list started empty and every node was read.
            if (badNodes.Any())
            {
                return badNodes;
            }
            return null;
        }

        /// <summary>
        /// Returns the source timestamp of the oldest history value of a node. It asks for a single
        /// raw value from 1970-01-01 up to one day after the current UTC time.
        /// </summary>
        private DateTime ReadFirstDate(Session session, NodeId nodeId)
        {
            ReadRawModifiedDetails details = new ReadRawModifiedDetails();
            details.StartTime = new DateTime(1970, 1, 1);
            details.EndTime = DateTime.UtcNow.AddDays(1);
            details.IsReadModified = false;
            details.NumValuesPerNode = 1;
            details.ReturnBounds = false;

            HistoryReadValueId nodeToRead = new HistoryReadValueId();
            nodeToRead.NodeId = nodeId;

            HistoryReadValueIdCollection nodesToRead = new HistoryReadValueIdCollection();
            nodesToRead.Add(nodeToRead);

            session.HistoryRead(
                null,
                new ExtensionObject(details),
                TimestampsToReturn.Source,
                false,
                nodesToRead,
                out var results,
                out var diagnosticInfos);
            ClientBase.ValidateResponse(results, nodesToRead);
            ClientBase.ValidateDiagnosticInfos(diagnosticInfos, nodesToRead);
            // A bad status gives DateTime.MinValue instead of an exception.
            if (StatusCode.IsBad(results[0].StatusCode))
            {
                return DateTime.MinValue;
            }

            var historyData = ExtensionObject.ToEncodeable(results[0].HistoryData) as HistoryData;

            // Missing or empty HistoryData also gives DateTime.MinValue.
            var dt = historyData?.DataValues.Count > 0 ? historyData.DataValues[0].SourceTimestamp : DateTime.MinValue;

            if (results[0].ContinuationPoint != null && results[0].ContinuationPoint.Length != 0)
            {
                nodeToRead.ContinuationPoint = results[0].ContinuationPoint;

                // A continuation point means the server holds more values. This second call sets
                // releaseContinuationPoints to true only to free that point on the server, and its
                // results are not read.
                session.HistoryRead(
                    null,
                    new ExtensionObject(details),
                    TimestampsToReturn.Source,
                    true,
                    nodesToRead,
                    out results,
                    out diagnosticInfos);
                ClientBase.ValidateResponse(results, nodesToRead);
                ClientBase.ValidateDiagnosticInfos(diagnosticInfos, nodesToRead);
            }

            return dt;
        }

        /// <summary>
        /// Reads the given attributes of one node only to find out whether the read throws; the
        /// returned values are discarded.
        /// </summary>
        private void TryGetAttributes(ReferenceDescription reference, uint[] attriures)
        {
            var itemsToRead = new ReadValueIdCollection();
            itemsToRead.AddRange(
                attriures.Select(attribute =>
                    new ReadValueId {NodeId = reference.NodeId, AttributeId = attribute, IndexRange = null, DataEncoding = null}));

            DataValueCollection results = null;
            _connection.Session.Read(
                null,
                0,
                TimestampsToReturn.Both,
                itemsToRead,
                out results,
                out var diag);
            // Only thrown exceptions count as failure here. Bad status codes on individual
            // attributes in results are not checked, so such a node still counts as readable.
            ClientBase.ValidateResponse(results, itemsToRead);
            ClientBase.ValidateDiagnosticInfos(diag, itemsToRead);
        }
    }
}
