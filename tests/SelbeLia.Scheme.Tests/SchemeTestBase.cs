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

namespace SelbeLia.Scheme.Tests
{
    /// <summary>
    /// Loads the shipped type configuration (the core's Config\Types with 038's Scheme.xml beside it)
    /// once for all tests, as the IDE does at start, and creates projects in the XML store.
    /// </summary>
    [TestClass]
    public class SchemeTestBase
    {
        private static Process _xvfb;

        [AssemblyInitialize]
        public static void Init(TestContext context)
        {
            // Creating items sets the WinForms wait cursor, which under Mono needs an X display.
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")) && File.Exists("/usr/bin/Xvfb"))
            {
                var display = ":" + (190 + Process.GetCurrentProcess().Id % 100);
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

        protected static ProjectInstance CreateProject(out string folder)
        {
            folder = Path.Combine(Path.GetTempPath(), "scheme-tests-" + Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            var store = CommonStores.XMLFileStore.CreateInstance().GetService<StoreService>();
            store.SetLocationByProjectName(folder, "Test");
            return store.CreateProject(TypesManager.Instance.DefaultProjectTemplate);
        }
    }
}
