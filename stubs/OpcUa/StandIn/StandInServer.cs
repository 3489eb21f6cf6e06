// Stand-in for an OPC UA server on this machine (an outside server that can't be had here). A session
// reaches it at opc.tcp://localhost[:port]/<name>; the server <name>, its security modes, users, objects
// and variables come from the XML file that the appSettings key OpcUaStandInDataFile names (relative
// paths start at the program's folder). It answers browse, read, write and raw history reads from that
// address space; written values are kept (and recorded in the history of historizing variables) for
// as long as the process runs.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Opc.Ua;

namespace OpcUaStandIn
{
    /// <summary>An object or a variable of the stand-in server's address space.</summary>
    public class StandInNode
    {
        public NodeId NodeId;
        public string Name;
        public string Description;
        public NodeClass NodeClass;
        public Type DataType;
        public byte AccessLevel;
        public bool Historizing;
        public object Value;
        public DateTime Timestamp;
        public StandInNode Parent;
        public readonly List<StandInNode> Children = new List<StandInNode>();
        public readonly List<DataValue> History = new List<DataValue>();
    }

    public class StandInServer
    {
        public const string DataFileSetting = "OpcUaStandInDataFile";

        private static readonly Dictionary<string, StandInServer> s_servers = new Dictionary<string, StandInServer>();

        private readonly Dictionary<NodeId, StandInNode> m_nodes = new Dictionary<NodeId, StandInNode>();
        private readonly Dictionary<string, string> m_users = new Dictionary<string, string>();
        private readonly object m_lock = new object();

        public string Name { get; private set; }
        public List<MessageSecurityMode> SecurityModes { get; } = new List<MessageSecurityMode>();
        public bool AllowAnonymous { get; private set; }

        /// <summary>The server at the URL; each server is read once a process and then keeps its values.</summary>
        public static StandInServer Find(Uri url)
        {
            string host = url.Host;
            if (host != "127.0.0.1" && !host.Equals("localhost", StringComparison.OrdinalIgnoreCase)
                && !host.Equals(Environment.MachineName, StringComparison.OrdinalIgnoreCase))
                throw new ServiceResultException(StatusCodes.BadNotConnected, "Host " + host + " is not reachable: the stand-in OPC UA server runs on this machine only.");

            string name = url.AbsolutePath.Trim('/');
            lock (s_servers)
            {
                if (!s_servers.TryGetValue(name, out StandInServer server))
                {
                    server = Load(name);
                    s_servers.Add(name, server);
                }
                return server;
            }
        }

        private static StandInServer Load(string name)
        {
            string file = ConfigurationManager.AppSettings[DataFileSetting];
            if (string.IsNullOrEmpty(file))
                throw new ConfigurationErrorsException("The appSettings key " + DataFileSetting + " names no data file.");
            file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file);

            XElement element = XDocument.Load(file).Root.Elements("server").FirstOrDefault(s => (string)s.Attribute("name") == name);
            if (element == null)
                throw new ServiceResultException(StatusCodes.BadNotConnected, "No OPC UA server " + name + " on this machine.");

            var server = new StandInServer { Name = name, AllowAnonymous = (bool?)element.Attribute("anonymous") ?? true };
            foreach (string mode in ((string)element.Attribute("securityModes") ?? "None").Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries))
                server.SecurityModes.Add((MessageSecurityMode)Enum.Parse(typeof(MessageSecurityMode), mode));
            foreach (XElement user in element.Elements("user"))
                server.m_users[(string)user.Attribute("name")] = (string)user.Attribute("password");

