// Stand-in for the OPC UA SDK's Opc.Ua.Client (the SDK is not served by NuGet here): the session,
// browser, subscription and monitored item that the controller services call. A session sends its
// requests to the stand-in server (StandIn/) that its channel reached.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace Opc.Ua.Client
{
    public class Session : IDisposable
    {
        private readonly ITransportChannel m_channel;
        private readonly List<Subscription> m_subscriptions = new List<Subscription>();

        public Session(ITransportChannel channel, ApplicationConfiguration configuration, ConfiguredEndpoint endpoint, X509Certificate2 clientCertificate)
        {
            m_channel = channel ?? throw new ArgumentNullException(nameof(channel));
            Endpoint = endpoint;
        }

        public ConfiguredEndpoint Endpoint { get; private set; }
        public DiagnosticsMasks ReturnDiagnostics { get; set; }
        public int OperationTimeout { get; set; }
        public int KeepAliveInterval { get; set; }
        public string SessionName { get; private set; }
        public IUserIdentity Identity { get; private set; }
        public bool Connected { get; private set; }

        public IEnumerable<Subscription> Subscriptions
        {
            get { return m_subscriptions; }
        }

        /// <summary>A subscription with the defaults that new subscriptions copy.</summary>
        public Subscription DefaultSubscription { get; } = new Subscription { PublishingInterval = 1000, KeepAliveCount = 10 };

        internal OpcUaStandIn.StandInServer Server
        {
            get { return m_channel.Server; }
        }

        /// <summary>Activates the session with the user's identity (null: anonymous).</summary>
        public void Open(string sessionName, uint sessionTimeout, IUserIdentity identity, IList<string> preferredLocales)
        {
            m_channel.Server.ActivateSession(identity);
            SessionName = sessionName;
            Identity = identity;
            Connected = true;
        }

        public void Close()
        {
            foreach (var subscription in m_subscriptions.ToArray())
                RemoveSubscription(subscription);
            Connected = false;
        }

        public void Dispose()
        {
            Close();
        }

        public void Read(RequestHeader requestHeader, double maxAge, TimestampsToReturn timestampsToReturn, ReadValueIdCollection nodesToRead,
            out DataValueCollection results, out DiagnosticInfoCollection diagnosticInfos)
        {
            CheckConnected();
            results = Server.Read(nodesToRead);
            diagnosticInfos = new DiagnosticInfoCollection();
        }

        public void Write(RequestHeader requestHeader, WriteValueCollection nodesToWrite, out StatusCodeCollection results, out DiagnosticInfoCollection diagnosticInfos)
        {
            CheckConnected();
            results = Server.Write(nodesToWrite);
            diagnosticInfos = new DiagnosticInfoCollection();
        }

        public void HistoryRead(RequestHeader requestHeader, ExtensionObject historyReadDetails, TimestampsToReturn timestampsToReturn, bool releaseContinuationPoints,
            HistoryReadValueIdCollection nodesToRead, out HistoryReadResultCollection results, out DiagnosticInfoCollection diagnosticInfos)
        {
            CheckConnected();
            var details = ExtensionObject.ToEncodeable(historyReadDetails) as ReadRawModifiedDetails;
            if (details == null)
                throw new ServiceResultException(StatusCodes.BadHistoryOperationUnsupported, "Only raw history reads are supported.");
            results = Server.HistoryRead(details, releaseContinuationPoints, nodesToRead);
            diagnosticInfos = new DiagnosticInfoCollection();
        }

        public bool AddSubscription(Subscription subscription)
        {
            if (m_subscriptions.Contains(subscription))
                return false;
            subscription.Session = this;
            m_subscriptions.Add(subscription);
            return true;
        }

        public bool RemoveSubscription(Subscription subscription)
        {
            if (!m_subscriptions.Remove(subscription))
                return false;
            subscription.Delete();
            subscription.Session = null;
            return true;
        }

        internal void CheckConnected()
        {
            if (!Connected)
                throw new ServiceResultException(StatusCodes.BadSessionClosed, "The session is not open.");
        }
    }

    /// <summary>Browses the references of a node.</summary>
    public class Browser
    {
        private readonly Session m_session;

        public Browser(Session session)
        {
            m_session = session;
        }

        public NodeId ReferenceTypeId { get; set; } = ReferenceTypeIds.HierarchicalReferences;
        public uint MaxReferencesReturned { get; set; }
        public BrowseDirection BrowseDirection { get; set; }
        public bool ContinueUntilDone { get; set; }

        /// <summary>The node's references; without ContinueUntilDone only the first MaxReferencesReturned (0: all).</summary>
        public ReferenceDescriptionCollection Browse(NodeId nodeId)
        {
            m_session.CheckConnected();
            var references = m_session.Server.Browse(nodeId, BrowseDirection);
            if (MaxReferencesReturned > 0 && !ContinueUntilDone)
                references = references.Take((int)MaxReferencesReturned).ToList();
            return new ReferenceDescriptionCollection(references);
        }
    }

    public class Subscription
    {
        private readonly List<MonitoredItem> m_items = new List<MonitoredItem>();
        private static uint s_lastId;

        public Subscription()
        {
        }

        /// <summary>A new subscription with the template's settings.</summary>
        public Subscription(Subscription template)
        {
            PublishingInterval = template.PublishingInterval;
            KeepAliveCount = template.KeepAliveCount;
        }

        public int PublishingInterval { get; set; }
        public uint KeepAliveCount { get; set; }
        public Session Session { get; internal set; }
        public uint Id { get; private set; }
        public bool Created { get; private set; }

        public IEnumerable<MonitoredItem> MonitoredItems
        {
            get { return m_items; }
        }

        public void AddItem(MonitoredItem item)
        {
            if (!m_items.Contains(item))
                m_items.Add(item);
        }

        public void RemoveItem(MonitoredItem item)
        {
            m_items.Remove(item);
        }

        /// <summary>Creates the subscription on the server of its session.</summary>
        public void Create()
        {
            if (Session == null)
                throw new ServiceResultException(StatusCodes.BadInvalidState, "The subscription belongs to no session.");
            Session.CheckConnected();
            Id = ++s_lastId;
            Created = true;
        }

        /// <summary>Creates the items not created yet; an item whose node the server does not know gets its error.</summary>
        public void ApplyChanges()
        {
            if (!Created)
                throw new ServiceResultException(StatusCodes.BadInvalidState, "The subscription is not created.");
            Session.CheckConnected();
            foreach (var item in m_items.Where(i => !i.Created))
            {
                var value = Session.Server.Read(new ReadValueIdCollection { new ReadValueId { NodeId = item.StartNodeId, AttributeId = item.AttributeId } })[0];
                item.Status = value.StatusCode;
                item.Created = !StatusCode.IsBad(value.StatusCode);
            }
        }

        internal void Delete()
        {
            Created = false;
            foreach (var item in m_items)
                item.Created = false;
        }
    }

    public class MonitoredItem
    {
        public MonitoredItem(uint clientHandle)
        {
            ClientHandle = clientHandle;
        }

        public uint ClientHandle { get; private set; }
        public NodeId StartNodeId { get; set; }
        public NodeClass NodeClass { get; set; }
        public uint AttributeId { get; set; } = Attributes.Value;
        public int SamplingInterval { get; set; }
        public bool DiscardOldest { get; set; }
        public uint QueueSize { get; set; } = 1;
        public MonitoringFilter Filter { get; set; }
        public bool Created { get; internal set; }
        public StatusCode Status { get; internal set; }
    }
}
