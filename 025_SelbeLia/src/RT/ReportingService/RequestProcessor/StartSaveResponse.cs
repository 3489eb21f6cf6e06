/*
 * The reply to a start-save request, carrying the ID that later close and save-state requests
 * refer to.
 */
using AlvaVio.Library.Persistence;

namespace SelbeLia.RT.ReportingService.RequestProcessor
{
	public class StartSaveResponse : Message
    {
	    private string _requestID;

        public StartSaveResponse()
        {
        }

        public StartSaveResponse(string requestID)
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
