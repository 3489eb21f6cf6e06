/*
 * Tracks the runtime network connection to one computer. Connection callbacks from the network
 * layer or from the UA net client arrive through the private handlers. These set the connected
 * flag, report a state change for computers that do not use a reserve, and raise Connect or
 * Disconnect. Remote objects, requests and proxies are fetched on demand from the runtime's
 * IRTNetworkManager service, keyed by the computer's name. Every such call throws when that
 * service is not registered.
 */
using SelbeLia.Common.Logging;
using SelbeLia.Network;
using SelbeLia.RT;
using SelbeLiaLib;
using System;
using AlvaVio.Library;

namespace SelbeLia.Hlp
{
    public partial class RTComputerHlp : IDisposable
    {
        /// <summary>
        /// Bit in the proxy mode that ConnectionAllowed tests to deny access.
        /// </summary>
        private const int AccessDeniedWrongConfig = 2;

        private readonly ComputerHlp _compItem;
        private IMSProxyManager _proxy;       
        private bool _connected;

        private LoggerHlp _logger;
        public ComputerHlp CompItem => _compItem;

        private IPairNetProxyManager _redProxy;
        private IUaNetClientComp _uaNetComp;

        public event Action<RTComputerHlp, bool> Disconnect;
        public event Action<RTComputerHlp, bool> Connect;
        public event Action<RTComputerHlp, bool?> ChangeState;

        protected virtual void OnChangeState(RTComputerHlp arg1, bool? arg2)
        {
            var handler = ChangeState;
            if (handler != null) handler(arg1, arg2);
        }
        
        private void InvokeConnect(RTComputerHlp proxy, bool thisSide)
        {
            // With a redundancy pair, a connect is ignored while the link to the main side is
            // still undetermined, unless a UA net client is in use.
            if (_redProxy != null)
            {
                if (_redProxy.NewIsConnectedToMain == null
                    && _uaNetComp == null)
                {
                    if (_logger.CachedEnabled)
                        _logger.Trace("InvokeConnect", "_redProxy.IsConnectedToMain == null");
                    return;
                }
            }

            if (_logger.CachedEnabled)
                _logger.Trace("InvokeConnect", "InvokeConnect Begin");
            _connected = true;
            if (!CompItem.UseReserv)
            {
                // The flag is NOT_AVAILABLE with a UA net client and NOT_CONNECTED otherwise,
                // always combined with OFF. It goes into the third argument here, while
                // InvokeDisconnect passes the same flags in the second.
                var state = _uaNetComp != null ? ECompStateFlags.NOT_AVAILABLE : ECompStateFlags.NOT_CONNECTED;
                _compItem.Project.Project.OnCompStateChanged(_compItem.CompIndex, 0, (uint)state | (uint)ECompStateFlags.OFF);
            }
            
            var handler = Connect;
            if (handler != null) handler(proxy, thisSide);
            if (_logger.CachedEnabled)
                _logger.Trace("InvokeConnect", "InvokeConnect End");
        }

        private void InvokeDisconnect(RTComputerHlp proxy, bool thisSide)
        {
            if (_logger.CachedEnabled)
                _logger.Trace("InvokeDisconnect", "InvokeDisconnect Begin");
            _connected = false;
            if (!CompItem.UseReserv)
            {
                var state = _uaNetComp != null ? ECompStateFlags.NOT_AVAILABLE : ECompStateFlags.NOT_CONNECTED;
                _compItem.Project.Project.OnCompStateChanged(_compItem.CompIndex, (uint)state | (uint)ECompStateFlags.OFF, 0);
            }
            var handler = Disconnect;
            if (handler != null) handler(proxy, thisSide);
            if (_logger.CachedEnabled)
                _logger.Trace("InvokeDisconnect", "InvokeDisconnect End");
        }

        /// <summary>
        /// State changes from the UA net client are always reported as coming from this side.
        /// </summary>
        private void UaNetCompOnConnectionStateChanged(object sender, bool connected)
        {
            if (connected)
                InvokeConnect(this, true);
            else
                InvokeDisconnect(this, true);
        }


        /// <summary>
        /// A nonzero side value is reported as thisSide = true.
        /// </summary>
        private void EvOnOnDisconnect(int side)
        {
            InvokeDisconnect(this, side != 0);
        }

        private void EvOnOnConnect(int side)
        {
            InvokeConnect(this, side != 0);
            // After connecting, the scan manager is asked to scan the group immediately.
            _compItem.Project.ScanManager.ExecuteCommand(EScanManagerCommand.ScanGroupNow, null);            
        }

        public T GetRunningObj<T>() where T : RemoteObject
        {
            return GetRunningObj<T>(string.Empty);
        }

        public T GetRunningObj<T>(string param) where T : RemoteObject
        {
            // The cast throws InvalidCastException if the object returned under that name is of
            // another type.
            return (T)GetRunningObj(Utils.GetTypeNameWithAssembly(typeof(T)), param);
        }

        public object GetRunningObj(string name, string param)
        {
            var service = RTManager.Instance.GetService<IRTNetworkManager>();
            if (service == null)
                throw new Exception("Взаимодействие по сети не инициализировано");
            return service.GetRunningObj(_compItem.Name, name, param);
        }
        /// <summary>
        /// With a redundancy pair, the pair's connected remote proxy is returned without consulting
        /// the network manager. Otherwise the manager's cached proxy for this computer's name is
        /// used.
        /// </summary>
        public IRtNetworkManagerProxy ConnectedProxy
        {
            get
            {               
                if (_redProxy != null)
                    return _redProxy.ConnectedRemoteProxy;

                var service = RTManager.Instance.GetService<IRTNetworkManager>();
                if (service == null)
                    throw new Exception("Взаимодействие по сети не инициализировано");
                return service.GetCachedRemoteProxy(_compItem.Name);
            }
        }

        /// <summary>
        /// Only the AccessDeniedWrongConfig bit of the proxy mode matters. Mode 3 gives 3 &amp; 2 =
        /// 2 and denies the connection, while mode 1 gives 0 and allows it.
        /// </summary>
        public bool ConnectionAllowed
        {
            get {
                if ((_proxy.Mode & AccessDeniedWrongConfig) != 0)
                    return false;
                return true;
            }
        }

        public bool Connected => _connected;

        public IPairNetProxyManager RedProxy => _redProxy;
        public bool UseUaNetConnections => _uaNetComp != null;
        public IUaNetClientComp UaNetComp => _uaNetComp;
        public override string ToString() => _compItem.Name;
        public string ProcessRequest(string service, string request)
        {
            var networkManager = RTManager.Instance.GetService<IRTNetworkManager>();
            if (networkManager == null)
                throw new Exception("Взаимодействие по сети не инициализировано");
            return networkManager.ProcessRequest(_compItem.Name, service, request);
        }

        /// <summary>
        /// Receives state notifications for all computers and forwards only those whose name
        /// matches this computer's name.
        /// </summary>
        private void OnComputerStateChanged(string s, bool? b)
        {
            if (s == _compItem.Name)
            {
                OnChangeState(this, b);
            }
        }
    }
}
