using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SoltaRio.Bus;
using SoltaRio.Shared.Dtos.Common;
using SoltaRio.Shared.Dtos.ForProjectEditor;
using SoltaRio.Shared.Dtos.Ping;
using SoltaRio.Shared.Dtos.Processes;
using SoltaRio.Wcf;

namespace SoltaRio.Tests
{
    /// <summary>
    /// The managers as ServiceInitializer builds them from this project's App.config (two stand-in
    /// child processes: "child" runs until stopped, "crasher" exits with code 3 after a second).
    /// </summary>
    [TestClass]
    public class ServiceTests
    {
        private static ManagersCollection _managers;
        private static WinServiceBus Bus => (WinServiceBus)WinServiceBus.Instance;

        [ClassInitialize]
        public static void StartService(TestContext context)
        {
            if (Directory.Exists("SoltaRioTestData"))
                Directory.Delete("SoltaRioTestData", true);
            _managers = ServiceInitializer.CreateInitialize();
            _managers.StartAll();
        }

        [ClassCleanup]
        public static void StopService()
        {
            _managers.StopAll();
        }

        private static void WaitFor(Func<bool> condition, int seconds, string what)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.Elapsed.TotalSeconds > seconds)
                    Assert.Fail("timed out waiting for " + what);
                Thread.Sleep(200);
            }
        }

        [TestMethod]
        public void ProcessIsStartedRestartedAfterItDiesStoppedOnStopAllAndItsExitCodesDescribed()
        {
            var codes = new List<ReturnCodeInfo>();
            Func<string, ProcInfo> poll = name =>
            {
                var response = Bus.HandleRequestResponse<ProcessesInfoRequest, ProcessesInfoResponse>(new ProcessesInfoRequest());
                codes.AddRange(response.ReturnCodeInfos);
                return response.ProcessesInfo.Single(x => x.ProcName == name);
            };

            Bus.HandleRequestResponse<StartAllRequest, ProcessesInfoResponse>(new StartAllRequest());
            var first = poll("crasher");
            Assert.IsTrue(first.IsRunning == true && first.ProcId != 0);

            WaitFor(() => { poll("crasher"); return codes.Any(x => x.ProcName == "crasher" && x.ReturnCode == 3); }, 10, "the crash");
            Assert.AreEqual("Ошибка памяти", codes.First(x => x.ReturnCode == 3).ReturnCodeDescription);
            WaitFor(() => { var p = poll("crasher"); return p.IsRunning == true && p.ProcId != first.ProcId; }, 10, "the restart");

            var child = poll("child");
            var stopped = Bus.HandleRequestResponse<StopAllRequest, ProcessesInfoResponse>(new StopAllRequest());
            codes.AddRange(stopped.ReturnCodeInfos);
            Assert.IsTrue(stopped.ProcessesInfo.All(x => x.IsRunning == false && !x.ShouldBeRunning));
            Assert.IsNull(Process.GetProcesses().FirstOrDefault(x => x.Id == child.ProcId));
            WaitFor(() => { poll("child"); return codes.Any(x => x.ProcName == "child" && x.ProcId == child.ProcId); }, 5, "the stop's exit code");
            Assert.AreEqual("Принудительно остановлено", codes.Single(x => x.ProcName == "child").ReturnCodeDescription);

            // the child's output went to its own log (logOption)
            var log = Directory.GetFiles(@"SoltaRioTestData/Logs", "child0_*.txt").Single();
            StringAssert.Contains(File.ReadAllText(log), "stand-in started, pid " + child.ProcId);
        }

        [TestMethod]
        public void ConsoleEndpointOperationsAnswerThroughTheCallback()
        {
            var service = new WcfService(Bus);
            var callback = new CallbackChannel();
            using (new OperationContextScope(callback))
            {
                service.ChangePingMessage(new ChangePingMessageRequest { NewMessage = "changed" });
                service.Ping(new PingRequest { Message = "hello" });
                Assert.AreEqual("hello;\r\nfixed;\r\nchanged", callback.Single<PingResponse>().Message);

                service.InitProcessesWindow(new InitProcessesWindowRequest());
                Assert.AreEqual(2, callback.Single<InitProcessesWindowResponse>().ProcessesInfo.Length);

                service.StartAll(new StartAllRequest());
                Assert.IsTrue(callback.Single<ProcessesInfoResponse>().ProcessesInfo.All(x => x.ShouldBeRunning));
                service.ChangeProcState(new ChangeProcStateRequest { ProcName = "child", InstanceNumber = 0, NewState = false });
                Assert.IsTrue(callback.Single<ChangeProcStateResponse>().ProcInfo.IsRunning == false);
                service.LoadProcessesInfo(new ProcessesInfoRequest());
                var loaded = callback.Single<ProcessesInfoResponse>().ProcessesInfo;
                Assert.IsFalse(loaded.Single(x => x.ProcName == "child").ShouldBeRunning);
                Assert.IsTrue(loaded.Single(x => x.ProcName == "crasher").ShouldBeRunning);
                service.RestartAll(new RestartAllRequest());
                Assert.IsTrue(callback.Single<ProcessesInfoResponse>().ProcessesInfo.Single(x => x.ProcName == "crasher").IsRunning == true);
                service.StopAll(new StopAllRequest());
                Assert.IsTrue(callback.Single<ProcessesInfoResponse>().ProcessesInfo.All(x => x.IsRunning == false));

                // autostart off: the processes built again from the new settings don't start
                service.SetSettings(new SetSettingsRequest
                {
                    NewSettings = new SettingsInfo { Autostart = false, InstanceCount = 3, WorkFolder = "SoltaRioTestData" },
                    SaveOnServiceSide = true,
                    ResetProcesses = true
                });
                var set = callback.Single<SetSettingsResponse>();
                Assert.IsTrue(set.Success && set.IsProcessesUpdated);
                Assert.IsTrue(set.NewProcessesInfo.All(x => !x.ShouldBeRunning && x.IsRunning == false));
                service.GetSettings(new GetSettingsRequest());
                var settings = callback.Single<GetSettingsResponse>().CurrentSettings;
                Assert.IsTrue(!settings.Autostart && settings.InstanceCount == 3);
                StringAssert.Contains(File.ReadAllText(@"SoltaRioTestData/Settings/UserSettings.xml"), "<Value>3</Value>");

                var tmp = Path.Combine(Path.GetTempPath(), "SoltaRioReport_" + Guid.NewGuid().ToString("N"));
                service.GetWorkFolderForErrorReport(new ErrorReportWorkFolderRequest { TmpFolderPath = tmp });
                Assert.AreEqual(tmp, callback.Single<ErrorReportWorkFolderResponse>().TmpFolder);
                Assert.IsTrue(Directory.GetFiles(Path.Combine(tmp, "ServiceLogs"), "SoltaRio_Tests_*.txt").Any());
                Directory.Delete(tmp, true);

                service.GetWorkFolderForProjectDelete(new ProjectDeleteFolderRequest { Token = "d", InstanceNumber = 1 });
                var delete = callback.Single<ProjectDeleteFolderResponse>();
                Assert.AreEqual("d", delete.Token);
                Assert.AreEqual(@"SoltaRioTestData\Server\1\cfg", delete.DeleteRules[0].Destination);
                service.GetWorkFolderForProjectExport(new ProjectExportFolderRequest { Token = "e", InstanceNumber = 1 });
                Assert.AreEqual(@"SoltaRioTestData\Server\1\htdocs", callback.Single<ProjectExportFolderResponse>().ExportRules[1].Source);
                service.GetWorkFolderForProjectImport(new ProjectImportFolderRequest { Token = "i", InstanceNumber = 1 });
                var import = callback.Single<ProjectImportFolderResponse>();
                Assert.IsTrue(import.Token == "i" && import.WorkFolder == "SoltaRioTestData" && import.CopyRules[0].Name == "cfg");

                service.GetTestInfo(new GetTestInfoRequest());
                StringAssert.Contains(callback.Single<GetTestInfoResponse>().TestInfo, "crasher #0");
            }
        }

        [TestMethod]
        public void EditorEndpointAnswersSuffixAndErrorReportFolder()
        {
            var service = new WcfForProjectEditorService(Bus, _managers.Settings);
            Assert.AreEqual("Tests", service.GetSuffix(new GetSuffixRequest()).Suffix);

            var tmp = Path.Combine(Path.GetTempPath(), "SoltaRioReport_" + Guid.NewGuid().ToString("N"));
            var response = service.GetWorkFolderForErrorReport(new ErrorReportWorkFolderRequest { TmpFolderPath = tmp });
            Assert.IsTrue(Directory.Exists(response.TmpFolder));
            Directory.Delete(tmp, true);
        }
    }
}
