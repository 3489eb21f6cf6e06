/*
 * Manages one OPC UA client session. Open uses the stored credentials to pick a server endpoint
 * with a matching security mode and policy. It copies transport quotas from the application
 * configuration, builds a session channel and session, and opens the session with a user name
 * identity when one is given. Browsing, writing, attribute reads and history reads go to an
 * OpcUaProtocolAdapter built over this connection, while subscriptions and monitored items are
 * handled here on the session. SetAutenticationCredentials must come before Open, because Open
 * reads the address, security settings and session name from the credentials. Close detaches the
 * session at once and closes it on a background task.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using AlvaVio.Library;
using Opc.Ua;
using Opc.Ua.Client;
using SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.Connection.Autentication;
using SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.DT.Settings;
using System.Threading.Tasks;

namespace SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.Connection
{
    public class OpcUaConnection
    {
        /// <summary>
        /// This browser is cached for GetServerSpace. Open and Close set it to null, so the next
        /// browse builds a new one over the current session.
        /// </summary>
        private Browser _browser;
        private ConfiguredEndpoint _configuredEndpoint;
        private readonly OpcUaProtocolAdapter _opcUaServerAdapter;
        readonly OpcUaApplication _opcUaApplication;

        /// <summary>
        /// The value is in milliseconds and serves several timeouts. It is the endpoint discovery
        /// timeout and the session's OperationTimeout. Half of it becomes the session keep-alive
        /// (60000 gives 30000), and double it becomes the session timeout passed to Open (120000).
        /// </summary>
        public int OperationTimeout = 60000;
        public int KeepAliveInterval = 5000;

        public OpcUaConnection(OpcUaApplication opcUaApplication)
        {
            _opcUaApplication = opcUaApplication;
            _opcUaServerAdapter = new OpcUaProtocolAdapter(this);
        }

        public Session Session { get; private set; }

        public OpcUaAutenticationCredentials AutenticationCredentials { get; private set; }

        /// <summary>
        /// This is true only after Open finds the new session connected. Close resets it, and
        /// GetServerSpace refuses to browse while it is false.
        /// </summary>
        public bool IsConnected { get; private set; }

        public ConfiguredEndpoint Endpoint
        {
            get => _configuredEndpoint;
            set => _configuredEndpoint = value;
        }

        public void SetAutenticationCredentials(OpcUaAutenticationCredentials credentials)
        {
            AutenticationCredentials = credentials;
        }

        public void Open()
        {
            try
            {
                // Any connected session is closed before a new one is built. A failure here is
                // only traced, so reopening still goes ahead.
                if (Session != null && Session.Connected)
                {
                    Session.Close();
                }
            }
            catch (Exception e)
            {
                TimedTrace.WriteException(false, e);
            }
          
            // The endpoint is rebuilt from the address on every Open.
            _configuredEndpoint = CreateEndPoint(AutenticationCredentials.EndPoint);

            Opc.Ua.EndpointDescription endpointDescription =
                GetEndPointDescription(AutenticationCredentials.MessageSecurityMode, AutenticationCredentials.SecutityPolicy);

            // When no server endpoint matches, the exception message names the requested mode and
            // policy.
            if (endpointDescription == null)
                throw new Exception("Строка подключения с режимом безопасности сообщений " + 
                    $"'{AutenticationCredentials.MessageSecurityMode}' и политикой безопасности " +
                    $"'{AutenticationCredentials.SecutityPolicy}' не найдена");

            // Quotas are copied after the description is applied, so the channel uses the same
            // string, buffer and message limits as the application configuration.
            SetEndpointDescription(endpointDescription);
                     
            _configuredEndpoint.Configuration.MaxStringLength = _opcUaApplication.ApplicationConfiguration.TransportQuotas.MaxStringLength;
            _configuredEndpoint.Configuration.MaxByteStringLength = _opcUaApplication.ApplicationConfiguration.TransportQuotas.MaxByteStringLength;
            _configuredEndpoint.Configuration.MaxBufferSize = _opcUaApplication.ApplicationConfiguration.TransportQuotas.MaxBufferSize;
            _configuredEndpoint.Configuration.MaxMessageSize = _opcUaApplication.ApplicationConfiguration.TransportQuotas.MaxMessageSize;

            // The state is reset before the session is created. If CreateSession or OpenConnection
            // throws, IsConnected stays false and no stale browser survives.
            IsConnected = false;
            _browser = null;
            CreateSession();
            OpenConnection();
            
            if (Session != null)
            {
                IsConnected = Session.Connected;
            }

        }

        public void Close()
        {
            // The old session is held in a local before the fields are cleared. Callers see the
            // disconnected state immediately, and the background task closes that old session even
            // if Open assigns a new one meanwhile. Close does not wait for the task.
            var session = Session;
            Session = null;
            IsConnected = false;
            _browser = null;

            Task.Factory.StartNew(() =>
            {
                if (session?.Connected == true)
                {
                    session.Close();
                }
            });
        }


        /// <summary>
        /// The browser is built on first use and reused, so maxReferencesReturned is only honoured
        /// on that first call until Open or Close resets it.
        /// </summary>
        public ReferenceDescriptionCollection GetServerSpace(NodeId nodeId, uint maxReferencesReturned = 0)
        {
            if (!IsConnected)
            {
                throw new Exception("Session is Not Connected");
            }

            if (_browser == null)
            {
                // The size limit only takes effect when the browser is built.
                CreateBrowser(maxReferencesReturned);
            }

            return _opcUaServerAdapter.GetServerSpace(_browser, nodeId);

        }

        public void WriteValue(ReferenceDescription referenceDescription, DataValue dataValue)
        {
            // The current Session is used as it is, with no IsConnected check.
            _opcUaServerAdapter.WriteValue(Session, referenceDescription, dataValue);
        }


        public void AddSubscribeNode(Subscription subscription,
            ReferenceDescription description,
            uint id,
            DeadbandType deadbandType,
            double deadBandValue,
            bool isArhiveSubscribe = false,
            uint queueSize = 1000)
        {

            // Both branches watch attribute 13, the Value attribute in OPC UA numbering. A
            // negative SamplingInterval asks the server to sample at the subscription's publishing
            // interval.
            MonitoredItem monitoredItem;
            if (!isArhiveSubscribe)
            {
                monitoredItem = new MonitoredItem(id)
                {
                    StartNodeId = description.NodeId,
                    NodeClass = description.NodeClass,
                    AttributeId = 13u,
                    SamplingInterval = -1
                };
            }
            else
            {
                // For archive subscriptions the server queues up to queueSize values (1000 by
                // default) between publishes and drops the oldest when the queue is full.
                monitoredItem = new MonitoredItem(id)
                {
                    StartNodeId = description.NodeId,
                    NodeClass = description.NodeClass,
                    AttributeId = 13u,
                    SamplingInterval = -1,
                    DiscardOldest = true,
                    QueueSize = queueSize
                };
            }



            // A nonzero deadband is applied through a DataChangeFilter, created when the item has
            // none; a zero value leaves the item unfiltered.
            if (Math.Abs(deadBandValue) > 0)
            {
                // A freshly built item carries no filter, so this normally creates a new filter
                // that triggers on status or value changes.
                var filter = monitoredItem.Filter as Opc.Ua.DataChangeFilter
                    ?? new Opc.Ua.DataChangeFilter { Trigger = DataChangeTrigger.StatusValue };
                if(filter != null)
                {
                    // The deadband type goes through as its numeric OPC UA code. For example, an
                    // absolute deadband with value 0.5 reports only changes larger than 0.5.
                    filter.DeadbandType = (uint)deadbandType;
                    filter.DeadbandValue = deadBandValue;

                    monitoredItem.Filter = filter;
                    monitoredItem.AttributeId = 13u;

                }
                
            }
         
            subscription.AddItem(monitoredItem);

            // Changes are applied after each item, so adding many items costs one server round
            // trip per item.
            subscription.ApplyChanges();
        }


        public Subscription AddSubscription(uint keepAlive = 0, int readPeriod = 0)
        {
            // The new subscription copies the session's default subscription settings, then takes
            // the given publishing interval and keep-alive count. The defaults of 0 are passed
            // through unchanged.
            var subscription = new Subscription(Session.DefaultSubscription)
            {
                PublishingInterval = readPeriod,
                KeepAliveCount = keepAlive
            };

            // The subscription must be added to the session before Create, which creates it on the
            // server.
            Session.AddSubscription(subscription);

            subscription.Create();

            return subscription;
        }

        public bool RemoveSubscription(Subscription subscription)
        {
            return Session.RemoveSubscription(subscription);
        }

        public void ApplySubscription(Subscription subscription)
        {
            subscription.ApplyChanges();
        }

        public Dictionary<string,object> GetAllAttributes(NodeId nodeId)
        {
            return _opcUaServerAdapter.GetAllAttributes(Session, nodeId);
        }

        public DataValueCollection GetAttributes(IList<ReferenceDescription> nodes, uint[] attriures,
             IList<ReferenceDescription> badReferenceDescription = null)
        {

            // No session is passed here, so the adapter works from its own connection reference.
            return _opcUaServerAdapter.GetAttributes(nodes, attriures, badReferenceDescription);
        }

        public HistoryReadResult ReadRaw(NodeId nodeId, uint numberValuePerNode, DateTime startTime, DateTime endTime)
        {
            return _opcUaServerAdapter.ReadRaw(Session, nodeId, numberValuePerNode, startTime, endTime);
        }

        /// <summary>
        /// Авторизирует пользователя на сервере OPC UA
        /// </summary>
        /// <returns>Возращает данные пользователя для подключения</returns>

        private IUserIdentity GetCredentials()
        {
            // A non-empty user name gives a user name and password identity. Otherwise null is
            // passed to Session.Open.
            if (!string.IsNullOrEmpty(AutenticationCredentials.UserName))
            {
                return new UserIdentity(AutenticationCredentials.UserName,
                                               AutenticationCredentials.Password);
            }

            return null;

        }


        /// <summary>
        /// Создаёт объект для конечной точки
        /// </summary>
        /// <param name="endPoint">Адрес </param>
        /// <returns>Возвращает созданную конечную точку в EndpointConfiguration</returns>
        private ConfiguredEndpoint CreateEndPoint(string endPoint)
        {
            // Each call builds its endpoint from a new, empty collection.
            return new ConfiguredEndpointCollection().Create(endPoint);
        }

        /// <summary>
        /// Получает конечные описатели сервера
        /// </summary>
        private EndpointDescription GetEndPointDescription(OpcUaMessageSecurityMode mode, OpcUaSecutityPolicy secutityPolicy)
        {
            // Endpoint discovery against the server uses OperationTimeout as its limit.
            var endpointCollection = _opcUaServerAdapter.GetEndpointDescriptionCollection(_configuredEndpoint,
                                 _opcUaApplication.ApplicationConfiguration, OperationTimeout);

            // Returns the first server description whose mode and chosen policy match, or null when
            // none does, which Open turns into an exception. None chooses no policy: it matches any
            // policy of the mode (a signing mode never goes with policy None).
            return endpointCollection.FirstOrDefault(x => ConvertToOpcUaMessageSecurityMode(x.SecurityMode) == mode
                && (secutityPolicy == OpcUaSecutityPolicy.None || x.SecurityPolicyUri == "http://opcfoundation.org/UA/SecurityPolicy#" + secutityPolicy));
        }

        /// <summary>
        /// Конвертирует MessageSecurityMode в OpcUaMessageSecurityMode
        /// </summary>
        /// <param name="mode">Message Security Mode</param>
        /// <returns>Возвращает эквивалентный OpcUaMessageSecurityMode</returns>

        private static OpcUaMessageSecurityMode ConvertToOpcUaMessageSecurityMode(MessageSecurityMode mode)
        {
            // The SDK's MessageSecurityMode values are Invalid 0, None 1, Sign 2 and
            // SignAndEncrypt 3. Subtracting one maps None, Sign and SignAndEncrypt to 0, 1 and 2.
            // Invalid would give -1, so it is handled first.
            if (mode == MessageSecurityMode.Invalid)
            {
                return OpcUaMessageSecurityMode.None;
            }

            return (OpcUaMessageSecurityMode)((int)mode - 1);
        }

        /// <summary>
        /// Задает конечные описатели сервера
        /// </summary>
        /// <param name="endPointDescription">Конечный описатели сервера</param>
        private void SetEndpointDescription(EndpointDescription endPointDescription)
        {
            // This copies the chosen description into the configured endpoint, so CreateSession
            // uses its security mode and policy.
            _configuredEndpoint.Update(endPointDescription);
        }

        /// <summary>
        /// Создаёт сессию
        /// </summary>
        private void CreateSession()
        {
            //создайте канал сеанса, который отправляет соответствующие запросы
            var channel = Opc.Ua.SessionChannel.Create(
                _opcUaApplication.ApplicationConfiguration,
                _configuredEndpoint.Description,
                _configuredEndpoint.Configuration,
                _opcUaApplication.ApplicationConfiguration.SecurityConfiguration.ApplicationCertificate.Find(true),
                _opcUaApplication.ApplicationConfiguration.CreateMessageContext());

            //создайте серверную сессию
            var newSession = new Session(
                channel,
                _opcUaApplication.ApplicationConfiguration,
                _configuredEndpoint,
                null);

            //прописывает некоторые дополнительные параметры для сеанса
            newSession.ReturnDiagnostics = DiagnosticsMasks.None;
            // The keep-alive comes from OperationTimeout, not from the KeepAliveInterval field;
            // the default gives 30000 ms.
            newSession.OperationTimeout = OperationTimeout;
            newSession.KeepAliveInterval = OperationTimeout / 2;

            // Session is assigned before it is opened. If OpenConnection throws, Session holds an
            // unopened session and IsConnected stays false.
            Session = newSession;


        }

        /// <summary>
        /// Открывает соединение
        /// </summary>
        private void OpenConnection()
        {
            // The requested session timeout is twice OperationTimeout, 120000 ms by default, and
            // no preferred locales are given.
            Session.Open(AutenticationCredentials.SessionName, (uint)(OperationTimeout * 2), GetCredentials(), null);
        }

        /// <summary>
        /// Создает объект, с помощью которого можно просмотреть поля, расположенные в адресном пространстве сервера
        /// </summary>
        private void CreateBrowser(uint maxReferencesReturned = 0)
        {
            // The browser follows forward hierarchical references, and ContinueUntilDone keeps
            // following continuation points until all references arrive. A MaxReferencesReturned
            // of 0 sets no per-request limit.
            _browser = new Browser(Session)
            {
                ReferenceTypeId = ReferenceTypeIds.HierarchicalReferences,
                MaxReferencesReturned = maxReferencesReturned,
                BrowseDirection = BrowseDirection.Forward,
                ContinueUntilDone = true,
            };

        }
    }
}
