using AlvaVio.Library.Persistence;

namespace SelbeLia.RT.ReportingService.RequestProcessor
{
	/// <summary>
	/// Base of the reporting service's requests and replies. A message travels as text: the XML of
	/// a DynamicObject, which carries the message type, so GetMessage rebuilds the same class.
	/// </summary>
	public abstract class Message
	{
		public static Message GetMessage(string text)
		{
			return (Message)DynamicObject.LoadObjectFromString(text);
		}

		public override string ToString()
		{
			return new DynamicObject(this).SaveToString();
		}
	}
}
