// Stand-in for the OPC UA SDK's Opc.Ua types (the SDK is not served by NuGet here): only the members
// the controller services call. Node ids, attribute ids, data values, the read/write/history request
// and result types, endpoints and the application configuration; the requests go to the stand-in
// server in StandIn/ through the session channel.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace Opc.Ua
{
    /// <summary>A node id: a namespace index and a numeric or string identifier ("ns=2;s=Name", "i=85").</summary>
    public class NodeId : IEquatable<NodeId>
    {
        public NodeId(uint value, ushort namespaceIndex = 0)
        {
            Identifier = value;
            NamespaceIndex = namespaceIndex;
        }

        public NodeId(string value, ushort namespaceIndex)
        {
            Identifier = value;
            NamespaceIndex = namespaceIndex;
        }

        public ushort NamespaceIndex { get; private set; }

        /// <summary>A uint for numeric ids, a string for string ids.</summary>
        public object Identifier { get; private set; }

        public static NodeId Parse(string text)
        {
            if (string.IsNullOrEmpty(text))
                throw new ServiceResultException(StatusCodes.BadNodeIdInvalid, "Empty node id.");
            ushort ns = 0;
            string rest = text;
            if (rest.StartsWith("ns=", StringComparison.Ordinal))
            {
                int semicolon = rest.IndexOf(';');
                if (semicolon < 0 || !ushort.TryParse(rest.Substring(3, semicolon - 3), out ns))
                    throw new ServiceResultException(StatusCodes.BadNodeIdInvalid, "Invalid node id: " + text);
                rest = rest.Substring(semicolon + 1);
            }
            if (rest.StartsWith("i=", StringComparison.Ordinal) && uint.TryParse(rest.Substring(2), out uint number))
                return new NodeId(number, ns);
            if (rest.StartsWith("s=", StringComparison.Ordinal))
                return new NodeId(rest.Substring(2), ns);
            throw new ServiceResultException(StatusCodes.BadNodeIdInvalid, "Invalid node id: " + text);
        }

        public static explicit operator NodeId(string text)
        {
            return text == null ? null : Parse(text);
        }

        public string Format()
        {
            string id = Identifier is uint ? "i=" + Identifier : "s=" + Identifier;
            return NamespaceIndex == 0 ? id : "ns=" + NamespaceIndex + ";" + id;
        }

        public override string ToString()
        {
            return Format();
        }

        public bool Equals(NodeId other)
        {
            return !ReferenceEquals(other, null) && NamespaceIndex == other.NamespaceIndex && Equals(Identifier, other.Identifier);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as NodeId);
        }

        public override int GetHashCode()
        {
            return Format().GetHashCode();
        }

        public static bool operator ==(NodeId a, NodeId b)
        {
            return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        }

        public static bool operator !=(NodeId a, NodeId b)
        {
            return !(a == b);
        }
    }

    public class QualifiedName
    {
        public QualifiedName(string name, ushort namespaceIndex = 0)
        {
            Name = name;
            NamespaceIndex = namespaceIndex;
        }

        public string Name { get; private set; }
        public ushort NamespaceIndex { get; private set; }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>A text with its locale; two texts are equal when their texts are.</summary>
    public class LocalizedText
    {
        public LocalizedText(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }
        public string Locale { get; set; }

        public override string ToString()
        {
            return Text;
        }

        public override bool Equals(object obj)
        {
            return obj is LocalizedText other && other.Text == Text;
        }

        public override int GetHashCode()
        {
            return (Text ?? "").GetHashCode();
        }

        public static bool operator ==(LocalizedText a, LocalizedText b)
        {
            return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        }

        public static bool operator !=(LocalizedText a, LocalizedText b)
        {
            return !(a == b);
        }

        public static implicit operator LocalizedText(string text)
        {
            return new LocalizedText(text);
        }
    }

    /// <summary>A status code (Part 4): the top two bits give Good, Uncertain or Bad.</summary>
    public struct StatusCode
    {
        public StatusCode(uint code)
        {
            Code = code;
        }

        public uint Code { get; private set; }

        public static bool IsBad(StatusCode code)
        {
            return (code.Code & 0x80000000) != 0;
        }

        public static bool IsGood(StatusCode code)
        {
            return (code.Code & 0xC0000000) == 0;
        }

        public static implicit operator StatusCode(uint code)
        {
            return new StatusCode(code);
        }

        public static implicit operator uint(StatusCode code)
        {
            return code.Code;
        }

        public override string ToString()
        {
            uint code = Code;
            var name = typeof(StatusCodes).GetFields().FirstOrDefault(f => f.FieldType == typeof(uint) && (uint)f.GetValue(null) == code);
            return name != null ? name.Name : string.Format("0x{0:X8}", code);
        }
    }

    public class ServiceResultException : Exception
    {
        public ServiceResultException(StatusCode statusCode) : this(statusCode, statusCode.ToString())
        {
        }

        public ServiceResultException(StatusCode statusCode, string message) : base(message)
        {
            StatusCode = statusCode;
        }

        public StatusCode StatusCode { get; private set; }
    }

    /// <summary>The attribute ids of Part 6 and their browse names.</summary>
    public static class Attributes
    {
        public const uint NodeId = 1;
        public const uint NodeClass = 2;
        public const uint BrowseName = 3;
        public const uint DisplayName = 4;
        public const uint Description = 5;
        public const uint WriteMask = 6;
        public const uint UserWriteMask = 7;
        public const uint IsAbstract = 8;
        public const uint Symmetric = 9;
        public const uint InverseName = 10;
        public const uint ContainsNoLoops = 11;
        public const uint EventNotifier = 12;
        public const uint Value = 13;
        public const uint DataType = 14;
        public const uint ValueRank = 15;
        public const uint ArrayDimensions = 16;
        public const uint AccessLevel = 17;
        public const uint UserAccessLevel = 18;
        public const uint MinimumSamplingInterval = 19;
        public const uint Historizing = 20;
        public const uint Executable = 21;
        public const uint UserExecutable = 22;

        private static readonly Dictionary<uint, string> s_names = typeof(Attributes).GetFields()
            .Where(f => f.IsLiteral).ToDictionary(f => (uint)f.GetValue(null), f => f.Name);

        public static uint[] GetIdentifiers()
        {
            return s_names.Keys.OrderBy(id => id).ToArray();
        }

        public static string GetBrowseName(uint attributeId)
        {
            return s_names.TryGetValue(attributeId, out string name) ? name : string.Empty;
        }
    }

    [Flags]
    public enum NodeClass
    {
        Unspecified = 0,
        Object = 1,
        Variable = 2,
        Method = 4,
        ObjectType = 8,
        VariableType = 16,
        ReferenceType = 32,
        DataType = 64,
        View = 128
    }

    /// <summary>The access level bits of a variable.</summary>
    public static class AccessLevels
    {
        public const byte CurrentRead = 1;
        public const byte CurrentWrite = 2;
        public const byte HistoryRead = 4;
    }

    public enum BrowseDirection
    {
        Forward = 0,
        Inverse = 1,
        Both = 2
    }

    public enum TimestampsToReturn
    {
        Source = 0,
        Server = 1,
        Both = 2,
        Neither = 3
    }

    public enum MessageSecurityMode
    {
        Invalid = 0,
        None = 1,
        Sign = 2,
        SignAndEncrypt = 3
    }

    public enum ApplicationType
    {
        Server = 0,
        Client = 1,
        ClientAndServer = 2,
        DiscoveryServer = 3
    }

    [Flags]
    public enum DiagnosticsMasks
    {
        None = 0,
        All = 0x3FF
    }

    public enum DeadbandType
    {
        None = 0,
        Absolute = 1,
        Percent = 2
    }

    public static class ReferenceTypeIds
    {
        public static readonly NodeId HierarchicalReferences = new NodeId(33);
        public static readonly NodeId Organizes = new NodeId(35);
        public static readonly NodeId HasComponent = new NodeId(47);
    }

    public static class ObjectIds
    {
        public static readonly NodeId RootFolder = new NodeId(84);
        public static readonly NodeId ObjectsFolder = new NodeId(85);
    }

    /// <summary>The built-in data types of Part 6 by their node ids (i=1 Boolean ... i=13 DateTime).</summary>
    public static class DataTypes
    {
        private static readonly Type[] s_types =
        {
            null, typeof(bool), typeof(sbyte), typeof(byte), typeof(short), typeof(ushort), typeof(int), typeof(uint),
            typeof(long), typeof(ulong), typeof(float), typeof(double), typeof(string), typeof(DateTime)
        };

        /// <summary>The .NET type of a built-in data type; null for any other node id.</summary>
        public static Type GetSystemType(NodeId dataTypeId, EncodeableFactory factory)
        {
            if (dataTypeId == null || dataTypeId.NamespaceIndex != 0 || !(dataTypeId.Identifier is uint id) || id == 0 || id >= s_types.Length)
                return null;
            return s_types[id];
        }

        public static NodeId GetDataTypeId(Type type)
        {
            int index = Array.IndexOf(s_types, type);
            return index > 0 ? new NodeId((uint)index) : null;
        }
    }

    /// <summary>The types a session may decode; the stand-in knows only the built-in ones.</summary>
    public class EncodeableFactory
    {
        public static EncodeableFactory GlobalFactory { get; } = new EncodeableFactory();
    }

    public class DataValue
    {
        public DataValue()
        {
        }

        public DataValue(object value, StatusCode statusCode, DateTime sourceTimestamp)
        {
            Value = value;
            StatusCode = statusCode;
            SourceTimestamp = sourceTimestamp;
            ServerTimestamp = DateTime.UtcNow;
        }

        public object Value { get; set; }
        public StatusCode StatusCode { get; set; }
        public DateTime SourceTimestamp { get; set; }
        public DateTime ServerTimestamp { get; set; }

        public override string ToString()
        {
            return Convert.ToString(Value, CultureInfo.InvariantCulture);
        }
    }

    public class DataValueCollection : List<DataValue>
    {
    }

    public class DiagnosticInfo
    {
    }

    public class DiagnosticInfoCollection : List<DiagnosticInfo>
    {
    }

    public class StatusCodeCollection : List<StatusCode>
    {
    }

    public class StringCollection : List<string>
    {
    }

    public class RequestHeader
    {
    }

    public class ReadValueId
    {
        public NodeId NodeId { get; set; }
        public uint AttributeId { get; set; }
        public string IndexRange { get; set; }
        public QualifiedName DataEncoding { get; set; }
    }

    public class ReadValueIdCollection : List<ReadValueId>
    {
    }

    public class WriteValue
    {
        public NodeId NodeId { get; set; }
        public uint AttributeId { get; set; }
        public string IndexRange { get; set; }
        public DataValue Value { get; set; }
    }

    public class WriteValueCollection : List<WriteValue>
    {
    }

    public class ReferenceDescription
    {
        public NodeId ReferenceTypeId { get; set; }
        public bool IsForward { get; set; }
        public NodeId NodeId { get; set; }
        public QualifiedName BrowseName { get; set; }
        public LocalizedText DisplayName { get; set; }
        public NodeClass NodeClass { get; set; }
        public NodeId TypeDefinition { get; set; }

        public override string ToString()
        {
            return DisplayName?.Text;
        }
    }

    public class ReferenceDescriptionCollection : List<ReferenceDescription>
    {
        public ReferenceDescriptionCollection()
        {
        }

        public ReferenceDescriptionCollection(IEnumerable<ReferenceDescription> values) : base(values)
        {
        }

        public static implicit operator ReferenceDescriptionCollection(ReferenceDescription[] values)
        {
            return values == null ? null : new ReferenceDescriptionCollection(values);
        }
    }

    /// <summary>Wraps an encodeable body such as ReadRawModifiedDetails or HistoryData.</summary>
    public class ExtensionObject
    {
        public ExtensionObject(object body)
        {
            Body = body;
        }

        public object Body { get; private set; }

        public static object ToEncodeable(ExtensionObject extension)
        {
            return extension?.Body;
        }
    }

    public class ReadRawModifiedDetails
    {
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public bool IsReadModified { get; set; }
        public uint NumValuesPerNode { get; set; }
        public bool ReturnBounds { get; set; }
    }

    public class HistoryReadValueId
    {
        public NodeId NodeId { get; set; }
        public string IndexRange { get; set; }
        public byte[] ContinuationPoint { get; set; }
    }

    public class HistoryReadValueIdCollection : List<HistoryReadValueId>
    {
    }

    public class HistoryData
    {
        public DataValueCollection DataValues { get; set; } = new DataValueCollection();
    }

    public class HistoryReadResult
    {
        public StatusCode StatusCode { get; set; }
        public byte[] ContinuationPoint { get; set; }
        public ExtensionObject HistoryData { get; set; }
    }

    public class HistoryReadResultCollection : List<HistoryReadResult>
    {
    }

    public class MonitoringFilter
    {
    }

    public enum DataChangeTrigger
    {
        Status = 0,
        StatusValue = 1,
        StatusValueTimestamp = 2
    }

    public class DataChangeFilter : MonitoringFilter
    {
        public DataChangeTrigger Trigger { get; set; }
        public uint DeadbandType { get; set; }
        public double DeadbandValue { get; set; }
    }

    public class MonitoredItemNotification
    {
        public uint ClientHandle { get; set; }
        public DataValue Value { get; set; }
    }

    public interface IUserIdentity
    {
        string DisplayName { get; }
    }

    public class UserIdentity : IUserIdentity
    {
        public UserIdentity(string userName, string password)
        {
            DisplayName = userName;
            Password = password;
        }

        public string DisplayName { get; private set; }
        public string Password { get; private set; }
    }

    /// <summary>Checks that a response holds one result per request.</summary>
    public class ClientBase
    {
        public static void ValidateResponse(System.Collections.IList response, System.Collections.IList request)
        {
            if (response == null || response.Count != request.Count)
                throw new ServiceResultException(StatusCodes.BadUnexpectedError, "The response does not hold one result per request.");
        }

        public static void ValidateDiagnosticInfos(DiagnosticInfoCollection response, System.Collections.IList request)
        {
            if (response != null && response.Count != 0 && response.Count != request.Count)
                throw new ServiceResultException(StatusCodes.BadUnexpectedError, "The diagnostics do not match the requests.");
        }
    }

    public class EndpointDescription
    {
        public string EndpointUrl { get; set; }
        public MessageSecurityMode SecurityMode { get; set; }
        public string SecurityPolicyUri { get; set; }
        public string ServerName { get; set; }
    }

    public class EndpointDescriptionCollection : List<EndpointDescription>
    {
    }

    public class EndpointConfiguration
    {
        public int OperationTimeout { get; set; } = 120000;
        public int MaxStringLength { get; set; }
        public int MaxByteStringLength { get; set; }
        public int MaxBufferSize { get; set; }
        public int MaxMessageSize { get; set; }

        public static EndpointConfiguration Create(ApplicationConfiguration configuration)
        {
            var quotas = configuration?.TransportQuotas ?? new TransportQuotas();
            return new EndpointConfiguration
            {
                OperationTimeout = quotas.OperationTimeout,
                MaxStringLength = quotas.MaxStringLength,
                MaxByteStringLength = quotas.MaxByteStringLength,
                MaxBufferSize = quotas.MaxBufferSize,
                MaxMessageSize = quotas.MaxMessageSize
            };
        }
    }

    /// <summary>An endpoint the client is set up for: its URL, the chosen description and the transport settings.</summary>
    public class ConfiguredEndpoint
    {
        public ConfiguredEndpoint(Uri endpointUrl, EndpointConfiguration configuration)
        {
            EndpointUrl = endpointUrl;
            Configuration = configuration;
            Description = new EndpointDescription { EndpointUrl = endpointUrl.ToString(), SecurityMode = MessageSecurityMode.None };
        }

        public Uri EndpointUrl { get; private set; }
        public EndpointConfiguration Configuration { get; private set; }
        public EndpointDescription Description { get; private set; }

        public void Update(EndpointDescription description)
        {
            Description = description ?? throw new ArgumentNullException(nameof(description));
            EndpointUrl = new Uri(description.EndpointUrl);
        }
    }

    public class ConfiguredEndpointCollection : List<ConfiguredEndpoint>
    {
        public ConfiguredEndpoint Create(string url)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || uri.Scheme != "opc.tcp")
                throw new ServiceResultException(StatusCodes.BadTcpEndpointUrlInvalid, "Not an opc.tcp URL: " + url);
            var endpoint = new ConfiguredEndpoint(uri, new EndpointConfiguration());
            Add(endpoint);
            return endpoint;
        }
    }

    public class TransportQuotas
    {
        public int OperationTimeout { get; set; } = 120000;
        public int MaxStringLength { get; set; } = 1048576;
        public int MaxByteStringLength { get; set; } = 1048576;
        public int MaxBufferSize { get; set; } = 65535;
        public int MaxMessageSize { get; set; } = 4194304;
    }

    /// <summary>Names the application instance certificate; the stand-in keeps no certificate store.</summary>
    public class CertificateIdentifier
    {
        public string SubjectName { get; set; }
        public X509Certificate2 Certificate { get; set; }

        public X509Certificate2 Find(bool needPrivateKey)
        {
            return Certificate;
        }
    }

    public class SecurityConfiguration
    {
        public CertificateIdentifier ApplicationCertificate { get; set; } = new CertificateIdentifier();
    }

    public class ServiceMessageContext
    {
        public int MaxStringLength { get; set; }
        public int MaxByteStringLength { get; set; }
        public int MaxMessageSize { get; set; }
    }

    public class ApplicationConfiguration
    {
        public string ApplicationName { get; set; }
        public ApplicationType ApplicationType { get; set; }
        public TransportQuotas TransportQuotas { get; set; } = new TransportQuotas();
        public SecurityConfiguration SecurityConfiguration { get; set; } = new SecurityConfiguration();

        public ServiceMessageContext CreateMessageContext()
        {
            return new ServiceMessageContext
            {
                MaxStringLength = TransportQuotas.MaxStringLength,
                MaxByteStringLength = TransportQuotas.MaxByteStringLength,
                MaxMessageSize = TransportQuotas.MaxMessageSize
            };
        }
    }

    /// <summary>Where the certificate check writes its temporary file.</summary>
    public static class CertificateFactory
    {
        public static string TempPathForScada { get; set; }
    }

    public class BindingFactory
    {
        public static BindingFactory Create(ApplicationConfiguration configuration, ServiceMessageContext context)
        {
            return new BindingFactory();
        }
    }

    /// <summary>The channel of a session to the server at the endpoint's URL.</summary>
    public interface ITransportChannel : IDisposable
    {
        Uri EndpointUrl { get; }
        OpcUaStandIn.StandInServer Server { get; }
    }

    public class SessionChannel : ITransportChannel
    {
        private SessionChannel(Uri endpointUrl, OpcUaStandIn.StandInServer server)
        {
            EndpointUrl = endpointUrl;
            Server = server;
        }

        public Uri EndpointUrl { get; private set; }
        public OpcUaStandIn.StandInServer Server { get; private set; }

        public static ITransportChannel Create(ApplicationConfiguration configuration, EndpointDescription description,
            EndpointConfiguration endpointConfiguration, X509Certificate2 clientCertificate, ServiceMessageContext messageContext)
        {
            var url = new Uri(description.EndpointUrl);
            var server = OpcUaStandIn.StandInServer.Find(url);
            if (!server.SecurityModes.Contains(description.SecurityMode))
                throw new ServiceResultException(StatusCodes.BadSecurityModeRejected, "The server offers no endpoint with mode " + description.SecurityMode);
            return new SessionChannel(url, server);
        }

        public void Dispose()
        {
        }
    }

    /// <summary>Asks a server for its endpoints.</summary>
    public class DiscoveryClient : IDisposable
    {
        private readonly Uri m_url;

        private DiscoveryClient(Uri url)
        {
            m_url = url;
        }

        public int OperationTimeout { get; set; }

        public static DiscoveryClient Create(Uri url, BindingFactory bindingFactory, EndpointConfiguration configuration)
        {
            return new DiscoveryClient(url);
        }

        public EndpointDescriptionCollection GetEndpoints(StringCollection profileUris)
        {
            var server = OpcUaStandIn.StandInServer.Find(m_url);
            var result = new EndpointDescriptionCollection();
            result.AddRange(server.SecurityModes.Select(mode => new EndpointDescription
            {
                EndpointUrl = m_url.ToString(),
                SecurityMode = mode,
                SecurityPolicyUri = mode == MessageSecurityMode.None
                    ? "http://opcfoundation.org/UA/SecurityPolicy#None" : "http://opcfoundation.org/UA/SecurityPolicy#Basic256Sha256",
                ServerName = server.Name
            }));
            return result;
        }

        public void Dispose()
        {
        }
    }

    /// <summary>The SDK's trace: a log file and a mask of the kinds of messages written.</summary>
    public static class Utils
    {
        public enum TraceOutput
        {
            Off = 0,
            FileOnly = 1,
            DebugAndFile = 2
        }

        private static string s_logFile;
        private static int s_mask;
        private static TraceOutput s_output = TraceOutput.Off;

        public static void SetTraceLog(string filePath, bool deleteExisting)
        {
            if (deleteExisting && File.Exists(filePath))
                File.Delete(filePath);
            s_logFile = filePath;
        }

        public static void SetTraceMask(int mask)
        {
            s_mask = mask;
        }

        public static void SetTraceOutput(TraceOutput output)
        {
            s_output = output;
        }

        /// <summary>Writes a message of the given kind when the mask has its bit and output is on.</summary>
        public static void Trace(int kind, string message)
        {
            if (s_output == TraceOutput.Off || (s_mask & kind) == 0 || s_logFile == null)
                return;
            File.AppendAllText(s_logFile, DateTime.Now.ToString("HH:mm:ss.fff ") + message + Environment.NewLine);
        }
    }
}
