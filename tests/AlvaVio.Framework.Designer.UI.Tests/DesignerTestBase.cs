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

namespace AlvaVio.Framework.Designer.UI.Tests
{
    /// <summary>
    /// Loads the shipped type configuration (the core's Config\Types with the designer's Designer.xml
    /// beside it) once, as the IDE does at start. WPF does not run under Mono: the tests go through
    /// the designer's non-visual rules (alignment, route tracing, its configuration).
    /// </summary>
    [TestClass]
    public class DesignerTestBase
    {
        private static Process _xvfb;

        [AssemblyInitialize]
        public static void Init(TestContext context)
        {
            // Creating items sets the WinForms wait cursor, which under Mono needs an X display.
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")) && File.Exists("/usr/bin/Xvfb"))
            {
                var display = ":" + (290 + Process.GetCurrentProcess().Id % 100);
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
        protected static ProjectInstance CreateProject()
        {
            var folder = Path.Combine(Path.GetTempPath(), "designer-tests-" + Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            var store = CommonStores.XMLFileStore.CreateInstance().GetService<StoreService>();
            store.SetLocationByProjectName(folder, "Test");
            return store.CreateProject(TypesManager.Instance.DefaultProjectTemplate);
        }

        /// <summary>
        /// An element at x, y of the given size under parent
        /// </summary>
        protected static ItemInstance AddElement(ItemInstance parent, string name, double x, double y, double width, double height)
        {
            var item = parent.ManagementService.InsertChild(CommonItems.Item, name, name);
            item.SetProperty("Designer.Layout.X", x);
            item.SetProperty("Designer.Layout.Y", y);
            item.SetProperty("Designer.Layout.Width", width);
            item.SetProperty("Designer.Layout.Height", height);
            return item;
        }
    }
}
