/*
 * Turns redundancy settings into controller configuration: it keeps the timeout, retry count and
 * redundant module address, and CreateConfig converts them into a RedundancyTask plus a feature
 * flag. CreateConfig adds nothing when no redundant address is set, a redundancy task already
 * exists, or any listed address is local or not a normal IP address.
 */
using System;
using System.Net;
using AlvaVio.Library.Network;
using global::Controllers.Ports;
using SelbeLia.Controllers.Services.ConfigurationService;
using global::Controllers.Configuration;
using AlvaVio.Framework.Core.DataModel.Instances;
  

namespace SelbeLia.Controllers.Adapters.Protocols
{
    public class RedundancyProtocolAdapter : ProtocolInstance, IInstanceAdapter
    {
        public ItemInstance HostItem { get; set; }

        public void UpdateItemInProject()
        {
        }

        private TimeSpan _timeout;
        public TimeSpan Timeout
        {
            get
            {
                return _timeout;
            }
            set
            {
                _timeout = value;
            }
        }

        private string _redundantAddress;
        public string RedundantAddress
        {
            get
            {
                return _redundantAddress;
            }
            set
            {
                _redundantAddress = value;
            }
        }

        private int _retryCount = 1;
        public int RetryCount
        {
            get
            {
                return _retryCount;
            }
            set
            {
                _retryCount = value;
            }
        }

        public RedundancyProtocolAdapter() : base(null)
        {

        }

        public RedundancyProtocolAdapter(Protocol protocol) : base(protocol)
        {

        }

        public void CreateConfig(ControllerConfiguration config)
        {
            // The TCP/IP check comes first, so a missing Ethernet protocol throws even when no
            // redundant address is set.
            if (config.EthernetProtocol == null) throw new InvalidOperationException("Не назначен протокол TCP/IP для работы резервирования");
            if (string.IsNullOrEmpty(_redundantAddress)) return;

            // Keeps the configuration to at most one redundancy task.
            if (config.RedundancyTask != null) return;

            // A single local or abnormal address cancels the whole task; strings that do not parse
            // as an IP skip only the second check.
            foreach (var addr in IPAddressHlp.ParseAddresses(_redundantAddress))
            {
                // если IP резервного модуля представляет собой собственный адрес - выходим
                if (IPAddressHlp.IsLocalAddress(addr)) return;

                if (IPAddress.TryParse(addr, out var ip) && !IPAddressHlp.IsNormalAddress(ip)) return;
            }

            {
                var t = new RedundancyTask(config, null);
                // The cast truncates to whole milliseconds, e.g. 1.5 s gives 1500 and 0.0004 s
                // gives 0.
                t.Timeout = (int)Timeout.TotalMilliseconds;
                t.MainIP = config.EthernetProtocol.MainIPAddress;
                t.ControllerAddress = config.EthernetProtocol.EthAddress;
                // The original address string is stored as entered, not the parsed addresses.
                t.RedundancyIP = _redundantAddress;
                config.Tasks.Add(t);
            }

            // Reached only after the task is added, so the feature flag is set exactly when
            // redundancy is configured.
            config.FeaturesManager.SetUseFeature(global::Controllers.RT.ControllerFeatures.FeatureOptions.PLC_OPTION_RESERV);
        }
       
    }
}
