using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Library;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace SelbeLia.Report.Tests
{
    /// <summary>
    /// Loads the shipped type configuration (the core's Config\Types with 038's Scheme.xml and 035's Report.xml
    /// beside it) once for all tests, as the IDE does at start, with a fresh working folder, and creates projects
    /// in the XML store.
    /// </summary>
    [TestClass]
    public class ReportTestBase
    {
        private static Process _xvfb;

        protected static string WorkingFolder { get; private set; }

        [AssemblyInitialize]
        public static void Init(TestContext context)
        {
            // Creating items sets the WinForms wait cursor, which under Mono needs an X display.
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")) && File.Exists("/usr/bin/Xvfb"))
            {
                var display = ":" + (150 + Process.GetCurrentProcess().Id % 100);
                _xvfb = Process.Start(new ProcessStartInfo("/usr/bin/Xvfb", display + " -nolisten tcp") { UseShellExecute = false });
                Environment.SetEnvironmentVariable("DISPLAY", display);
                for (var i = 0; i < 50 && !File.Exists("/tmp/.X11-unix/X" + display.Substring(1)); i++) Thread.Sleep(200);
            }
            WorkingFolder = Path.Combine(Path.GetTempPath(), "report-tests-" + Path.GetRandomFileName());
            Directory.CreateDirectory(WorkingFolder);
            ApplicationHlp.Initialize(WorkingFolder, null, 0);
            SystemServices.Init();
            TypesManager.InitInstance(new[] { PathUtils.GetAssemblyDirectory(typeof(TypesManager)) });
        }

        [AssemblyCleanup]
        public static void Cleanup()
        {
            TypesManager.UnloadInstance();
            SystemServices.DisposeInstance();
            Directory.Delete(WorkingFolder, true);
            if (_xvfb != null && !_xvfb.HasExited)
                _xvfb.Kill();
        }

        protected static ProjectInstance CreateProject(out string folder)
        {
            folder = Path.Combine(Path.GetTempPath(), "report-tests-" + Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            var store = CommonStores.XMLFileStore.CreateInstance().GetService<StoreService>();
            store.SetLocationByProjectName(folder, "Test");
            return store.CreateProject(TypesManager.Instance.DefaultProjectTemplate);
        }

        /// <summary>
        /// A report item inside a report collection under the project's root.
        /// </summary>
        protected static ItemInstance CreateReport(ProjectInstance project, string name)
        {
            var reports = project.RootItem.ManagementService.InsertChild(ReportTypes.Reports, "Reports", "Reports");
            return reports.ManagementService.InsertChild(ReportTypes.Report, name, name);
        }
    }
}
