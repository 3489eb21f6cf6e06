using System;
using System.Collections.Generic;
using System.Linq;

namespace AlvaVio.Library.Types
{
    /// <summary>
    /// Упорядоченные непересекающиеся интервалы времени, из которых вычитаются прочитанные
    /// (например, еще не прочитанная часть запроса).
    /// </summary>
    public class IntervalsList
    {
        private readonly List<Interval> _intervals = new List<Interval>();

        public IntervalsList()
        {
        }

        public IntervalsList(Interval interval)
        {
            if (!interval.IsEmptyInterval)
                _intervals.Add(interval);
        }

        public List<Interval> Intervals
        {
            get { return _intervals; }
        }

        public bool IsEmpty
        {
            get { return _intervals.Count == 0; }
        }

        /// <summary>
        /// Начало первого интервала (у пустого списка - DateTime.MaxValue).
        /// </summary>
        public DateTime Start
        {
            get { return IsEmpty ? DateTime.MaxValue : _intervals[0].Start; }
        }

        /// <summary>
        /// Конец последнего интервала (у пустого списка - DateTime.MinValue).
        /// </summary>
        public DateTime End
        {
            get { return IsEmpty ? DateTime.MinValue : _intervals[_intervals.Count - 1].End; }
        }

        public bool Includes(DateTime time)
        {
            return _intervals.Any(interval => interval.Includes(time));
        }

        /// <summary>
        /// Вычитает interval: пересеченные интервалы обрезаются или делятся на два; границы
        /// вычитаемого интервала остаются в соседних частях.
        /// </summary>
        public void Exclude(Interval interval)
        {
            if (interval.IsEmptyInterval)
                return;
            for (var i = _intervals.Count - 1; i >= 0; i--)
            {
                var current = _intervals[i];
                if (!current.Intersect(interval))
                    continue;
                _intervals.RemoveAt(i);
                if (interval.End < current.End)
                    _intervals.Insert(i, new Interval(interval.End, current.End));
                if (current.Start < interval.Start)
                    _intervals.Insert(i, new Interval(current.Start, interval.Start));
            }
        }

        public string FullString
        {
            get { return "{" + string.Join("; ", _intervals) + "}"; }
        }

        public override string ToString()
        {
            return FullString;
        }
    }
}
