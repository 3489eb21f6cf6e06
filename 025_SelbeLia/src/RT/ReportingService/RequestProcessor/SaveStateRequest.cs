/*
 * A message that carries the ID of a request whose state is to be saved.
 */
using AlvaVio.Library.Persistence;

namespace SelbeLia.RT.ReportingService.RequestProcessor
{
	public class SaveStateRequest : Message
	{
        private string _requestID;

        public SaveStateRequest()
        {
        }

        public SaveStateRequest(string requestID)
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
