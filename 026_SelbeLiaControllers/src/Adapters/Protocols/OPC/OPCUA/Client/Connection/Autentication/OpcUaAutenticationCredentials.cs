/*
 * Holds the settings and user credentials for opening an OPC UA client session: authentication
 * mode, message security mode, security policy, endpoint, session name, user name and password.
 */
namespace SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.Connection.Autentication
{
    public class OpcUaAutenticationCredentials
    {
        public OpcUaAutenticationMode AutenticationMode { get; set; }

        public OpcUaMessageSecurityMode MessageSecurityMode { get; set; }

        public OpcUaSecutityPolicy SecutityPolicy { get; set; }

        public string EndPoint { get; set; }

        public string SessionName { get; set; }
        public string UserName { get; set; }

        public string Password { get; set; }
    }
}
