/*
 * Manages .NET Remoting TCP channels for the runtime: one client channel built from the current
 * computer's connection settings, and server channels bound to addresses picked from those
 * settings. Initialize must run first; it registers the testing proxy, subscribes to
 * PrepareRuntime and creates the client channel. On the before-start stage,
 * PrepareChannelsBeforeRuntime reconciles registered server channels with the wanted addresses and
 * adds interface watchers. A separate table of ServerEntry objects, keyed by "address:port", lets
 * callers map a requested endpoint to the entry's current address and switch to another address of
 * the same server. OnStartRuntime empties these tables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using AlvaVio.Library;
using AlvaVio.Library.Collections;
using AlvaVio.Library.Network;
using SelbeLia.ChannelChanger;
using SelbeLia.Cycles;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Settings;
using SelbeLia.Network;
using SelbeLia.RT;
using SelbeLiaLib;


namespace SelbeLia.Common
{
    public class ChannelManager
    {
        private static ChannelManager _instance;
        /// <summary>
        /// The instance is created the first time Instance is read and reused afterwards.
        /// </summary>
        public static ChannelManager Instance => _instance ?? (_instance = new ChannelManager());

        /// <summary>
        /// Default server port, used when the settings give port 0.
        /// </summary>
        public const int TcpChannelPort = 3675;
        public const int RedundancyIpPort = 3676;
        public const int RedundancyTimeout = 10000;
        /// <summary>
        /// Fallback client timeout in milliseconds when no computer settings exist; it is passed as
        /// both connectionTimeout and timeout.
        /// </summary>
        public const int NetTimeout = 60000;

        /// <summary>
        /// Placeholder meaning "no specific address": no bindTo is set, and the configured port is
        /// used.
        /// </summary>
        private const string NotBindedName = "local";
        /// <summary>
        /// Like NotBindedName, but Register also forces port 0 so the system picks a free port.
        /// </summary>
        private const string NotBindedAnyPortName = "local_0";

        /// <summary>
        /// Канал для клиентской части Runtime
        /// </summary>
        private TcpSmartClientChannel _clientChannel;
        /// <summary>
        /// Timeout of the current client channel, compared in UpdateClientChannel to skip
        /// re-creating an unchanged channel.
        /// </summary>
        private int _clientTimeout;

        /// <summary>
        /// Таблица {адрес:порт -> набор адресов}
        /// </summary>
        private readonly Dictionary<string, ServerEntry> _entries = new Dictionary<string, ServerEntry>();

        /// <summary>
        /// Таблица {адрес -> действительный}
        /// </summary>
        private readonly Dictionary<string, bool> _validIPs = new Dictionary<string, bool>();

        /// <summary>
        /// Last registration error message per IP, or null after a successful registration. Its
        /// keys also act as the list of local addresses tried, which SetEntryCurrentAddress
        /// searches.
        /// </summary>
        private readonly Dictionary<string, string> _channelError = new Dictionary<string, string>();

        /// <summary>
        /// Subnets parsed from UsedNetworkAddresses, or null when that setting is empty;
        /// SetEntryCurrentAddress skips subnet matching while this is null.
        /// </summary>
        private IPSubnetAddress[] _localSubnets;

        public string CurrentAddress { get { return _currentAddress; } }
        /// <summary>
        /// Local address chosen by SetEntryCurrentAddress from the subnet of the last server
        /// address set.
        /// </summary>
        private string _currentAddress;

        public int ServerTcpPort { get { return _serverTCPPort; } }
        /// <summary>
        /// Port, secure flag and bind flag of the last server setup. PrepareChannelsBeforeRuntime
        /// compares them to decide whether existing channels can be kept.
        /// </summary>
        private int _serverTCPPort = TcpChannelPort;
        private bool _serverBindPort = true;
        private bool _clientSecure;
        private bool _serverSecure;

        public void Register(string ip, bool bindToDNS, int tcpChannelPort, bool tcpChannelSecure, bool bindPort)
        {
            try
            {
                // Low type filter level limits which types the server formatter will deserialize.
                var provider = new BinaryServerFormatterSinkProvider { TypeFilterLevel = TypeFilterLevel.Low };

                IDictionary properties = new Hashtable();
                properties["name"] = GetChannelName(ip);
                // Examples: ip "local_0" or bindPort false gives 0; a configured port of 0 gives
                // 3675; a configured port of 4000 gives 4000.
                int port = ip == NotBindedAnyPortName || !bindPort
                    ? 0
                    : tcpChannelPort == 0 ? TcpChannelPort : tcpChannelPort;
                properties["port"] = port;
                // Only real addresses get bindTo. For placeholders, bindToDNS sets useIpAddress to
                // false, so published URLs use the machine name instead of an IP.
                if (ip != NotBindedName && ip != NotBindedAnyPortName)
                {
                    properties["bindTo"] = ip;
                }
                else if (bindToDNS)
                {
                    properties["useIpAddress"] = false;
                }
                TcpServerChannel channel = new TcpSmartServerChannel(properties, provider);
                if (tcpChannelSecure)
                {
                    SetSecured(channel);
                }

                ChannelServices.RegisterChannel(channel, false);

                // Setting null marks this IP as registered successfully and records it as a key
                // for SetEntryCurrentAddress.
                _channelError[ip] = null;

                TimedTrace.WriteTimed($"channel [{ip}:{port}] registred (bindToDNS={bindToDNS} secure={tcpChannelSecure}).");
            }
            catch (Exception ex)
            {
                string lastErr;
                // An error is traced and reported only when its message differs from the last one
                // stored for this IP, so repeated attempts for the same IP report each distinct
                // error only once.
                if (!_channelError.TryGetValue(ip, out lastErr) || lastErr != ex.Message)
                {
                    TimedTrace.WriteException(false, ex);
                    if (RTManager.HasInstance)
                    {
                        RTManager.Instance.ScanManager.ErrorTracer.ReportError("Ошибка регистрации адреса " + ip + " : " + ex.Message);
                    }
                }
                _channelError[ip] = ex.Message;
            }
        }

        public string GetChannelName(string ip)
        {
            return "SelbeLia" + ip;
        }

        public void Initialize()
        {
            ProxyBase<ChannelTestingProxy>.Register();
            // Server channels are set up only when PrepareRuntime fires, not here.
            SelbeLiaHlp.Instance.PrepareRuntime += Instance_PrepareRuntime;
            UpdateClientChannel();
        }

        private void Instance_PrepareRuntime(SelbeLiaHlp sender, IProjectHlp project, EPrepareRuntimeState state)
        {
            if (state == EPrepareRuntimeState.prsBeforeStart)
            {
                PrepareChannelsBeforeRuntime();
            }
        }

        /// <summary>
        /// Returns the requested endpoint unchanged when it is unknown (name stays null), null when
        /// the entry is disabled (name is set), otherwise the entry's current address with its
        /// channel port. startIndex comes from the entry and can be handed back to
        /// TryChangeEndPoint.
        /// </summary>
        public string GetCurrentEndPoint(string requestEndPoint, out string name, out int? startIndex)
        {
            name = null;
            startIndex = null;
            try
            {
                ServerEntry entry;
                if (!_entries.TryGetValue(requestEndPoint, out entry))
                {
                    TimedTrace.WriteTimed("GetCurrentEndPoint requestEndPoint not found: " + requestEndPoint);
                    return requestEndPoint;
                }

                name = entry.Name;
                if (!entry.IsEnabled)
                {
                    return null;
                }

                var currentAddress = entry.GetCurrentAddress(out startIndex);
                return currentAddress + ":" + entry.TcpChannelPort;
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(false, ex, new object[] { requestEndPoint });
                return null;
            }
        }

        /// <summary>
        /// All addresses are first marked valid, then each "address:port" key is pointed at the
        /// same entry, so any alias of a server resolves to one shared object. A duplicate key is
        /// traced with a stack and overwritten, so the last entry registered wins.
        /// </summary>
        public void Register(ServerEntry entry)
        {
            foreach (var address in entry.Addresses)
            {
                if (!_validIPs.ContainsKey(address))
                {
                    _validIPs[address] = true;
                    TimedTrace.WriteTimed("Register valid return remouting ip: " + address);
                }
            }

            foreach (var address in entry.Addresses)
            {
                var key = ServerEntry.GetAddressAndPort(address, entry.TcpChannelPort);
                if (_entries.ContainsKey(key))
                {
                    TimedTrace.WriteTimedWithStack("UriResolver dublicate key: " + key);
                }

                _entries[key] = entry;
            }
        }

        public void OnStartRuntime()
        {
            _entries.Clear();
            _validIPs.Clear();
            _channelError.Clear();
        }

        public void PrepareChannelsBeforeRuntime()
        {
            // Clears cached local addresses so interfaces added or removed since the last run are
            // seen.
            IPAddressHlp.ResetLocalAddressesCache();
            UpdateClientChannel();

            var serverChannels = GetServerChannels();

            bool bindToDns, tcpChannelSecure, bindPort;
            string networkAddresses;
            int tcpChannelPort;
            var serverIPs = GetServerIPs(out bindToDns, out networkAddresses, out tcpChannelPort, out tcpChannelSecure, out bindPort);

            // Subnets are stored here, before the channel changes below, for later use by
            // SetEntryCurrentAddress.
            _localSubnets = !string.IsNullOrEmpty(networkAddresses)
                ? IPAddressHlp.ParseSubnetAddresses(networkAddresses).ToArray()
                : null;
            
            // With port, security and bind mode unchanged, only the difference is applied:
            // channels without a wanted IP are dropped and IPs without a channel are added. Any
            // change to those settings drops every registered TCP server channel and registers all
            // addresses again.
            if (tcpChannelPort == _serverTCPPort && _serverSecure == tcpChannelSecure &&
                _serverBindPort == bindPort)
            {
                var synchroResults = Compare(serverChannels, serverIPs);
                UnregisterWrongChannels(synchroResults.Lefts);
                RegisterNewChannels(synchroResults.Rights, bindToDns, tcpChannelPort, tcpChannelSecure, bindPort);
            }
            else
            {
                UnregisterWrongChannels(serverChannels);
                RegisterNewChannels(serverIPs, bindToDns, tcpChannelPort, tcpChannelSecure, bindPort);
            }
            RegisterWatchers(serverIPs, bindToDns, tcpChannelPort, tcpChannelSecure, bindPort);

            // Saved only after registering, so the next call compares against the setup now in
            // effect.
            _serverTCPPort = tcpChannelPort;
            _serverSecure = tcpChannelSecure;
            _serverBindPort = bindPort;
        }

        /// <summary>
        /// Обновить канал для для обращения к серверу
        /// </summary>
        public void UpdateClientChannel()
        {
            // Without a runtime or current computer, defaults are used: NetTimeout and an
            // unsecured channel.
            ConnectionSettings settings = RTManager.HasInstance && RTManager.Instance.Project.CurrentComputer != null
                ? RTManager.Instance.Project.CurrentComputer.Settings
                : null;
            var timeout = settings?.NetTimeout ?? NetTimeout;
            var secure = settings?.TcpChannelSecure ?? false;
            UpdateClientChannel(timeout, secure);
        }

        /// <summary>
        /// A null timeout keeps the previous value; on a first call that is 0. If a channel exists
        /// with the same timeout and security, nothing happens; otherwise the old channel is
        /// unregistered before the new one is registered.
        /// </summary>
        public void UpdateClientChannel(int? timeout, bool secure)
        {
            var newTimeout = timeout ?? _clientTimeout;
            if (_clientChannel != null)
            {
                if (newTimeout == _clientTimeout && secure == _clientSecure)
                {
                    return;
                }
                this.Unregister(_clientChannel);
                _clientChannel = null;
            }

            var provider = new BinaryClientFormatterSinkProvider();
            IDictionary properties = new Hashtable();
            properties["connectionTimeout"] = newTimeout;
            properties["timeout"] = newTimeout;
            var channel = new TcpSmartClientChannel(properties, provider);
            if (secure)
                SetSecured(channel);
            ChannelServices.RegisterChannel(channel, false);

            _clientChannel = channel;
            _clientTimeout = newTimeout;
            _clientSecure = secure;
        }

        /// <summary>
        /// A new channel is not secured until this is called. Mono's remoting has no IsSecured, and
        /// Mono fails a whole method that names a member it lacks, so the setters stand apart from
        /// Register and UpdateClientChannel.
        /// </summary>
        private static void SetSecured(TcpServerChannel channel)
        {
            channel.IsSecured = true;
        }

        /// <summary>
        /// Client counterpart of the server setter above, kept apart for the same reason.
        /// </summary>
        private static void SetSecured(TcpClientChannel channel)
        {
            channel.IsSecured = true;
        }

        /// <summary>
        /// Adds a cycle with a ChannelWatcher for each concrete IP, each carrying the same settings
        /// that Register received. The placeholder names get no watcher.
        /// </summary>
        private static void RegisterWatchers(IEnumerable<string> serverIPs, bool bindToDns, int tcpChannelPort, bool tcpChannelSecure, bool bindPort)
        {
            RTCycle cycle = RTManager.Instance.RTCycles.AddNewCycle(TimeSpan.FromMinutes(1), TimeSpan.FromSeconds(10),
                @"Отслеживание состояния сетевых интерфейсов", "channelWatchingCycle");
            foreach (var ip in serverIPs)
            {
                if (ip != NotBindedName && ip != NotBindedAnyPortName)
                {
                    cycle.AddWorker(new ChannelWatcher(ip, bindToDns, tcpChannelPort, tcpChannelSecure, bindPort));
                }
            }
        }

        private void UnregisterWrongChannels(IEnumerable<TcpServerChannel> channels)
        {
            foreach (TcpServerChannel channel in channels)
            {
                Unregister(channel);
            }
        }

        /// <summary>
        /// Failures are traced and not rethrown, so one failing channel does not stop the loops
        /// that call this.
        /// </summary>
        public void Unregister(IChannel channel)
        {
            try
            {
                ChannelServices.UnregisterChannel(channel);
                TimedTrace.WriteTimed($"channel [{channel.ChannelName}] unregistred.");
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(false, ex);
            }
        }

        private void RegisterNewChannels(IEnumerable<string> addresses, bool bindToDNS, int tcpChannelPort, bool tcpChannelSecure, bool bindPort)
        {
            foreach (string address in addresses)
            {
                Register(address, bindToDNS, tcpChannelPort, tcpChannelSecure, bindPort);
            }
        }

        /// <summary>
        /// Pairs channels and addresses by the name-contains-address rule. In
        /// PrepareChannelsBeforeRuntime, Lefts are passed for unregistering and Rights for
        /// registering.
        /// </summary>
        private static SynchroResults<TcpServerChannel, string>
            Compare(IEnumerable<TcpServerChannel> serverChannels, IEnumerable<string> serverIPs)
        {
            return Synchronizer.Synchronize(serverChannels, serverIPs, delegate(TcpServerChannel channel, string address)
                {
                    return channel.ChannelName.IndexOf(address) != -1;
                });
        }

        /// <summary>
        /// Returns the addresses to listen on, filling the out values from the current computer's
        /// settings. Without a current computer it returns an empty list with the defaults set
        /// above, so no server channel is wanted.
        /// </summary>
        private static List<string> GetServerIPs(out bool bindToDns, out string networkAddresses, out int tcpChannelPort, out bool tcpChannelSecure, out bool bindPort)
        {
            tcpChannelPort = TcpChannelPort;
            networkAddresses = null;
            bindToDns = false;
            tcpChannelSecure = false;
            bindPort = true;

            IProjectHlp project = RTManager.Instance.Project;
            ScanManagerHlp scanManagerHlp = project.ScanManager;
            ComputerHlp currentComputer = project.CurrentComputer;
            if (currentComputer == null)
            {
                return new List<string>();
            }

            ConnectionSettings settings = currentComputer.Settings;
            networkAddresses = settings.UsedNetworkAddresses;
            tcpChannelPort = settings.TcpChannelPort;
            tcpChannelSecure = settings.TcpChannelSecure;

            // Dynamic computers: the first computer group whose Ips contain a local address is
            // used as is, and bindPort stays true. If no group matches, bindPort becomes false,
            // and the method tries the local address in NetworkAddress, then each
            // UsedNetworkAddresses entry, before falling back to "local_0".
            if (settings.AllowDynamicComps)
            {
                // если локальный адрес существует в одной из пар ipv4-ipv6 использовать его
                foreach (var oneComputerSetting in settings.ComputersSettings)
                {
                    if (!string.IsNullOrEmpty(oneComputerSetting.Ips) && IPAddressHlp.ContainLocalAddress(oneComputerSetting.Ips))
                    {
                        return IPAddressHlp.ParseAddresses(oneComputerSetting.Ips).ToList();
                    }
                }

                // если динамические компы и в группах не задано, то слушать все
                bindPort = false;

                if (!string.IsNullOrEmpty(settings.NetworkAddress))
                {
                    System.Net.IPAddress localAddress = IPAddressHlp.GetLocalAddressForNetwork(settings.NetworkAddress);
                    if (localAddress != null)
                    {
                        return new List<string> { localAddress.ToString() };
                    }
                }

                if (!string.IsNullOrEmpty(settings.UsedNetworkAddresses))
                {
                    foreach (var address in IPAddressHlp.ParseAddresses(settings.UsedNetworkAddresses))
                    {
                        var localAddress = IPAddressHlp.GetLocalAddressForNetwork(address);
                        if (localAddress != null)
                        {
                            return new List<string> { localAddress.ToString() };
                        }
                    }
                }

                return new List<string> { NotBindedAnyPortName };
            }

            // Otherwise the main or redundant address list is used, depending on whether this node
            // is currently master.
            var serverIPs = scanManagerHlp.RedundancySupport.MasterStatus
                ? settings.MainIP
                : settings.RedundantIP;

            List<string> serverIPsList = IPAddressHlp.ParseAddresses(serverIPs).ToList();
            List<string> boundAddresses = serverIPsList.Where(IPAddressHlp.IsValidIP).ToList();

            // A single entry that is not a valid IP, e.g. a host name, switches on DNS binding. It
            // then falls through to "local", so Register sets useIpAddress false.
            if (serverIPsList.Count == 1 && boundAddresses.Count == 0)
            {
                bindToDns = true;
            }

            if (boundAddresses.Count == 0)
            {
                boundAddresses.Add(NotBindedName);
            }
            
            return boundAddresses;
        }

        /// <summary>
        /// Snapshot of every registered channel that is a TcpServerChannel, whether it was created
        /// here or elsewhere.
        /// </summary>
        private static List<TcpServerChannel> GetServerChannels()
        {
            var channels = new List<IChannel>(ChannelServices.RegisteredChannels);

            return channels.FindAll(channel =>
                {
                    return channel is TcpServerChannel;
                }).ConvertAll(channel =>
                                  {
                                      return (TcpServerChannel)channel;
                                  });
        }

        public void SetEntryCurrentAddress(string ipAddress, int port)
        {
            ServerEntry entry;
            if (!_entries.TryGetValue(ServerEntry.GetAddressAndPort(ipAddress, port), out entry))
            {
                return;
            }
            entry.CurrentAddress = ipAddress;
            // если "свои" и текущий адрес на разных интерфейсах - переключиться
            if (_localSubnets != null)
            {
                var subnet = Array.Find(_localSubnets, s => s.ContainsIP(ipAddress));
                if (subnet != null)
                {
                    var localAddress = _channelError.Keys.FirstOrDefault(subnet.ContainsIP);
                    if (localAddress != null && _currentAddress != localAddress)
                    {
                        if (_currentAddress != null)
                        {
                            TimedTrace.WriteTimed("Changing local address " + _currentAddress + " to " + localAddress + ".");
                        }
                        _currentAddress = localAddress;
                    }
                }
            }
        }

        public bool TryChangeEndPoint(ref string uri, int startIndex)
        {
            int i = uri.IndexOf("/");
            var serverAndPort = i < 0 ? uri : uri.Substring(0, i);

            ServerEntry entry;
            if (!_entries.TryGetValue(serverAndPort, out entry))
            {
                return false;
            }

            if (entry.AddressesCount <= 1)
            {
                return false;
            }

            var server = serverAndPort.Split(':')[0];
            if (entry.TryChangeAddress(ref server, startIndex))
            {
                // The port is taken from the entry, not from the original uri.
                uri = server + ":" + entry.TcpChannelPort + (i < 0 ? "" : uri.Substring(i));
                return true;
            }
            return false;
        }

        public void SetEntryAddressEnabled(string address, int port, bool isEnabled)
        {
            ServerEntry entry;
            if (_entries.TryGetValue(ServerEntry.GetAddressAndPort(address, port), out entry))
            {
                entry.SetAddressEnabled(address, isEnabled);
            }
        }

        /// <summary>
        /// Returns null when no entry exists for that address and port, so callers can tell
        /// "unknown" apart from "disabled".
        /// </summary>
        public bool? GetEntryAddressEnabled(string address, int port)
        {
            ServerEntry entry;
            if (_entries.TryGetValue(ServerEntry.GetAddressAndPort(address, port), out entry))
            {
                return entry.GetAddressEnabled(address);
            }
            return null;
        }

        /// <summary>
        /// Server channel created by Register with every base constructor available. GetUrlsForUri
        /// only forwards to the base implementation.
        /// </summary>
        public class TcpSmartServerChannel : TcpServerChannel
        {
            public TcpSmartServerChannel(int port)
                : base(port)
            { }

            public TcpSmartServerChannel(string name, int port)
                : base(name, port)
            { }

            public TcpSmartServerChannel(string name, int port, IServerChannelSinkProvider sinkProvider)
                : base(name, port, sinkProvider)
            { }

            public TcpSmartServerChannel(IDictionary properties, IServerChannelSinkProvider sinkProvider)
                : base(properties, sinkProvider)
            { }

            public TcpSmartServerChannel(IDictionary properties, IServerChannelSinkProvider sinkProvider, IAuthorizeRemotingConnection authorizeCallback)
                : base(properties, sinkProvider, authorizeCallback)
            { }

            public override string[] GetUrlsForUri(string objectUri)
            {
                return base.GetUrlsForUri(objectUri);
            }
        }
    }
}
