using System;
using System.Linq;
using AlvaVio.Library;
using FB.Persist;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RuntimeHost.StandIn;
using SelbeLia.Hlp;
using SelbeLia.Services;

namespace FB.Tests
{
    /// <summary>
    /// FBInitializer as the runtime calls it at its start, and the block information service it
    /// registers, asked through the runtime's service entry point (ServicesComProxy.Process).
    /// </summary>
    [TestClass]
    public class FbInfoTests
    {
        [TestMethod]
        public void FbInfoService_AnswersTheClassConfiguration()
        {
            if (!SelbeLiaHlp.HasInstance)
                SelbeLiaHlp.InitInstance(new HostApplication());
            FBInitializer.Initialize();

            var proxy = new ServicesComProxy();
            string answer = proxy.Process("FB.Services.FbInfo.FbInfoService, FB", typeof(ConfiguredBlock).GUID.ToString("B"));

            var config = XmlSerializerCache.LoadFromString<StaticFBConfigurator>(answer);
            Assert.AreEqual(typeof(ConfiguredBlock).GUID, config.FBID);
            CollectionAssert.AreEqual(new[] { "In", "Out", "Inputs", "Channels" }, config.Map.Items.Select(i => i.Name).ToArray());
            CollectionAssert.AreEqual(new[] { "Превышение", "Деление на 0" }, config.Events.Select(e => e.ResultName).ToArray());
            Assert.ThrowsException<ArgumentException>(() => proxy.Process("FB.Services.FbInfo.FbInfoService, FB", typeof(UnconfiguredBlock).GUID.ToString("B")));
        }
    }
}
