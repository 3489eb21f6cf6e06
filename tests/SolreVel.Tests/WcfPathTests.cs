using System.Threading;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SolreVel.Bus;
using SolreVel.Services.WorkingWithSetting;
using SolreVel.Vm;
using SolreVel.Wcf;

namespace SolreVel.Tests
{
    [TestClass]
    public class WcfPathTests
    {
        private static TrayBus Bus => (TrayBus)TrayBus.Instance;

        /// <summary>
        /// The window's requests go through the request handlers MainManager registers to the
        /// service channel; a service that doesn't answer comes back as the window's message.
        /// </summary>
        [TestMethod]
        public void RequestsGoToTheServiceChannel_AndAFailedChannelIsShownInTheWindow()
        {
            var wcfService = new TrayWcfService(new TrayWcfCallbackService(),
                SoltaRio.Shared.Common.WcfCommon.GetServiceAddress("NoSuchService"), x => Bus.Raise(x));
            using (Bus.RegisterInstance(new TrayWcfServiceRequestHandlers(wcfService, ServiceSettingsService.Instance)))
            using (var vm = new ProcessesVm("w5", 60000))
            using (Bus.RegisterInstance(vm))
            {
                vm.StartAllCommand.Execute(null);
                Assert.IsTrue(SpinWait.SpinUntil(() => !string.IsNullOrEmpty(vm.Message), 30000));
            }
        }
    }
}
