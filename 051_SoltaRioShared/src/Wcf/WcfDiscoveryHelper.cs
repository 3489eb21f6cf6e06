using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Discovery;

namespace SoltaRio.Shared.Wcf
{
    /// <summary>
    /// Finds services of a contract by UDP discovery (hosts opened as discoverable) on this machine.
    /// </summary>
    public static class WcfDiscoveryHelper
    {
        private static readonly TimeSpan FindDuration = TimeSpan.FromSeconds(3);

        /// <summary>
        /// Calls the action on the first service found; returns false when none answered.
        /// </summary>
        public static bool UseFirstService<T>(Action<T> action)
        {
            var discoveryClient = new DiscoveryClient(new UdpDiscoveryEndpoint());
            FindResponse found;
            try
            {
                found = discoveryClient.Find(new FindCriteria(typeof(T)) { MaxResults = 1, Duration = FindDuration });
            }
            finally
            {
                discoveryClient.Close();
            }

            var endpoint = found.Endpoints.FirstOrDefault(x => x.Address.Uri.Scheme == Uri.UriSchemeNetPipe);
            if (endpoint == null)
                return false;

            var factory = new ChannelFactory<T>(new NetNamedPipeBinding(), endpoint.Address);
            var channel = factory.CreateChannel();
            try
            {
                action(channel);
                ((ICommunicationObject)channel).Close();
                factory.Close();
            }
            catch
            {
                ((ICommunicationObject)channel).Abort();
                factory.Abort();
                throw;
            }
            return true;
        }
    }
}
