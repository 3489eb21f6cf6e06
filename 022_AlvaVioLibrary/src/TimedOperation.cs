/*
 * Runs an operation at most once per period when polled through FireIfNeed, so the caller must
 * call it regularly.
 */
using System;
using System.Threading;

namespace AlvaVio.Library
{
	public class TimedOperation
	{
		private readonly TimeSpan _period;
		private readonly ThreadStart _operation;
		
		private DateTime _lastFire;
		
		public TimedOperation(TimeSpan period, ThreadStart operation)
		{
			_period = period;
			_operation = operation;
			_lastFire = DateTime.UtcNow;
		}

		public TimedOperation(TimeSpan period, ThreadStart operation, bool fireOnFirstCheck)
			: this(period, operation)
		{
			if (fireOnFirstCheck)
			{
				// MinValue makes the elapsed time exceed any non-zero period, so the first check
				// fires.
				_lastFire = DateTime.MinValue;
			}
		}
		
		public void FireIfNeed()
		{
			if (_period == TimeSpan.Zero)
			{
				/* Интервал таймера не установлен */
				return;
			}
			
			if ((DateTime.UtcNow - _lastFire) > _period)
			{
				_lastFire = DateTime.UtcNow;
				_operation();
			}
		}
	}
}
