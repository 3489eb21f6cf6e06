/*
 * The reply to a save-state request, holding only whether it completed.
 */
using AlvaVio.Library.Persistence;

namespace SelbeLia.RT.ReportingService.RequestProcessor
{
	public class SaveStateResponse : Message
    {
        private bool _completed;
        
		public SaveStateResponse()
		{
		}

        public SaveStateResponse(bool completed)
        {
            Completed = completed;            
        }

        public bool Completed
        {
            get { return _completed; }
            set { _completed = value; }
        }
	
	}
}
