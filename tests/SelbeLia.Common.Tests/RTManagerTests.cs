using System;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SelbeLia.Hlp;
using SelbeLia.RT;
using SelbeLia.Services;

namespace SelbeLia.Common.Tests
{
    /// <summary>
    /// The runtime manager without a runtime: it is reachable only between Init and Done, and it
    /// answers the requests another computer sends it (XML with Type and Data). Its run through
    /// Init, OnPrepareRuntime, Start, Stop, OnRollbackRuntime and Done needs the runtime's project
    /// (the host stand-in's tests).
    /// </summary>
    [TestClass]
    public class RTManagerTests
    {
        [TestMethod]
        public void ManagerIsReachableOnlyInRuntime()
        {
            Assert.IsFalse(RTManager.HasInstance);
            Assert.IsNull(RTManager.DirectInstance);
            var ex = Assert.ThrowsException<Exception>(() => RTManager.Instance);
            StringAssert.Contains(ex.Message, "RTManager");
        }

        [TestMethod]
        public void ManagerAnswersRequestsByType()
        {
            if (!SelbeLiaHlp.HasInstance)
                SelbeLiaHlp.InitInstance(null);
            SelbeLiaHlp.Instance.AssemblyVersionName = "SelbeLia 1.0";
            IRequestProcessor manager = new RTManager();

            Assert.AreEqual("SelbeLia 1.0", manager.Process(null, "<Request Type=\"GetAssemblyVersionName\" />"));
            Assert.ThrowsException<ArgumentException>(() => manager.Process(null, "<Request Type=\"Restart\" />"));
        }
    }
}
