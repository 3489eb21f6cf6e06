using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SolreVel.Bus;
using SolreVel.Notifications;
using SolreVel.Vm;
using SoltaRio.Shared.Dtos.Processes;

namespace SolreVel.Tests
{
    [TestClass]
    public class ProjectFolderTests
    {
        private static TrayBus Bus => (TrayBus)TrayBus.Instance;

        private string _root;

        [TestInitialize]
        public void CreateRoot()
        {
            _root = Path.Combine(Path.GetTempPath(), "SolreVelTests_" + Path.GetRandomFileName());
            Directory.CreateDirectory(_root);
        }

        [TestCleanup]
        public void RemoveRoot()
        {
            Directory.Delete(_root, true);
        }

        private string MakeFolder(string name, params string[] files)
        {
            var folder = Path.Combine(_root, name);
            foreach (var file in files)
            {
                var path = Path.Combine(folder, file);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, file);
            }
            return folder;
        }

        private static object Call(ProcVm row, string method, params object[] args)
        {
            return typeof(ProcVm).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(row, args);
        }

        [TestMethod]
        public void DeleteRemovesProjectFoldersByTheServiceRules()
        {
            // DoProjectAction continues on the caller's synchronization context, as on the UI thread.
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            var cfg = MakeFolder("cfg", "config.bin", "sub/a.txt");
            var htdocs = MakeFolder("htdocs", "index.html", "img/b.png");

            var service = new ServiceSide();
            using (Bus.RegisterInstance(service))
            using (var vm = new ProcessesVm("w3", 60000))
            using (Bus.RegisterInstance(vm))
            {
                Bus.Raise(new ProcessesInfoResponse
                {
                    ProcessesInfo = new[]
                    {
                        new ProcInfo { ProcName = "mplc", InstanceNumber = 1, IsRunning = false },
                        new ProcInfo { ProcName = "nginx", IsRunning = true }
                    }
                });
                var row = vm.Procs.Single(x => x.IsMplc);

                // Project commands wait for the web server and the process to stop.
                Assert.IsFalse(row.DeleteCommand.CanExecute(null));
                Bus.Raise(new ProcessesInfoResponse
                {
                    ProcessesInfo = new[]
                    {
                        new ProcInfo { ProcName = "mplc", InstanceNumber = 1, IsRunning = false },
                        new ProcInfo { ProcName = "nginx", IsRunning = false }
                    }
                });
                Assert.IsTrue(row.DeleteCommand.CanExecute(null));

                row.DeleteCommand.Execute(null);
                var request = service.Of<ProjectDeleteFolderRequest>().Single();
                Assert.AreEqual(1, request.InstanceNumber);

                var rules = new[]
                {
                    new ProjectFolderDeleteRule { Destination = cfg, withSubFolders = true },
                    new ProjectFolderDeleteRule { Destination = htdocs, withSubFolders = false }
                };
                // An answer to an older click is dropped.
                Bus.Raise(new ProjectDeleteFolderResponse { Token = "old", DeleteRules = rules });
                Assert.IsTrue(File.Exists(Path.Combine(cfg, "config.bin")));

                Bus.Raise(new ProjectDeleteFolderResponse { Token = request.Token, DeleteRules = rules });
                Assert.IsTrue(SpinWait.SpinUntil(() => service.Of<BusyNotification>().Any(x => !x.DesiredIsBusy), 5000));

                Assert.AreEqual("Проект на mplc #1 удален", service.Of<MessageNotification>().Single().Message);
                Assert.AreEqual(0, Directory.GetFileSystemEntries(cfg).Length);
                Assert.AreEqual(0, Directory.GetFiles(htdocs).Length);
                Assert.IsTrue(File.Exists(Path.Combine(htdocs, "img", "b.png")));
                Assert.AreEqual("", row.Project);
            }
        }

        /// <summary>
        /// Export and import run behind a file dialog (WinForms, no display here), so the test takes
        /// the steps their HandleResponse runs after the dialog: the rules and the zip calls.
        /// </summary>
        [TestMethod]
        public void ExportZipsByExportRules_ImportUnzipsAndCopiesByCopyRules()
        {
            var source = MakeFolder("srv_cfg", "config.bin", "sub/a.txt");
            var sourceHtdocs = MakeFolder("srv_htdocs", "index.html", "img/b.png");
            var row = new ProcVm("w4", null) { ProcName = "mplc", InstanceNumber = 1 };
            try
            {
                var zipFile = Path.Combine(_root, "proj.zip");
                var exportFolder = _root + @"\Server\TemporaryZyx";
                Directory.CreateDirectory(exportFolder);
                Call(row, "ApplyExportRule", exportFolder, new ProjectFolderExportRule { Name = "cfg", Source = source, withSubFolders = true });
                Call(row, "ApplyExportRule", exportFolder, new ProjectFolderExportRule { Name = "htdocs", Source = sourceHtdocs, withSubFolders = false });
                new FastZip().CreateZip(zipFile, exportFolder, true, null, "+cfg;+htdocs");

                var target = MakeFolder("target_cfg", "old.bin");
                var importFolder = _root + @"\Server\TemporaryXyz";
                Directory.CreateDirectory(importFolder);
                new FastZip().ExtractZip(zipFile, importFolder, null);
                Call(row, "ApplyDeleteRule", new ProjectFolderDeleteRule { Destination = target, withSubFolders = true });
                Call(row, "ApplyCopyRule", importFolder, new ProjectFolderCopyRule { Name = "cfg", Destination = target });

                Assert.IsFalse(File.Exists(Path.Combine(target, "old.bin")));
                Assert.AreEqual("config.bin", File.ReadAllText(Path.Combine(target, "config.bin")));
                Assert.AreEqual("sub/a.txt", File.ReadAllText(Path.Combine(target, "sub", "a.txt")));
                // The htdocs rule took no subfolders.
                Assert.IsTrue(File.Exists(Path.Combine(importFolder, "htdocs", "index.html")));
                Assert.IsFalse(Directory.Exists(Path.Combine(importFolder, "htdocs", "img")));
            }
            finally
            {
                row.Dispose();
            }
        }
    }
}
