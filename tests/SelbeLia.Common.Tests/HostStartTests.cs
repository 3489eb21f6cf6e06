using System;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SelbeLia.Common;
using SelbeLia.Config;
using SelbeLia.Hlp;
using SelbeLia.Services;
using SelbeLiaLib;

namespace SelbeLia.Common.Tests
{
    /// <summary>
    /// The host's start as far as this library goes without a project: the helper instance, the
    /// library's initializer registering its services, and a request through the COM entry point
    /// IServicesHolder.Process, here to the licence check, which asks the native vvtimer library
    /// (absent here) and so answers "not licensed".
    /// </summary>
    [TestClass]
    public class HostStartTests
    {
        private static IServicesHolder _holder;

        [ClassInitialize]
        public static void Start(TestContext context)
        {
            SelbeLiaHlp.InitInstance(null);
            SelbeLiaCommonInitializer.Initialize();
            _holder = new ServicesComProxy();
        }

        [TestMethod]
        public void FeatureCheckAnswersNotLicensed()
        {
            const string features = "SelbeLia.Config.ProgramFeatures, SelbeLia.Common";

            Assert.AreEqual("ProgramMode_Unregistered", _holder.Process(features, "ProgramMode"));
            Assert.AreEqual("False", _holder.Process(features, "IsProVersion"));
            Assert.AreEqual("False", _holder.Process(features, "UseArchiveServerOrClient"));
            Assert.AreEqual("0", _holder.Process(features, "SystemCode"));
            Assert.IsFalse(ProgramFeatures.IsFeatureActive(EProgramFeature.VersionPro));
        }

        [TestMethod]
        public void RequestsThatCannotBeServedFail()
        {
            // A feature name the check does not know, and a service the host does not hold.
            Assert.ThrowsException<NotSupportedException>(
                () => _holder.Process("SelbeLia.Config.ProgramFeatures, SelbeLia.Common", "NoSuchFeature"));
            var ex = Assert.ThrowsException<Exception>(() => _holder.Process("SelbeLia.NoSuchService", "x"));
            StringAssert.Contains(ex.Message, "SelbeLia.NoSuchService");
        }
    }
}
