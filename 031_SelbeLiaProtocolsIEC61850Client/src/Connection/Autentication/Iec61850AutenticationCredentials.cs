/*
 * Carries the endpoint that is handed to each client connection.
 */
namespace SelbeLia.Protocols.IEC61850.Client.Connection.Autentication
{
    public class Iec61850AutenticationCredentials
    {
        public string EndPoint
        {
            get;
            set;
        }
    }
}
