/*
 * Reads events from the alarm manager's cache rather than an archive. Each Next call converts the
 * stored filter data to COM filters, asks the alarm manager for up to celt matching events for one
 * tree item, wraps them as EventRec and releases the COM filters. No read position is kept between
 * calls, so Skip and Reset have nothing to change.
 */
using System.Collections.Generic;
using SelbeLia.Common;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Events;
using SelbeLia.Interfaces;

namespace SelbeLia.Archive.Events.Reading
{
	public partial class EventCacheEnumerator : EventEnumeratorBase
	{
		ITreeItemHlp _item;
		EventFilterData _filter;
		EventFilterData _excludefilter;
		bool _inverse;
		AlarmManagerHlp _alarmManager;

		public static EventCacheEnumerator New(ITreeItemHlp item, EventFilterData filter, EventFilterData excludefilter, bool inverse, AlarmManagerHlp alarmManager)
		{
			var result = new EventCacheEnumerator();
			result.Init(item, filter, excludefilter, inverse, alarmManager);
			return result;
		}

		public override IProjectHlp Project { get; protected set; }

		void Init(ITreeItemHlp item, EventFilterData filter, EventFilterData excludefilter, bool inverse, AlarmManagerHlp alarmManager)
		{
			_item = item;
			_filter = filter;
			_excludefilter = excludefilter;
			_inverse = inverse;
			_alarmManager = alarmManager;
		}

		public override List<EventRec> Next(int celt)
		{
			List<EventRec> result = new List<EventRec>();
			// Without an alarm manager every read yields an empty list.
			if (_alarmManager == null) return result;

			// Default filter used when no include filter was given; in that case it is not passed
			// to DisposeComFilter.
			EVENT_FILTER filter = new EVENT_FILTER();
			EVENT_FILTER excludefilter = null;

			try
			{
				if (_filter != null)
					filter = _filter.GetCachedComFilter();
				if (_excludefilter != null)
					excludefilter = _excludefilter.ToCom();

				// At most celt events are requested; _inverse and the exclude filter are passed
				// through as given.
				var alarms = _alarmManager.SelectCacheEvents(_item, filter, excludefilter, _inverse, (uint)celt);

				for (int i = 0; i < alarms.Count; i++)
					result.Add(EventRec.New(alarms[i], SelbeLiaHlp.Instance.CurrentProject));

				return result;
			}
			finally
			{
				// Runs even when selection throws, so any COM filters built above are released
				// either way.
				if (_filter != null)
					_filter.DisposeComFilter(filter);
				if (_excludefilter != null)
					_excludefilter.DisposeComFilter(excludefilter);
			}
		}

		public override void Skip(int celt)
		{
		}

		public override void Reset()
		{
		}
	}
}
