/*
 * RTCycle variant whose workers can be added while it runs. AddWorker skips the base class's state
 * check and raises a change flag. At the start of each pass, the work thread's UpdateWorkersLists
 * hook swaps in fresh array copies of both lists, but only when that flag is set.
 */
namespace SelbeLia.Cycles
{
	#region Using Directives

	using System;
	using System.Linq;

	using AlvaVio.Library;

	using SelbeLiaLib;

	#endregion

	/// <summary>
	/// RTCycle.ReportException never forwards this exception to the project's error tracer. It is
	/// also dropped entirely once the worker already has a recorded error.
	/// </summary>
	public class RepeatLastErrorException : Exception {}

	public class DynamicRTCycle : RTCycle
	{
		#region ctor
		public DynamicRTCycle(TimeSpan period, TimeSpan pause, string description)
			: base(period, pause, description)
		{ }

		public DynamicRTCycle(string description)
			: base(description)
		{ }
		#endregion

		#region private fields
		/// <summary>
		/// Volatile, so the work thread can see a set flag without taking the lock on passes where
		/// nothing changed.
		/// </summary>
		private volatile bool _workersListChanged;
		#endregion

		#region methods
		public override void AddWorker(IWorker worker)
		{
			lock (this._workersChangingSyncObj)
			{
				if (worker is IConditionalWorker)
				{
					this._conditionalWorkers.Add(worker);
				}
				else
				{
					this._workers.Add(worker);
				}
				this._workersListChanged = true;
			}
		}
		
		protected override void UpdateWorkersLists(ref IWorker[] workers, ref IWorker[] conditionalWorkers)
		{
			// Checked outside the lock. AddWorker sets the flag inside the same lock that guards
			// the copy and the reset, so no addition is lost.
			if (!this._workersListChanged)
			{
				return;
			}

			lock (this._workersChangingSyncObj)
			{
				workers = this._workers.ToArray();
				conditionalWorkers = this._conditionalWorkers.ToArray();
				this._workersListChanged = false;
			}
		}
		#endregion
	}

}
