/*
 * A message that carries the ID of a reporting request to close; it can be built empty and filled
 * in through the property.
 */
using AlvaVio.Library.Persistence;

namespace SelbeLia.RT.ReportingService.RequestProcessor
{
	public class CloseRequest: Message
	{
        private string _requestID;

        public CloseRequest()
        {
        }

        public CloseRequest(string requestID)
        {
            RequestID = requestID;
        }

        public string RequestID
        {
            get { return _requestID; }
            set { _requestID = value; }
        }
	}
}
