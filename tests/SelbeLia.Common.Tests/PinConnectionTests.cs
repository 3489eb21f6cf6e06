using Microsoft.VisualStudio.TestTools.UnitTesting;
using SelbeLia.RT.PinImpl;
using SelbeLiaLib;

namespace SelbeLia.Common.Tests
{
    /// <summary>
    /// Runtime pins joined as the runtime joins them: outputs connect to an input that takes many
    /// (IPoutConnect.Connect), and the input of a removed block drops its connections.
    /// </summary>
    [TestClass]
    public class PinConnectionTests
    {
        [TestMethod]
        public void ARemovedMultiInputIsDroppedByItsOutputs()
        {
            var first = new PoutInternal();
            var second = new PoutInternal();
            var input = new MultiPinInternal();
            ((IPoutConnect)first).Connect(input);
            ((IPoutConnect)second).Connect(input);
            Assert.AreEqual(2, ((IMultiPinConnect)input).ConnectionCount);

            input.RemoveConnections();
            Assert.AreEqual(0, ((IMultiPinConnect)input).ConnectionCount);
            Assert.AreEqual(0, ((IPoutConnect)first).ConnectionCount);
            Assert.AreEqual(0, ((IPoutConnect)second).ConnectionCount);
        }
    }
}
