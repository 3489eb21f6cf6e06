using System.Runtime.InteropServices;

namespace AlvaVio.Library.Statistics
{
	/// <summary>
	/// Contains functions for measuring short time intervals in milliseconds.
	/// </summary>
	public class FastTimer
	{
		/// <summary>
		/// Ticks from GetTickCount in milliseconds; the uint result wraps roughly every 49.7 days.
		/// </summary>
		private long startTime;
		private long stopTime;
		
		/// <summary>
		/// Initializes a new timer instance.
		/// </summary>
		public FastTimer()
		{
			this.startTime = 0;
			this.stopTime = 0;
		}
		
		private bool _started;
		
		/// <summary>
		/// Starts interval measuring.
		/// </summary>
		public void Start()
		{
			// Stop only clears this flag; stopTime is never set from the tick count here.
			_started = true;
			this.startTime = GetTickCount();
			this.stopTime = 0;
		}
		
		/// <summary>
		/// Stops interval measuring.
		/// </summary>
		public void Stop()
		{
			if (_started)
			{
				_started = false;
			}
		}
		
		/// <summary>
		/// Retrieves the number of milliseconds that have elapsed since the system started. 
		/// </summary>
		/// <returns>Number of milliseconds that have elapsed since the system started.</returns>
		[ DllImport( "Kernel32.dll" ) ]
		private static extern uint GetTickCount();
	}
}
