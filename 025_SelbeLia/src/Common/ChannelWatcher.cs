using System.Runtime.Remoting.Channels;
using SelbeLia.Cycles;

namespace SelbeLia.Common
{
    /// <summary>
    /// Worker of the channel watching cycle: registers the server channel of one address again
    /// when it is gone (the network interface came back after the channel failed).
    /// </summary>
    internal class ChannelWatcher : IWorker
    {
        private readonly string _ip;
        private readonly bool _bindToDns;
        private readonly int _tcpChannelPort;
        private readonly bool _tcpChannelSecure;
        private readonly bool _bindPort;

        public ChannelWatcher(string ip, bool bindToDns, int tcpChannelPort, bool tcpChannelSecure, bool bindPort)
        {
            _ip = ip;
            _bindToDns = bindToDns;
            _tcpChannelPort = tcpChannelPort;
            _tcpChannelSecure = tcpChannelSecure;
            _bindPort = bindPort;
        }

        /// <summary>
        /// True when the channel is registered after the call.
        /// </summary>
        public bool Update()
        {
            var manager = ChannelManager.Instance;
            string name = manager.GetChannelName(_ip);
            if (ChannelServices.GetChannel(name) == null)
                manager.Register(_ip, _bindToDns, _tcpChannelPort, _tcpChannelSecure, _bindPort);
            return ChannelServices.GetChannel(name) != null;
        }
    }
}
