using System.Linq;
using System.Reflection;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using MMS_ASN1_Model;

namespace MMS_ASN1_Model.Tests
{
    [TestClass]
    public class ConfirmedServiceTests
    {
        // The value of an alternative, read from its field as an ASN.1 coder reads it.
        private static object Value(object choice, string field)
        {
            return choice.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(choice);
        }

        [TestMethod]
        public void SelectsOneServiceAndASecondReplacesIt()
        {
            var request = new ConfirmedServiceRequest();
            var start = new Start_Request();
            request.selectStart(start);

            Assert.IsTrue(request.isStartSelected());
            Assert.AreSame(start, Value(request, "start_"));

            var stop = new Stop_Request();
            request.selectStop(stop);

            Assert.IsTrue(request.isStopSelected());
            Assert.IsFalse(request.isStartSelected());
            Assert.AreSame(stop, Value(request, "stop_"));

            var response = new ConfirmedServiceResponse();
            var read = new ReadJournal_Response();
            response.selectReadJournal(read);

            Assert.IsTrue(response.isReadJournalSelected());
            Assert.AreSame(read, Value(response, "readJournal_"));

            var write = new WriteJournal_Response();
            response.selectWriteJournal(write);

            Assert.IsTrue(response.isWriteJournalSelected());
            Assert.IsFalse(response.isReadJournalSelected());
            Assert.AreSame(write, Value(response, "writeJournal_"));
        }

        /// <summary>
        /// Every select method clears the flag of every other alternative: after any one
        /// select followed by any other, only the second's is...Selected reports true.
        /// </summary>
        [TestMethod]
        public void EverySelectReplacesEveryOtherAlternative()
        {
            foreach (var type in new[] { typeof(ConfirmedServiceRequest), typeof(ConfirmedServiceResponse) })
            {
                var methods = type.GetMethods();
                var selects = methods.Where(m => m.Name.StartsWith("select")).ToArray();
                var checks = methods.Where(m => m.Name.StartsWith("is") && m.Name.EndsWith("Selected")).ToArray();
                foreach (var first in selects)
                {
                    foreach (var second in selects)
                    {
                        object choice = System.Activator.CreateInstance(type);
                        first.Invoke(choice, new object[] { null });
                        second.Invoke(choice, new object[] { null });
                        string selected = "is" + second.Name.Substring("select".Length) + "Selected";
                        foreach (var check in checks)
                        {
                            Assert.AreEqual(check.Name == selected, (bool)check.Invoke(choice, null), type.Name + "." + first.Name + ", " + second.Name + ": " + check.Name);
                        }
                    }
                }
            }
        }
    }
}
