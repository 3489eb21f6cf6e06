/*
 * Stand-alone ICycleStatistic for a plain thread. It reports only the given name and that thread's
 * stack trace; every numeric value is zero, the text values are empty, and Reset has nothing to
 * clear.
 */
namespace SelbeLia.Cycles
{
	#region Using Directives

	using System.Threading;

	using AlvaVio.Library;

	#endregion

	public class GeneralThreadStatistic : ICycleStatistic
	{
		public GeneralThreadStatistic(Thread thread, string name)
		{
			this.Thread = thread;
			this.Description = name;
		}

		#region ICycleStatistic

		public string Description { get; }

		public double Period => 0;

		public double Average => 0;

		public double Min => 0;

		public double Max => 0;

		public string WorkTime => string.Empty;

		public string CurrentOperation => string.Empty;

		public double BusyTime => 0;

		public long Count => 0L;

		public Thread Thread { get; }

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
			//ignore
		}
		#endregion
	}
}
