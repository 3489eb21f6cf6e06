/*
 * Receives one-way process return-code notifications from the background service over a named pipe
 * and raises each one on the TrayBus. TrayWcfNotificationHost fixes the base pipe address and
 * endpoint name, and MainManager opens it in service mode.
 */
using System;
using System.Linq;
using System.ServiceModel;

namespace SolreVel.Wcf
{
    using SolreVel.Common;
    using SolreVel.Bus;

    using SoltaRio.Shared;
    using SoltaRio.Shared.Dtos.Common;
    using SoltaRio.Shared.Interfaces;

    public class TrayWcfNotificationHost : OneWayWcfHostBase<IWcfNotificationService>
    {
        private ServiceHost m_ServiceHost;

        public TrayWcfNotificationHost(IWcfNotificationService serviceInstance, string suffix)
            : base(serviceInstance, suffix, "net.pipe://localhost/WCFServices/SoltaRio_ClientNotification", "ClientNotificationWcfService")
        {
        }
    }

    /// <summary>
    /// One shared instance with single concurrency means notifications are handled one at a time.
    /// </summary>
    [ServiceBehavior(
        InstanceContextMode = InstanceContextMode.Single,
        ConcurrencyMode = ConcurrencyMode.Single)]
    public class TrayWcfNotificationService : IWcfNotificationService
    {
        public void NotifyMplcReturnCode(ReturnCodeInfo notification)
        {
            // RAISE EVENT 
            SingletonBase<TrayBus, ITrayBus>.Instance.Raise(notification);
        }
    }
}
