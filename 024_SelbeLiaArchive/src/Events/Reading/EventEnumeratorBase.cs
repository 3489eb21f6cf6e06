using System.Collections.Generic;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Events;
using AlvaVio.Library.Statistics;

namespace SelbeLia.Archive.Events.Reading
{
	public abstract class EventEnumeratorBase
	{
		public abstract IProjectHlp Project { get; protected set; }

		public abstract List<EventRec> Next(int celt);

		public abstract void Skip(int celt);

		public abstract void Reset();
	}

	/// <summary>
	/// Reader of one archive source; it keeps a one-event lookahead in Current for the merge.
	/// </summary>
	public abstract class OneSourceEnumeratorBase
	{
		EventRec _current;

		#region Statistic

		PeriodCounter _statistic;
		#endregion

		protected abstract List<EventRec> NextInternal(int celt);

		public abstract void Skip(int celt);

		public abstract void Reset();

		protected OneSourceEnumeratorBase()
		{
		}

		/// <summary>
		/// Текущая запись
		/// </summary>
		public EventRec Current
		{
			get { return _current; }
		}

		/// <summary>
		/// Reads one event ahead; Current becomes null once the source is exhausted, which the
		/// merge treats as finished.
		/// </summary>
		public void SetCurrentToNextEvent()
		{
			var latestRecords = Next(1);
			_current = latestRecords.Count > 0 ? latestRecords[0] : null;
		}

		#region Others
		protected void Init(PeriodCounter statistic)
		{
			_statistic = statistic;
		}

		#endregion

		/// <summary>
		/// Чтение блока данных
		/// </summary>
		/// <param name="celt">Количество записей в блоке данных</param>
		/// <returns>Прочитанный блок данных</returns>
		public List<EventRec> Next(int celt)
		{
			// Stays 0 if NextInternal throws, so failed reads are recorded with no records.
			int readCount = 0;
			try
			{
				if (_statistic != null)
					_statistic.OnBegin();
				var list = NextInternal(celt);
				readCount = list.Count;
				return list;
			}
			finally
			{
				if (_statistic != null)
					_statistic.OnEnd(readCount);
			}
		}

		/// <summary>
		/// Проверка необходимости добавления нового хоста в список хостов реадера
		/// </summary>
		/// <param name="archive">Элемент дерева с которого пришли данные</param>
		public virtual void AddHostTreeItemIfNeed(ITreeItemHlp archive)
		{

		}
	}
}
