/*
 * An error reply holding a short message, a full text and an error type, all read-write.
 */
using AlvaVio.Library.Persistence;

namespace SelbeLia.RT.ReportingService.RequestProcessor
{
	public class ErrorResponse : Message
	{
		private string _message;

		private string _full;

		private ErrorType _type;

		public ErrorResponse()
		{
		}

		public ErrorResponse(string message, string full, ErrorType type)
		{
			Message = message;
			Full = full;
			Type = type;
		}

		/// <summary>
		/// This form sets Full to an empty string, not null.
		/// </summary>
		public ErrorResponse(string message, ErrorType type) : this(message, string.Empty, type)
		{
		}

		public string Message
		{
			get { return _message; }
			set { _message = value; }
		}

		public string Full
		{
			get { return _full; }
			set { _full = value; }
		}

		public ErrorType Type
		{
			get { return _type; }
			set { _type = value; }
		}
	}
}
