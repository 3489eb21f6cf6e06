using Microsoft.VisualStudio.TestTools.UnitTesting;
using SelbeLia.RT.ReportingService.RequestProcessor;

namespace SelbeLia.Common.Tests
{
    /// <summary>
    /// The reporting service's requests travel as text through IServicesHolder.Process: the web
    /// client writes a request with ToString, the document service reads it with
    /// Message.GetMessage and answers the same way.
    /// </summary>
    [TestClass]
    public class RequestMessageTests
    {
        [TestMethod]
        public void StartSaveRequestComesBackAsTheSameRequest()
        {
            var text = new StartSaveRequest(12, "Report", "<Filter/>", "/tmp/out.html", "html5") { SaveOnlyFirstSheet = false }.ToString();

            var request = Message.GetMessage(text) as StartSaveRequest;

            Assert.IsNotNull(request, text);
            Assert.AreEqual(12, request.TreeItemID);
            Assert.AreEqual("Report", request.AttributeName);
            Assert.AreEqual("<Filter/>", request.BstrFilter);
            Assert.AreEqual("/tmp/out.html", request.BstrOutputFile);
            Assert.AreEqual("html5", request.Format);
            Assert.IsFalse(request.SaveOnlyFirstSheet);
        }

        [TestMethod]
        public void ReplyIsReadAsItsOwnKind()
        {
            // The client tells an error from the awaited reply by the message's type.
            Message error = Message.GetMessage(new ErrorResponse("Не известный запрос", ErrorType.UnknownRequestID).ToString());
            Message state = Message.GetMessage(new SaveStateResponse(true).ToString());

            Assert.IsInstanceOfType(error, typeof(ErrorResponse));
            Assert.AreEqual(ErrorType.UnknownRequestID, ((ErrorResponse)error).Type);
            Assert.AreEqual(string.Empty, ((ErrorResponse)error).Full);
            Assert.IsInstanceOfType(state, typeof(SaveStateResponse));
        }
    }
}
