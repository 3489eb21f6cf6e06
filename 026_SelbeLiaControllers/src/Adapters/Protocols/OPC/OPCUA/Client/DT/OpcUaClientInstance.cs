/*
 * Holds the OPC UA client state for one protocol. On construction it builds authentication
 * credentials from the protocol's settings and the given endpoint, then registers one lazily
 * created connection per connection ID. The credentials and connection map are non-serialized
 * fields, while the protocol reference is kept, so UpdateOpcUaConnections can rebuild both from
 * it. Each lazy connection reads the AutenticationCredentials property when it is first opened,
 * not when it is registered.
 */
using System;
using System.Collections.Generic;
using SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.Common;
using SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.Common.Data;
using SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.Connection;
using SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.Connection.Autentication;
using SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.DT.Settings;

namespace SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.DT
{
    [Serializable]
    public class OpcUaClientInstance
    {
        private readonly OpcUaProtocol _opcUaProtocol;

        [NonSerialized]
        private OpcUaAutenticationCredentials _autenticationCredentials;

        [NonSerialized]
        private Dictionary<string, Lazy<OpcUaConnection>> _opcUaConnection;

        public OpcUaClientInstance(OpcUaProtocol opcUaProtocol)
        {
            _opcUaProtocol = opcUaProtocol;
            // Runs inside the constructor, so the credentials and connection map exist before any
            // caller can touch the properties.
            UpdateOpcUaConnections(opcUaProtocol.GetEndPoint());
        }
        
        public OpcUaAutenticationCredentials AutenticationCredentials
        {
            get => _autenticationCredentials;
            set => _autenticationCredentials = value;
        }
        
        public Dictionary<string, Lazy<OpcUaConnection>> OpcUaConnections
        {
            get => _opcUaConnection;
            set => _opcUaConnection = value;
        }
        
        public List<OpcUaServerItem> OpcUaServerItems { get; set; }

        public Dictionary<string, Dictionary<uint, object>> DictionaryForAttributes { get; set; }

        public IOpcUaEditorSettings OpcClientControlSettings { get; set; }

        public void UpdateOpcUaConnections(string endPoint)
        {
            string[] connectionIDs = {"DtConnection"};

            // Mode is Anonymous when the protocol reports anonymous authentication, otherwise
            // UserName; the user name and password are copied in both cases.
            AutenticationCredentials = new OpcUaAutenticationCredentials
            {
                AutenticationMode = _opcUaProtocol.IsAnonymousAuthentication ? OpcUaAutenticationMode.Anonymous : OpcUaAutenticationMode.UserName,
                EndPoint = endPoint,
                MessageSecurityMode = _opcUaProtocol.GetMessageSecurityMode(),
                SecutityPolicy = _opcUaProtocol.GetSecutityPolicy(),
                SessionName = OpcUaConstants.SessionName,
                UserName = _opcUaProtocol.GetUserName(),
                Password = _opcUaProtocol.GetPassword(),
            };

            // The whole map is replaced, so connections created by an earlier call are dropped
            // from it rather than updated.
            OpcUaConnections = new Dictionary<string, Lazy<OpcUaConnection>>();

            foreach (var connectionId in connectionIDs)
            {
                // The factory runs on the first Value access and reads the
                // AutenticationCredentials property at that moment, so replacing the credentials
                // before then changes what the new connection receives.
                var lazy = new Lazy<OpcUaConnection>(() =>
                {
                    var tmpOpcUaConnection = new OpcUaConnection(
                        new OpcUaApplication("MasterSCAD4D"));
                    tmpOpcUaConnection.SetAutenticationCredentials(AutenticationCredentials);
                    return tmpOpcUaConnection;
                });

                OpcUaConnections.Add(connectionId, lazy);
            }
        }
    }
}
