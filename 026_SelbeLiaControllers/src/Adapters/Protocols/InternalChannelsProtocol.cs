/*
 * Protocol adapter for internal channels that contributes nothing to the controller configuration
 * and keeps only its host item.
 */
using Controllers.Ports;
using AlvaVio.Framework.SelbeLia.Common;
using SelbeLia.Controllers.Adapters.Protocols;
using SelbeLia.Controllers.Services.ConfigurationService;
using Controllers.Configuration;
using AlvaVio.Framework.Core.DataModel.Instances;
using SelbeLia.Scheme;
using SelbeLia.Scheme.Common;

namespace SelbeLia.Controllers.Adapters.Protocols
{
    [HbmProperty]
    public class InternalChannelsProtocol :  ProtocolInstance, IInstanceAdapter
    {
        /// <summary>
        /// The parameterless constructor passes a null protocol to ProtocolInstance; the other
        /// passes the given one through.
        /// </summary>
        public InternalChannelsProtocol(): base((global::Controllers.Ports.Protocol)null)
        {
            
        }

        public InternalChannelsProtocol(global::Controllers.Ports.Protocol protocol): base(protocol)
        {
        }

        public ItemInstance HostItem { get; set; }
        public void CreateConfig(ControllerConfiguration config)
        {
        }

        public void UpdateItemInProject()
        {
        }
    }
}
