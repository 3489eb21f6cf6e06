using Microsoft.VisualStudio.TestTools.UnitTesting;
using SelbeLia.Hlp;
using SelbeLiaLib;

namespace RuntimeHost.Tests
{
    /// <summary>A project's tree objects through their helpers (ITreeObjectHlp), as the runtime's clients use them.</summary>
    [TestClass]
    public class TreeObjectTests
    {
        [TestMethod]
        public void ARenamedObjectReadsTheNameItWasRenamedTo()
        {
            var project = Host.OpenProject("Имена");
            Host.HoldServices(project);
            var item = ITreeObjectHlp.CreateHlp(project.Computers[0].AddChild("Объект", TreeItemType.Object, EObjectType.otGenericFB));

            item.Name = " Насос.1 ";

            Assert.AreEqual("Насос_1", item.Name);
        }
    }
}
