using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SolreVel.Bus;
using SolreVel.Services.ClientRunning;
using SolreVel.Vm;
using SoltaRio.Shared.CommonSettings.Common;
using SoltaRio.Shared.CommonSettings.Endpoints;
using SoltaRio.Shared.CommonSettings.Specific;
using SoltaRio.Shared.Dtos.Processes;

namespace SolreVel.Tests
{
    [TestClass]
    public class SettingsVmTests
    {
        private static TrayBus Bus => (TrayBus)TrayBus.Instance;

        private static UserSettingsSection<UserSetting> _monitorSection;
        private static int _saves;

        [TestInitialize]
        public void InitClientSettings()
        {
            // As MainManager.ReadSettings joins the client settings to the monitor's settings file.
            _monitorSection = new UserSettingsSection<UserSetting>();
            ClientSettingsService.Instance.Initialize(new MonitorSettings(_monitorSection, () => _saves++));
            ClientSettingsService.Instance.Url = "http://127.0.0.1:8043/1/index.html";
        }

        [TestMethod]
        public void SettingsLoadThroughGetSettings_AndSaveThroughSetSettings()
        {
            var service = new ServiceSide();
            using (Bus.RegisterInstance(service))
            {
                var vm = new SettingsVm();
                bool? closedWith = null;
                vm.DialogClose += (s, e) => closedWith = e.DialogResult;

                var get = service.Of<GetSettingsRequest>().Single();
                Assert.IsTrue(vm.IsBusy);
                Bus.Raise(new GetSettingsResponse
                {
                    CurrentSettings = new SettingsInfo { Autostart = true, InstanceCount = 2, WorkFolder = @"C:\Work", MplcArgs = "-d" }
                });
                Assert.IsFalse(vm.IsBusy);
                Assert.AreEqual(2, vm.InstanceCount);
                Assert.AreEqual(@"C:\Work", vm.WorkFolder);
                // Loaded values are no user edits.
                Assert.IsFalse(vm.OkCommand.CanExecute(null));

                vm.InstanceCount = 3;
                Assert.IsTrue(vm.OkAndResetCommand.CanExecute(null));
                vm.OkAndResetCommand.Execute(null);

                var set = service.Of<SetSettingsRequest>().Single();
                Assert.AreEqual(get.Token, set.Token);
                Assert.IsTrue(set.ResetProcesses);
                Assert.AreEqual(3, set.NewSettings.InstanceCount);
                Assert.AreEqual(@"C:\Work", set.NewSettings.WorkFolder);
                Assert.AreEqual("-d", set.NewSettings.MplcArgs);
                Assert.IsTrue(set.NewSettings.Autostart);

                Bus.Raise(new SetSettingsResponse { Success = true });
                Assert.AreEqual(true, closedWith);
                vm.Dispose();
            }
        }

        [TestMethod]
        public void SettingsRules_CountRangeAndFolderCharacters()
        {
            using (Bus.RegisterInstance(new ServiceSide()))
            {
                var vm = new SettingsVm();
                Bus.Raise(new GetSettingsResponse { CurrentSettings = new SettingsInfo { InstanceCount = 1, WorkFolder = @"C:\W" } });

                vm.InstanceCount = 100;
                Assert.IsFalse(vm.OkCommand.CanExecute(null));
                Assert.IsFalse(vm.OkAndResetCommand.CanExecute(null));

                vm.WorkFolder = "D:\\Папка1*<a>|\"/";
                Assert.AreEqual(@"D:\Папка1a", vm.WorkFolder);
                vm.Dispose();
            }
        }

        [TestMethod]
        public void ClientSettingsCancel_RestoresTheSavedClientSettings()
        {
            var vm = new ClientSettingsVm();
            bool? closedWith = null;
            vm.DialogClose += (s, e) => closedWith = e.DialogResult;

            vm.ClientAddress = "http://127.0.0.1:8043/2/index.html";
            vm.ClientFullScreen = !vm.ClientFullScreen;
            var clientArgs = vm.ClientArgs;
            vm.ClientArgs = "-kiosk";
            Assert.AreEqual("http://127.0.0.1:8043/2/index.html", _monitorSection.Single(x => x.Name == "ClientUrl").Value);

            vm.CancelCommand.Execute(null);
            Assert.AreEqual(false, closedWith);
            Assert.AreEqual("http://127.0.0.1:8043/1/index.html", _monitorSection.Single(x => x.Name == "ClientUrl").Value);
            Assert.AreEqual(true, ClientSettingsService.Instance.FullScreen);
            Assert.AreEqual(clientArgs, _monitorSection.Single(x => x.Name == "ClientArgs").Value);
        }
    }
}
