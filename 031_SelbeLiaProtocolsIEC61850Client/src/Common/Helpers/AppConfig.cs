/*
 * Holds the connection key, the same string UpdateConnections registers its connection under.
 */
namespace SelbeLia.Protocols.IEC61850.Client.Common.Helpers
{
    public class AppConfig
    {
        public const string DtConnection = "DtConnection";
    }
}
