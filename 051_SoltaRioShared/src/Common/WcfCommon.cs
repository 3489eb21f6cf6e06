namespace SoltaRio.Shared.Common
{
    /// <summary>
    /// Addresses of the service endpoints, shared by the service host and its clients.
    /// </summary>
    public static class WcfCommon
    {
        public const string BaseAddressPath = "net.pipe://localhost/WCFServices/SoltaRio/";
        public const string ServiceName = "WcfService";

        /// <summary>
        /// The console endpoint of the service installed with the given suffix.
        /// </summary>
        public static string GetServiceAddress(string suffix)
        {
            return BaseAddressPath + suffix + "/" + ServiceName;
        }
    }
}
