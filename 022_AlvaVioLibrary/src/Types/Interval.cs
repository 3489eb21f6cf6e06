using System;

namespace AlvaVio.Library.Types
{
    /// <summary>
    /// Интервал времени [Start, End] (значимый тип: копия меняется независимо).
    /// Пустой интервал (Start больше End) первым Include принимает точку или интервал.
    /// </summary>
    [Serializable]
    public struct Interval
    {
        public static readonly Interval EmptyInterval = new Interval(DateTime.MaxValue, DateTime.MinValue);

        public Interval(DateTime start, DateTime end)
            : this()
        {
            Start = start;
            End = end;
        }

        /// <summary>
        /// Интервал из одной точки времени.
        /// </summary>
        public Interval(DateTime time)
            : this(time, time)
        {
        }

        public DateTime Start { get; set; }

        public DateTime End { get; set; }

        public bool IsEmptyInterval
        {
            get { return Start > End; }
        }

        public TimeSpan Length
        {
            get { return IsEmptyInterval ? TimeSpan.Zero : End - Start; }
        }

        /// <summary>
        /// Расширяет интервал до точки time.
        /// </summary>
        public void Include(DateTime time)
        {
            if (IsEmptyInterval)
            {
                Start = End = time;
                return;
            }
            if (time < Start)
                Start = time;
            if (time > End)
                End = time;
        }

        /// <summary>
        /// Расширяет интервал так, чтобы он покрывал и other.
        /// </summary>
        public void Include(Interval other)
        {
            if (other.IsEmptyInterval)
                return;
            Include(other.Start);
            Include(other.End);
        }

        /// <summary>
        /// Есть ли у интервалов общие точки (границы включаются).
        /// </summary>
        public bool Intersect(Interval other)
        {
            return !IsEmptyInterval && !other.IsEmptyInterval && Start <= other.End && other.Start <= End;
        }

        public bool Includes(DateTime time)
        {
            return Start <= time && time <= End;
        }

        public override string ToString()
        {
            if (IsEmptyInterval)
                return "[]";
            return Start.ToString("dd.MM.yyyy HH:mm:ss.fff") + " - " + End.ToString("dd.MM.yyyy HH:mm:ss.fff");
        }
    }
}
