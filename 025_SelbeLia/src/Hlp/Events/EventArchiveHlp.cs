using SelbeLia.Common;
using SelbeLia.Common.Events;
using SelbeLiaLib;
using AlvaVio.Library;
using IEventArchive = SelbeLia.Interfaces.IEventArchive;

namespace SelbeLia.Hlp.Events
{
	/// <summary>
	/// Управляет архивом событий
	/// </summary>
	public class EventArchiveHlp
	{
		private readonly IEventArchive _eventArchive;

		/// <summary>
		/// Управляет архивом событий
		/// </summary>
		public EventArchiveHlp(IEventArchive eventArchive)
		{
			_eventArchive = eventArchive;
		}
	}
}
