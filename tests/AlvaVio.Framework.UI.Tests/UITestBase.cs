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

namespace AlvaVio.Framework.UI.Tests
{
    /// <summary>
    /// Loads the shipped type configuration (the core's and the UI's Config\Types) once, as the IDE
    /// does at start. WPF does not run under Mono: the tests go through the UI's non-visual classes.
    /// </summary>
    [TestClass]
    public class UITestBase
    {
        private static Process _xvfb;

        [AssemblyInitialize]
        public static void Init(TestContext context)
        {
            // The item services set the WinForms wait cursor, which under Mono needs an X display.
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")) && File.Exists("/usr/bin/Xvfb"))
            {
                var display = ":" + (90 + Process.GetCurrentProcess().Id % 100);
                _xvfb = Process.Start(new ProcessStartInfo("/usr/bin/Xvfb", display + " -nolisten tcp") { UseShellExecute = false });
                Environment.SetEnvironmentVariable("DISPLAY", display);
                for (var i = 0; i < 50 && !File.Exists("/tmp/.X11-unix/X" + display.Substring(1)); i++) Thread.Sleep(200);
            }
            SystemServices.Init();
            TypesManager.InitInstance(new[] { PathUtils.GetAssemblyDirectory(typeof(TypesManager)) });
        }

        [AssemblyCleanup]
        public static void Cleanup()
        {
            TypesManager.UnloadInstance();
            SystemServices.DisposeInstance();
            if (_xvfb != null && !_xvfb.HasExited)
                _xvfb.Kill();
        }

        /// <summary>
        /// A new project in the XML store, in a new temporary folder
        /// </summary>
        protected static ProjectInstance CreateProject(out string folder)
        {
            folder = NewFolder();
            var store = CommonStores.XMLFileStore.CreateInstance().GetService<StoreService>();
            store.SetLocationByProjectName(folder, "Test");
            return store.CreateProject(TypesManager.Instance.DefaultProjectTemplate);
        }

        protected static string NewFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "ui-tests-" + Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
