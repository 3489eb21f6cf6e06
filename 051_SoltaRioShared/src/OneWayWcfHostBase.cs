using System;
using System.ServiceModel;
using System.ServiceModel.Discovery;

namespace SoltaRio.Shared
{
    /// <summary>
    /// Hosts one service instance of contract T on a named pipe at baseAddress/suffix/serviceName.
    /// A discoverable host also answers UDP discovery, so a client that knows no suffix can find it.
    /// </summary>
    public class OneWayWcfHostBase<T>
    {
        private readonly T _serviceInstance;
        private readonly Uri _baseAddress;
        private readonly string _serviceName;
        private readonly bool _isDiscoverable;
        private ServiceHost _host;

        public OneWayWcfHostBase(T serviceInstance, string suffix, string baseAddress, string serviceName, bool isDiscoverable = false)
        {
            _serviceInstance = serviceInstance;
            _baseAddress = new Uri(baseAddress.TrimEnd('/') + "/" + suffix);
            _serviceName = serviceName;
            _isDiscoverable = isDiscoverable;
        }

        public void Open()
        {
            Close();
            _host = new ServiceHost(_serviceInstance, _baseAddress);
            _host.AddServiceEndpoint(typeof(T), new NetNamedPipeBinding(), _serviceName);
            if (_isDiscoverable)
            {
                _host.Description.Behaviors.Add(new ServiceDiscoveryBehavior());
                _host.AddServiceEndpoint(new UdpDiscoveryEndpoint());
            }
            _host.Open();
        }

        public void Close()
        {
            if (_host == null)
                return;
            if (_host.State == CommunicationState.Opened)
                _host.Close();
            else
                _host.Abort();
            _host = null;
        }
    }
}
