using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Framework.SelbeLia.Common;
using AlvaVio.Library;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SelbeLia.Protocols.IEC61850.Client.Common;
using SelbeLia.Protocols.IEC61850.Client.DT.Settings;
using SelbeLia.Protocols.IEC61850.UI;

namespace SelbeLia.Protocols.IEC61850.Tests
{
    /// <summary>
    /// The protocol as the program registers it: the shipped type configuration (032's
    /// Config/Types/SelbeLiaProtocolsIEC61850.xml beside the core's and the other parts') loaded by TypesManager.
    /// </summary>
    [TestClass]
    public class Iec61850TypeTests
    {
        private static Process _xvfb;

        [ClassInitialize]
        public static void Init(TestContext context)
        {
            // Creating items sets the WinForms wait cursor, which under Mono needs an X display.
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

        [ClassCleanup]
        public static void Cleanup()
        {
            TypesManager.UnloadInstance();
            SystemServices.DisposeInstance();
            if (_xvfb != null && !_xvfb.HasExited)
                _xvfb.Kill();
        }

        [TestMethod]
        public void ProtocolItemOfShippedType_GivesItsEditorAdapterAndTheProjectsUiService()
        {
            var folder = Path.Combine(Path.GetTempPath(), "iec61850-tests-" + Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            var store = CommonStores.XMLFileStore.CreateInstance().GetService<StoreService>();
            store.SetLocationByProjectName(folder, "Test");
            var project = store.CreateProject(SelbeLiaTypes.GeneralProjectTemplate);

            var item = project.RootItem.ManagementService.InsertChild(TypesManager.Instance.GetItemType("SelbeLia.Protocols.IEC61850"));

            Assert.IsTrue(item.ItemType.Is(SelbeLiaTypes.Protocol));
            Assert.IsInstanceOfType(VisualContainerService.GetProgramEditor(item), typeof(Iec61850));
            Assert.IsInstanceOfType(project.GetService<IIec68850ProtocolUiService>(), typeof(Iec68850ProtocolUiService));
            project.Dispose();
        }
    }
}
