/*
 * Wraps a progress-reporting long operation on the shared SelbeLiaHlp instance. Constructing it
 * starts the operation with a name and a total tick count, Tick calls pass progress on, and
 * Dispose stops it, so it fits a using block. Once stopped, Name and TotalTickCount read null and
 * 0.
 */
using System;
using SelbeLia.Hlp;

namespace SelbeLia.Common
{
	public class LongOperation:IDisposable
	{
		SelbeLia.Hlp.SelbeLiaHlp _msInstance;

		string _name;
		public string Name
		{
			get
			{
				return _name;
			}
		}

		int _totalTickCount = 0;
		public int TotalTickCount
		{
			get
			{
				return _totalTickCount;
			}
		}

		public LongOperation(string name, int totalTickCount)
		{
			_name = name;
			_totalTickCount = totalTickCount;
			_msInstance = SelbeLiaHlp.Instance;
			Start(name, totalTickCount);
		}	

		public void Tick(int tickCount)
		{
			_msInstance.LongOperationTick(tickCount);
		}

		public void Tick(string info, int tickCount)
		{
			_msInstance.LongOperationTick(info, tickCount);
		}	

		private void Start(string name, int totalTickCount)
		{
			_name = name;
			_totalTickCount = totalTickCount;
			_msInstance.StartLongOperation(name, totalTickCount);
		}

		private void Stop()
		{
			_name = null;
			_totalTickCount = 0;
			_msInstance.StopLongOperation();
		}

		#region IDisposable Members

		public void Dispose()
		{
			Stop();
			_msInstance = null;
		}

		#endregion
	}
}
