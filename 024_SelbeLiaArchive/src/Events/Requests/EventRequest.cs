/*
 * Holds one client event request, with its filter, direction, count and enumerators, and tracks
 * its state, notifying subscribers each time the state is set. SetState raises RequestStateChanged
 * under a lock on the instance. Once the state becomes Removed or Completed it drops all
 * subscribers, so later state changes reach only handlers added afterwards.
 */
using System;
using System.Collections.Generic;
using SelbeLia.Archive.Events.Reading;
using SelbeLia.Hlp.Events;

namespace SelbeLia.Archive.Events.Requests
{
	public class EventRequest
	{
		public bool initialized = false;
		public int MessageCount;

		public delegate void RequestStateChangedDelegate(RequestCompletedEventArgs e);

		public event RequestStateChangedDelegate RequestStateChanged;

		public List<EventEnumeratorBase> Enumerators { get; set; }

		public EventRequestState State { get; private set; }

		public String ID { get; set; }

		public RequestPairCollection Filt { get; set; }

		public EventRequestDirection Direction { get; set; }

		public int Count { get; set; }

		public bool Break { get; set; }

		private readonly DateTime _created;

		/// <summary>
		/// The inverse argument is the direction stored in Direction; the creation time is local
		/// time and only ToString uses it.
		/// </summary>
		public EventRequest(String id, RequestPairCollection filter, EventRequestDirection inverse, int count)
		{
			Enumerators = new List<EventEnumeratorBase>();
			ID = id;
			Filt = filter;
			Direction = inverse;
			Count = count;
			State = EventRequestState.Created;
			_created = DateTime.Now;
		}

		public void SetState(EventRequestState state)
		{
			// No message block is attached, so Messages in the event arguments is null.
			SetState(state, null);
		}

		public void SetState(EventRequestState state, List<EventRec> list)
		{
			// Handlers run while the lock is held, so a handler that blocks delays any other
			// SetState call on this request.
			lock (this)
			{
				State = state;
				if (RequestStateChanged != null)
					RequestStateChanged(new RequestCompletedEventArgs(this, list, state));
				// Checked after raising, so subscribers still receive the Removed or Completed
				// notification before they are cleared.
				if (State == EventRequestState.Removed || State == EventRequestState.Completed)
					RequestStateChanged = null;
			}
		}

		public override string ToString()
		{
			return State + " " + _created;
		}
	}

	///<summary>Аргументы для события RequestCompleted</summary>
	public class RequestCompletedEventArgs : EventArgs
	{
		///<summary>Текущий запрос</summary>
		public EventRequest Request { get; set; }

		///<summary>Уже прочитанный блок данных</summary>
		public IList<EventRec> Messages { get; private set; }

		///<summary>Состояние запроса(завершен/заменен/ошибка)</summary>
		public EventRequestState RequestState { get; set; }

		///<summary>Конструктор</summary>
		/// <param name="request">Запрос</param>
		/// <param name="messages">Прочитанный блок данных</param>
		/// <param name="state">Состояние запроса</param>
		public RequestCompletedEventArgs(EventRequest request, IList<EventRec> messages, EventRequestState state)
		{
			Request = request;
			Messages = messages;
			RequestState = state;
		}
	}
}
