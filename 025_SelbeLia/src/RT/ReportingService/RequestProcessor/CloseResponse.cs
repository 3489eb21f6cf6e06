/*
 * The reply to a close request: whether it completed, whether it succeeded, and an error text. The
 * second constructor sets all three at once; with the empty constructor they are set one by one.
 */
using AlvaVio.Library.Persistence;

namespace SelbeLia.RT.ReportingService.RequestProcessor
{
	public class CloseResponse : Message
	{
        private bool _completed;
        private bool _succeed;
        private string _errorString;

		public CloseResponse()
		{
		}

        public CloseResponse(bool completed, bool succeed, string errorString)
        {
            Completed = completed;
            Succeed = succeed;
            ErrorString = errorString;
        }

        public bool Completed
        {
            get { return _completed; }
            set { _completed = value; }
        }

        public bool Succeed
        {
            get { return _succeed; }
            set { _succeed = value; }
        }

        public string ErrorString
        {
            get { return _errorString; }
            set { _errorString = value; }
        }
	}
}