            var objects = new StandInNode { NodeId = ObjectIds.ObjectsFolder, Name = "Objects", NodeClass = NodeClass.Object };
            server.m_nodes.Add(objects.NodeId, objects);
            server.Read(element, objects);
            return server;
        }

        private void Read(XElement parent, StandInNode into)
        {
            foreach (XElement element in parent.Elements().Where(e => e.Name == "object" || e.Name == "variable"))
            {
                var node = new StandInNode
                {
                    NodeId = NodeId.Parse((string)element.Attribute("id")),
                    Name = (string)element.Attribute("name"),
                    Description = (string)element.Attribute("description"),
                    NodeClass = element.Name == "object" ? NodeClass.Object : NodeClass.Variable,
                    Parent = into
                };
                if (node.NodeClass == NodeClass.Variable)
                {
                    node.DataType = Type.GetType("System." + (string)element.Attribute("dataType"), true);
                    string access = (string)element.Attribute("access") ?? "Read";
                    node.AccessLevel = (byte)((access.Contains("Read") ? AccessLevels.CurrentRead : 0) | (access.Contains("Write") ? AccessLevels.CurrentWrite : 0));
                    node.Historizing = (bool?)element.Attribute("historizing") ?? false;
                    if (node.Historizing)
                        node.AccessLevel |= AccessLevels.HistoryRead;
                    node.Value = Convert.ChangeType((string)element.Attribute("value"), node.DataType, CultureInfo.InvariantCulture);
                    node.Timestamp = DateTime.UtcNow;
                    if (node.Historizing)
                        node.History.Add(new DataValue(node.Value, StatusCodes.Good, node.Timestamp));
                }
                m_nodes.Add(node.NodeId, node);
                into.Children.Add(node);
                Read(element, node);
            }
        }

        /// <summary>Accepts a known user with the right password, or an anonymous one where the server allows it.</summary>
        public void ActivateSession(IUserIdentity identity)
        {
            if (identity == null)
            {
                if (!AllowAnonymous)
                    throw new ServiceResultException(StatusCodes.BadIdentityTokenRejected, "The server does not accept anonymous users.");
                return;
            }
            var user = identity as UserIdentity;
            if (user == null || !m_users.TryGetValue(user.DisplayName, out string password) || password != user.Password)
                throw new ServiceResultException(StatusCodes.BadUserAccessDenied, "The user name or password is not accepted.");
        }

        public List<ReferenceDescription> Browse(NodeId nodeId, BrowseDirection direction)
        {
            lock (m_lock)
            {
                if (nodeId == null || !m_nodes.TryGetValue(nodeId, out StandInNode node))
                    throw new ServiceResultException(StatusCodes.BadNodeIdUnknown, "Unknown node " + nodeId);
                var result = new List<ReferenceDescription>();
                if (direction != BrowseDirection.Inverse)
                    result.AddRange(node.Children.Select(child => Reference(child, true)));
                if (direction != BrowseDirection.Forward && node.Parent != null)
                    result.Add(Reference(node.Parent, false));
                return result;
            }
        }

        private static ReferenceDescription Reference(StandInNode node, bool forward)
        {
            return new ReferenceDescription
            {
                ReferenceTypeId = node.NodeClass == NodeClass.Object ? ReferenceTypeIds.Organizes : ReferenceTypeIds.HasComponent,
                IsForward = forward,
                NodeId = node.NodeId,
                BrowseName = new QualifiedName(node.Name, node.NodeId.NamespaceIndex),
                DisplayName = new LocalizedText(node.Name),
                NodeClass = node.NodeClass
            };
        }

        public DataValueCollection Read(ReadValueIdCollection nodesToRead)
        {
            lock (m_lock)
            {
                var results = new DataValueCollection();
                foreach (var request in nodesToRead)
                {
                    if (request.NodeId == null || !m_nodes.TryGetValue(request.NodeId, out StandInNode node))
                    {
                        results.Add(new DataValue(null, StatusCodes.BadNodeIdUnknown, DateTime.MinValue));
                        continue;
                    }
                    if (request.AttributeId == Attributes.Value && node.NodeClass == NodeClass.Variable && (node.AccessLevel & AccessLevels.CurrentRead) == 0)
                    {
                        results.Add(new DataValue(null, StatusCodes.BadNotReadable, DateTime.MinValue));
                        continue;
                    }
                    bool found = TryGetAttribute(node, request.AttributeId, out object value);
                    results.Add(found
                        ? new DataValue(value, StatusCodes.Good, request.AttributeId == Attributes.Value ? node.Timestamp : DateTime.MinValue)
                        : new DataValue(null, StatusCodes.BadAttributeIdInvalid, DateTime.MinValue));
                }
                return results;
            }
        }

        private static bool TryGetAttribute(StandInNode node, uint attributeId, out object value)
        {
            value = null;
            switch (attributeId)
            {
                case Attributes.NodeId: value = node.NodeId; return true;
                case Attributes.NodeClass: value = (int)node.NodeClass; return true;
                case Attributes.BrowseName: value = new QualifiedName(node.Name, node.NodeId.NamespaceIndex); return true;
                case Attributes.DisplayName: value = new LocalizedText(node.Name); return true;
                case Attributes.Description: value = new LocalizedText(node.Description ?? string.Empty); return true;
                case Attributes.WriteMask:
                case Attributes.UserWriteMask: value = 0u; return true;
            }
            if (node.NodeClass == NodeClass.Object)
            {
                if (attributeId != Attributes.EventNotifier)
                    return false;
                value = (byte)0;
                return true;
            }
            switch (attributeId)
            {
                case Attributes.Value: value = node.Value; return true;
                case Attributes.DataType: value = DataTypes.GetDataTypeId(node.DataType); return true;
                case Attributes.ValueRank: value = -1; return true;
                case Attributes.AccessLevel:
                case Attributes.UserAccessLevel: value = node.AccessLevel; return true;
                case Attributes.MinimumSamplingInterval: value = 0.0; return true;
                case Attributes.Historizing: value = node.Historizing; return true;
            }
            return false;
        }

        /// <summary>Writes variable values, converted to the variable's data type.</summary>
        public StatusCodeCollection Write(WriteValueCollection nodesToWrite)
        {
            lock (m_lock)
            {
                var results = new StatusCodeCollection();
                foreach (var request in nodesToWrite)
                {
                    if (request.NodeId == null || !m_nodes.TryGetValue(request.NodeId, out StandInNode node))
                    {
                        results.Add(StatusCodes.BadNodeIdUnknown);
                        continue;
                    }
                    if (request.AttributeId != Attributes.Value || node.NodeClass != NodeClass.Variable || (node.AccessLevel & AccessLevels.CurrentWrite) == 0)
                    {
                        results.Add(StatusCodes.BadNotWritable);
                        continue;
                    }
                    object value;
                    try
                    {
                        value = Convert.ChangeType(request.Value?.Value, node.DataType, CultureInfo.InvariantCulture);
                    }
                    catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException)
                    {
                        results.Add(StatusCodes.BadTypeMismatch);
                        continue;
                    }
                    node.Value = value;
                    node.Timestamp = request.Value.SourceTimestamp != default(DateTime) ? request.Value.SourceTimestamp : DateTime.UtcNow;
                    if (node.Historizing)
                        node.History.Add(new DataValue(value, StatusCodes.Good, node.Timestamp));
                    results.Add(StatusCodes.Good);
                }
                return results;
            }
        }

        /// <summary>
        /// The recorded values between StartTime and EndTime, at most NumValuesPerNode (0: all) a call; the
        /// continuation point tells where the next call goes on, and releasing it returns nothing.
        /// </summary>
        public HistoryReadResultCollection HistoryRead(ReadRawModifiedDetails details, bool releaseContinuationPoints, HistoryReadValueIdCollection nodesToRead)
        {
            lock (m_lock)
            {
                var results = new HistoryReadResultCollection();
                foreach (var request in nodesToRead)
                {
                    if (request.NodeId == null || !m_nodes.TryGetValue(request.NodeId, out StandInNode node))
                    {
                        results.Add(new HistoryReadResult { StatusCode = StatusCodes.BadNodeIdUnknown });
                        continue;
                    }
                    if (!node.Historizing)
                    {
                        results.Add(new HistoryReadResult { StatusCode = StatusCodes.BadHistoryOperationUnsupported });
                        continue;
                    }
                    var data = new HistoryData();
                    var result = new HistoryReadResult { StatusCode = StatusCodes.Good, HistoryData = new ExtensionObject(data) };
                    if (!releaseContinuationPoints)
                    {
                        int start = request.ContinuationPoint != null && request.ContinuationPoint.Length == 4 ? BitConverter.ToInt32(request.ContinuationPoint, 0) : 0;
                        var values = node.History.Where(v => v.SourceTimestamp >= details.StartTime && v.SourceTimestamp <= details.EndTime).Skip(start).ToList();
                        int count = details.NumValuesPerNode == 0 ? values.Count : Math.Min(values.Count, (int)details.NumValuesPerNode);
                        data.DataValues.AddRange(values.Take(count));
                        if (count < values.Count)
                            result.ContinuationPoint = BitConverter.GetBytes(start + count);
                    }
                    results.Add(result);
                }
                return results;
            }
        }
    }
}
