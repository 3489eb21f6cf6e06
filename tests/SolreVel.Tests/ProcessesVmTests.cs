using System;
using System.Linq;
using System.Threading;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SolreVel.Bus;
using SolreVel.Vm;
using SolreVel.Wcf;
using SoltaRio.Shared.Dtos.Common;
using SoltaRio.Shared.Dtos.Processes;

namespace SolreVel.Tests
{
    [TestClass]
    public class ProcessesVmTests
    {
        private static TrayBus Bus => (TrayBus)TrayBus.Instance;

        private static ProcInfo Mplc(bool? running) => new ProcInfo
        {
            ProcName = "mplc", InstanceNumber = 1, ProcId = 10, IsRunning = running,
            ProjInfo = new ProjInfo { ProjectName = "P", NodeName = "N" }
        };

        [TestMethod]
        public void ProcessesAnswerBecomesRows_AndRowCommandsReachTheService()
        {
            var service = new ServiceSide();
            using (Bus.RegisterInstance(service))
            using (var vm = new ProcessesVm("w1", 50))
            using (Bus.RegisterInstance(vm))
            {
                // The window asks for the processes periodically (LoadProcessesInfo).
                Assert.IsTrue(SpinWait.SpinUntil(() => service.Of<ProcessesInfoRequest>().Any(r => r.Token == "w1"), 3000));

                Bus.Raise(new ProcessesInfoResponse
                {
                    ProcessesInfo = new[]
                    {
                        Mplc(true),
                        new ProcInfo { ProcName = "nginx", IsRunning = false, HasError = true, ErrorInfo = new ErrorInfo { ErrorText = "нет файла" } }
                    }
                });
                Assert.AreEqual(2, vm.Procs.Count);
                var mplc = vm.Procs[0];
                Assert.AreEqual(true, mplc.State);
                Assert.AreEqual("Выполняется", mplc.StateMessage);
                Assert.AreEqual("P (N)", mplc.Project);
                Assert.AreEqual("нет файла", vm.Procs[1].Comment);

                mplc.ProcCommand.Execute(null);
                var change = service.Of<ChangeProcStateRequest>().Single();
                Assert.AreEqual("mplc", change.ProcName);
                Assert.AreEqual(1, change.InstanceNumber);
                Assert.IsFalse(change.NewState);
                Assert.AreEqual("w1", change.Token);
                // Pending until the service answers: no second request.
                Assert.IsNull(mplc.State);
                Assert.IsFalse(mplc.ProcCommand.CanExecute(null));

                vm.StartAllCommand.Execute(null);
                vm.StopAllCommand.Execute(null);
                vm.RestartAllCommand.Execute(null);
                Assert.AreEqual("w1", service.Of<StartAllRequest>().Single().Token);
                Assert.AreEqual("w1", service.Of<StopAllRequest>().Single().Token);
                Assert.AreEqual("w1", service.Of<RestartAllRequest>().Single().Token);

                // A later answer updates the row in place and drops the process that is gone.
                Bus.Raise(new ProcessesInfoResponse { ProcessesInfo = new[] { Mplc(false) } });
                Assert.AreSame(mplc, vm.Procs.Single());
                Assert.AreEqual(false, mplc.State);
                Assert.IsTrue(mplc.ProcCommand.CanExecute(null));
            }
        }

        [TestMethod]
        public void ExitCodeNotification_ReachesTheRow_AndHoldsRestartAfterKeyUsedElsewhere()
        {
            var service = new ServiceSide();
            using (Bus.RegisterInstance(service))
            using (var vm = new ProcessesVm("w2", 60000))
            using (Bus.RegisterInstance(vm))
            {
                Bus.Raise(new ProcessesInfoResponse { ProcessesInfo = new[] { Mplc(false) } });

                // What the service's notification endpoint call does in the tray.
                new TrayWcfNotificationService().NotifyMplcReturnCode(new ReturnCodeInfo
                {
                    ProcName = "mplc", InstanceNumber = 1, ReturnCode = -203,
                    ReturnCodeDescription = "Данный ключ уже используется на другой машине", StopTime = DateTime.Now
                });

                var row = vm.Procs.Single();
                Assert.AreEqual(-203, row.ReturnCode);
                Assert.AreEqual("Данный ключ уже используется на другой машине", row.ReturnCodeDescription);

                row.ProcCommand.Execute(null);
                Assert.AreEqual(0, service.Of<ChangeProcStateRequest>().Length);
                StringAssert.StartsWith(vm.Message, "Повторить попытку запуска можно через");
            }
        }
    }
}
