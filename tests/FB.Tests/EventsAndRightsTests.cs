using System;
using System.Collections.Generic;
using AlvaVio.Library.Interop.WinAPI;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SelbeLia.Common;
using SelbeLia.Common.Events;
using SelbeLiaLib;

namespace FB.Tests
{
    /// <summary>
    /// The events and rights a block declares in its class configuration, as the alarm manager
    /// and the rights editor read them.
    /// </summary>
    [TestClass]
    public class EventsAndRightsTests
    {
        /// <summary> The host's alarm manager: records what the block reports </summary>
        private class AlarmReceiver : IAlarmReceiver
        {
            public readonly List<string> Calls = new List<string>();

            public void OnFBEvent(uint dwAlarmID, string wszMsg, int nEvent, short nEventStatus, uint dwValidity)
            {
                Calls.Add(dwAlarmID + ":" + wszMsg + ":" + nEvent + ":" + (EventStatus)nEventStatus);
            }

            public void OnFBEventTimed(uint dwAlarmID, string wszMsg, int nEvent, short nEventStatus, uint dwValidity, _FILETIME ftTime, int nObjectStateId, uint dwFlags) { }
            public void OnSystemConditionTimed(int nCondition, int nElementID, string wszMsg, short nEventStatus, _FILETIME ftTime, int nObjectStateId) { }
            public void OnPoutEventTimed(uint dwAlarmID, uint dwValidity, _FILETIME ftTime, uint dwFlags, int nObjectStateId) { }
        }

        private static ConfiguredBlock CreateWithReceiver(out AlarmReceiver receiver)
        {
            var fb = new ConfiguredBlock();
            ((IPersistStreamInit)fb).InitNew();
            receiver = new AlarmReceiver();
            ((IFBEvents)fb).SetAlarmManager(receiver, 77);
            return fb;
        }

        [TestMethod]
        public void Events_AreReportedByIndexAndOnlyOnChange()
        {
            AlarmReceiver receiver;
            var fb = CreateWithReceiver(out receiver);

            fb.SetEventState(10, true);
            fb.SetEventState(10, true);
            fb.SetEventState(10, false, "снято");
            fb.FireEvent(fb.GetSystemEventID(FBSystemEvent.DivideByZero));

            CollectionAssert.AreEqual(new[]
            {
                "77:Превышение:0:EventOn",
                "77:снято:0:EventOff",
                "77:Деление на 0:1:SimpleEvent"
            }, receiver.Calls);
            Assert.ThrowsException<ArgumentException>(() => fb.FireEvent(11));
        }

        [TestMethod]
        public void EventDefinitions_AreGivenToTheHost()
        {
            AlarmReceiver receiver;
            var fb = (IFBEvents)CreateWithReceiver(out receiver);

            int count;
            fb.get_EventCount(out count);
            string name, description;
            int category;
            uint flags;
            fb.get_Event(0, out name, out category, out flags);
            fb.get_EventProp(0, EFBEventProps.fbepDescription, out description);

            Assert.AreEqual(2, count);
            Assert.AreEqual("Превышение/2/Значение выше предела", name + "/" + category + "/" + description);
            Assert.ThrowsException<ArgumentOutOfRangeException>(() => fb.get_Event(2, out name, out category, out flags));
        }

        [TestMethod]
        public void Rights_FromConfiguration_AreSystemRights()
        {
            var fb = new ConfiguredBlock();
            ((IPersistStreamInit)fb).InitNew();

            var rights = fb.GetRights();
            var right = fb.GetRawRightByID(Rights.GetRightByEnum(RightsEnum.FBChangeValue).ToString());

            Assert.AreEqual(1, rights.Length);
            Assert.AreEqual(Rights.GetRightByEnum(RightsEnum.FBChangeValue), rights[0].ID);
            Assert.AreEqual(Rights.GetRightByEnum(RightsEnum.FBChangeValue), right.ID);
            Assert.IsTrue(fb.IsObjectOfCategory(new Guid("1f1ab72c-796d-42bf-89bd-a0f76a088274")));
        }
    }
}
