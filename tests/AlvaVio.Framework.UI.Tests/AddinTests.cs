using System;
using System.Collections.Generic;
using System.IO;
using AlvaVio.Framework.Core.Addins;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.UI.Addins;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace AlvaVio.Framework.UI.Tests
{
    /// <summary>
    /// An add-in that records each lifecycle call in the domain's data, where the test reads it
    /// (the manager loads it from its own copy of this assembly).
    /// </summary>
    public class RecordingAddin : IMS4DAddin
    {
        public static List<string> Calls
        {
            get
            {
                var list = AppDomain.CurrentDomain.GetData("addin-calls") as List<string>;
                if (list == null)
                    AppDomain.CurrentDomain.SetData("addin-calls", list = new List<string>());
                return list;
            }
        }

        public void Init(IServiceProvider serviceProvider) { Calls.Add("Init"); }
        public void InitProject(ProjectInstance projectInstance, IServiceProvider visualServices) { Calls.Add("InitProject " + projectInstance.Name); }
        public void CloseProject() { Calls.Add("CloseProject"); }
        public void Close() { Calls.Add("Close"); }
    }

    /// <summary>
    /// An add-in whose every call fails: the manager logs it and goes on.
    /// </summary>
    public class FailingAddin : IMS4DAddin
    {
        public void Init(IServiceProvider serviceProvider) { throw new InvalidOperationException("init"); }
        public void InitProject(ProjectInstance projectInstance, IServiceProvider visualServices) { throw new InvalidOperationException("project"); }
        public void CloseProject() { throw new InvalidOperationException("close project"); }
        public void Close() { throw new InvalidOperationException("close"); }
    }

    [TestClass]
    public class AddinTests : UITestBase
    {
        [TestMethod]
        public void AddinsFromTheFolderGetEveryLifecycleCallDespiteAFailingOne()
        {
            var addins = NewFolder();
            File.Copy(typeof(RecordingAddin).Assembly.Location, Path.Combine(addins, "Sample.Addin.dll"));
            File.WriteAllText(Path.Combine(addins, "NotAnAssembly.dll"), "text");
            RecordingAddin.Calls.Clear();
            string folder;
            var project = CreateProject(out folder);

            var manager = new AddinManager(addins);
            manager.InitAll(SystemServices.Instance);
            manager.InitAllForProject(project, SystemServices.Instance);
            manager.CloseAllForProject();
            manager.CloseAll();

            CollectionAssert.AreEqual(new[] { "Init", "InitProject Test", "CloseProject", "Close" }, RecordingAddin.Calls);
            project.Dispose();
        }

        [TestMethod]
        public void MissingAddinsFolderLoadsNothing()
        {
            RecordingAddin.Calls.Clear();
            var manager = new AddinManager(Path.Combine(Path.GetTempPath(), "no-such-addins-" + Guid.NewGuid()));
            manager.InitAll(SystemServices.Instance);
            manager.CloseAll();
            Assert.AreEqual(0, RecordingAddin.Calls.Count);
        }
    }
}
