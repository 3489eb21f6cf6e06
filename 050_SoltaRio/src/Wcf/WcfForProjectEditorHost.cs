/*
 * Runs the project editor WCF service as a manager on a fixed named-pipe address, passing the
 * service suffix to the base host. Start and Continue open the host, and Stop and Pause close it.
 */
using SoltaRio.Managers;
using SoltaRio.Shared;
using SoltaRio.Shared.Interfaces;

namespace SoltaRio.Wcf
{
    public class WcfForProjectEditorHost : OneWayWcfHostBase<IWcfForProjectEditorService>, IManager
    {
        public WcfForProjectEditorHost(IWcfForProjectEditorService serviceInstance, string suffix)
            : base(serviceInstance, suffix, @"net.pipe://localhost/WCFServices/SoltaRio_ForProjectEditor", "WcfForProjectEditorService", true)
        {}

        public void Continue() { this.Open(); }

        public void Pause() { this.Close(); }

        public void Restart()
        {}

        public void Start() { this.Open(); }

        public void Stop() { this.Close(); }
    }
}
