/*
 * Accumulates timing statistics for one RTCycle. The cycle's work thread calls SetCycleSpan after
 * every pass, and that call updates the count, the minimum, the maximum and two running averages
 * under a lock on the instance. Reset clears the same fields under the same lock. The
 * ICycleStatistic getters read the fields without locking and round them to two decimals through
 * Format. Description, CurrentOperation, BusyTime and Thread are read live from the owning cycle.
 */
namespace SelbeLia.Cycles
{
	#region Using Directives

	using System;
	using System.Threading;

	using AlvaVio.Library;

	#endregion

	public class CycleStatistic : ICycleStatistic
	{
		#region Private members

		private readonly RTCycle _cycle;
		private double _min;
		private double _max;
		private double _average;
		private long _count;
		/// <summary>
		/// Makes the first sample after construction or Reset seed both _min and _max; otherwise
		/// their zero start values would win the comparisons.
		/// </summary>
		private bool _firstData = true;
		private double _realAverage;
		private double _last;

		#endregion

		#region Constructors

		public CycleStatistic(RTCycle cycle)
		{
			this._cycle = cycle;
		}

		#endregion

		#region Internal methods

		internal static double Format(double value)
		{
			return Math.Round(value, 2);
		}

		#endregion

		#region Overrides

		public override string ToString()
		{
			return this._cycle.Description;
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Добавление данных о выполнении цикла
		/// </summary>
		/// <param name="timeSpan">Длительность цикла</param>
		/// <param name="realSpan">Фактическое время выполнения</param>
		public void SetCycleSpan(TimeSpan timeSpan, TimeSpan realSpan)
		{
			lock (this)
			{
				this._count++;

				double value = timeSpan.TotalMilliseconds;
				if (value < this._min || this._firstData)
				{
					this._min = value;
				}

				if (value > this._max || this._firstData)
				{
					this._max = value;
				}

				if (this._firstData)
				{
					this._firstData = false;
				}
				// Incremental mean, with _count already incremented. For example, an average of 10
				// over 2 samples plus a new value of 16 gives (10*2+16)/3 = 12.
				this._average = (this._average * (this._count - 1) + value) / this._count;

				// _min, _max and _average track timeSpan, which RTCycle passes as work time plus
				// the following wait. _last and _realAverage track the measured work time alone.
				this._last = realSpan.TotalMilliseconds;
				this._realAverage = (this._realAverage * (this._count - 1) + _last) / this._count;
			}
		}

		#endregion

		#region ICycleStatistic

		public string Description
		{
			get { return this._cycle.Description; }
		}

		public double Period
		{
			get { return Format(this._cycle.Period.TotalMilliseconds); }
		}

		public double Average
		{
			get { return Format(this._average); }
		}

		public double Min
		{
			get { return Format(this._min); }
		}

		public double Max
		{
			get { return Format(this._max); }
		}

		public string WorkTime
		{
			get
			{
				// Shown as "average/last" of the real work time, each part rounded to two
				// decimals.
				return $"{Format(this._realAverage)}/{Format(this._last)}";
			}
		}

		public string CurrentOperation
		{
			get { return this._cycle.CurrentOperation; }
		}

		public double BusyTime
		{
			// In seconds, while the other values are in milliseconds. RTCycle refreshes
			// LastAliveTime before each worker and after each pass, so this grows while a worker
			// is blocked. It also keeps growing after the cycle stops.
			get { return Format((DateTime.UtcNow - this._cycle.LastAliveTime).TotalSeconds); }
		}

		public long Count
		{
			get { return this._count; }
		}

		public Thread Thread { get { return this._cycle.Thread; } }

		public string StackTrace
		{
			get
			{
				return ProcessHlp.GetThreadStack(this.Thread);
			}
		}
		#endregion

		#region IStatistic

		public void Reset()
		{
			lock (this)
			{
				this._min = 0;
				this._max = 0;
				this._average = 0; ;
				this._count = 0;

				// Re-arming the flag lets the next sample seed min and max again.
				this._firstData = true;

				this._realAverage = 0;
				this._last = 0;
			}
		}

		#endregion
	}
}
