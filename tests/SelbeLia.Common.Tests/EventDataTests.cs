using Microsoft.VisualStudio.TestTools.UnitTesting;
using SelbeLia.Hlp.Events;
using SelbeLia.Interfaces;

namespace SelbeLia.Common.Tests
{
    /// <summary>
    /// An event comes from the runtime as EVENT_INTERNAL (EventData.From) and goes back to it the
    /// same way (ToCom), as the alarm manager adds an event.
    /// </summary>
    [TestClass]
    public class EventDataTests
    {
        [TestMethod]
        public void ChannelMaskGoesBackToTheRuntimeAsItCame()
        {
            var data = EventData.From(new EVENT_INTERNAL { nSourceID = 5, dwChannels = 0x80000001, szMessage = "Насос 1 включен" });

            Assert.AreEqual(0x80000001u, data.ToCom().dwChannels);
        }
    }
}
