/*
 * Protocol adapter for internal modules whose configuration step and project update do nothing; it
 * holds only the host item.
 */
using Controllers.Ports;
using AlvaVio.Framework.SelbeLia.Common;
using SelbeLia.Controllers.Adapters.Protocols;
using SelbeLia.Controllers.Services.ConfigurationService;
using Controllers.Configuration;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Library;
using SelbeLia.Scheme;
using SelbeLia.Scheme.Common;

namespace SelbeLia.Controllers.Adapters.Protocols
{
    /// <summary>
    /// Только для конфигурирования Execute, остальные свойства на Controller's page.
    /// </summary>
    [HbmProperty]
    public class InternalModulesProtocol : ProtocolInstance, IInstanceAdapter
    {
        /// <summary>
        /// Passes a null protocol to the base, as the other protocol adapters here do.
        /// </summary>
        public InternalModulesProtocol(): base((global::Controllers.Ports.Protocol)null)
        {
        }

        public InternalModulesProtocol(global::Controllers.Ports.Protocol protocol): base(protocol)
        {
        }

        public ItemInstance HostItem { get; set; }

        /// <summary>
        /// Empty: this adapter produces no configuration data.
        /// </summary>
        public void CreateConfig(ControllerConfiguration config)
        {
        }

        public void UpdateItemInProject()
        {
        }
    }
}
