using SelbeLia.Common.Logging;
using SelbeLia.Network;
using SelbeLia.RT;
using SelbeLiaLib;

namespace SelbeLia.Hlp
{
    /// <summary>
    /// Connection half of RTComputerHlp: built by the scan manager for each other computer of the
    /// project with the runtime's proxy of that computer, it follows the proxy's connect and
    /// disconnect events (or those of the UaNet connection, when the computer is reached that
    /// way) and the network manager's reserve state, until it is disposed.
    /// </summary>
    public partial class RTComputerHlp
    {
        private _IGroupDataTransferEvents_Event _proxyEvents;
        private IRTNetworkManager _networkManager;

        public RTComputerHlp(ComputerHlp compItem, object compProxy)
        {
            _compItem = compItem;
            _proxy = (IMSProxyManager)compProxy;
            _logger = new LoggerHlp(compItem.Name, LogCategories.NetworkRT);

            var uaNetService = RTManager.Instance.GetService<IUaNetClientService>();
            if (uaNetService != null && uaNetService.GetUseNetConnections(compItem.CompIndex))
            {
                _uaNetComp = uaNetService.GetNetComp(compItem.CompIndex);
                _uaNetComp.ConnectionStateChanged += UaNetCompOnConnectionStateChanged;
            }
            else
            {
                _proxyEvents = compProxy as _IGroupDataTransferEvents_Event;
                if (_proxyEvents != null)
                {
                    _proxyEvents.OnConnect += EvOnOnConnect;
                    _proxyEvents.OnDisconnect += EvOnOnDisconnect;
                }
            }

            _networkManager = RTManager.Instance.GetService<IRTNetworkManager>();
            if (_networkManager != null)
            {
                if (compItem.UseReserv)
                    _redProxy = _networkManager.GetRedundancyProxy(compItem.Name);
                _networkManager.ReserveConnactionChangeState += OnComputerStateChanged;
            }
        }

        public void Dispose()
        {
            if (_uaNetComp != null)
                _uaNetComp.ConnectionStateChanged -= UaNetCompOnConnectionStateChanged;
            if (_proxyEvents != null)
            {
                _proxyEvents.OnConnect -= EvOnOnConnect;
                _proxyEvents.OnDisconnect -= EvOnOnDisconnect;
                _proxyEvents = null;
            }
            if (_networkManager != null)
            {
                _networkManager.ReserveConnactionChangeState -= OnComputerStateChanged;
                _networkManager = null;
            }
            _connected = false;
        }
    }
}
