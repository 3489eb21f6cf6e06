using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using AlvaVio.Library;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SelbeLia.Config;
using SelbeLia.DB;
using SelbeLia.DB.Instances;
using SelbeLia.DB.TreeStruct;
using SelbeLia.Hlp;
using SelbeLia.Services;
using SelbeLia.Services.ObjectFactory;
using SelbeLiaLib;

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
        public void AConnectorWithItsDefaultDatabaseOpensItInTheProjectFolder()
        {
            var project = Host.OpenProject("Коннектор");
            Host.HoldServices(project);
            // the server (user firebird) writes the database file
            Process.Start("chmod", "777 \"" + project.Path + "\"").WaitForExit();
            var type = new DbConnectorType { TypeID = "Firebird", InstanceClass = typeof(FirebirdInstance).FullName + ", SelbeLia.DB" };
            var item = project.Computers[0].AddObject("Архив", type.CreateHostObject(), TreeItemType.Object, EObjectType.otDBConnector);
            using (var connection = ((DBConnectorHlp)ITreeObjectHlp.CreateHlp(item)).Driver.OpenConnection())
                Assert.AreEqual(ConnectionState.Open, connection.State);
            Assert.IsTrue(File.Exists(Path.Combine(project.Path, "archive.fdb")));
        }
    }
}
