using System;
using System.Linq;
using AlvaVio.Library;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SelbeLia.Config;
using SelbeLia.DB;
using SelbeLia.Hlp;
using SelbeLia.Services;
using SelbeLia.Services.ObjectFactory;

namespace RuntimeHost.Tests
{
    /// <summary>The host's start: InitInstance and the initializers, then a project's services held and asked.</summary>
    [TestClass]
    public class StartTests
    {
        [TestMethod]
        public void InitializersRegisterServicesAndAProjectAnswersThroughProcess()
        {
            var application = Host.Application;
            Assert.AreEqual(0, Host.InitializerErrors.Count, string.Join("; ", Host.InitializerErrors.Select(e => e.Key + ": " + e.Value)));
            Assert.AreSame(application, SelbeLiaHlp.Instance.IApplication);
            Assert.IsNotNull(SelbeLiaHlp.Instance.GetService<ObjectFactoryService>());
            Assert.IsNotNull(SelbeLiaHlp.Instance.GetService<ProgramFeatures>());

            var project = Host.OpenProject("Старт");
            var holder = Host.HoldServices(project);
            var projectHlp = (IProjectHlp)holder;
            Assert.AreSame(projectHlp, SelbeLiaHlp.Instance.GetProject(project));
            Assert.IsNotNull(projectHlp.GetService<IDBDriversService>(), "SelbeLiaDBInitializer's project service");

            var answer = XmlSerializerCache.LoadFromString<Result>(holder.Process("SelbeLia.Services.StartupInfoService, SelbeLia.Common", ""));
            Assert.AreEqual("Компьютер1", answer.CurrentComputer);
            Assert.IsTrue(answer.DefineInfoByIP);
            Assert.IsTrue(answer.MainComputer);
        }

        [TestMethod]
        public void ProcessRefusesUnknownServicesAndServicesThatTakeNoRequests()
        {
            var holder = Host.HoldServices(Host.OpenProject("Отказы"));
            var unknown = Assert.ThrowsException<Exception>(() => holder.Process("SelbeLia.NoSuchService, SelbeLia.Common", ""));
            StringAssert.Contains(unknown.Message, "SelbeLia.NoSuchService");
            var notProcessor = Assert.ThrowsException<Exception>(() => holder.Process(typeof(ObjectFactoryService).AssemblyQualifiedName, ""));
            StringAssert.Contains(notProcessor.Message, "IRequestProcessor");
        }

        [TestMethod]
        public void LicensedFeaturesAreRefusedWithoutTheLicenceLibrary()
        {
            var holder = Host.HoldServices(Host.OpenProject("Лицензия"));
            const string features = "SelbeLia.Config.ProgramFeatures, SelbeLia.Common";
            Assert.AreEqual("ProgramMode_Unregistered", holder.Process(features, "ProgramMode"));
            Assert.AreEqual("False", holder.Process(features, "IsProVersion"));
            Assert.AreEqual("False", holder.Process(features, "UseArchiveServerOrClient"));
            Assert.ThrowsException<NotSupportedException>(() => holder.Process(features, "NoSuchFeature"));
        }
    }
}
