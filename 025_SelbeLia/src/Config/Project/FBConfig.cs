/*
 * Stores one function block's saved state as text, keyed by item id. A COM object is saved through
 * SaveLoadUtils to bytes and kept as a hex string via StreamHolder, and any other object goes
 * through PersistStreamWorker's string form. LoadConfig picks its path by the target's type, so
 * the target must be the same kind of object that was saved.
 */
using AlvaVio.Library.Persistence;

namespace SelbeLia.Config.Project
{
	public class FBConfig
	{
		public int ItemID;
		public string Data;

		public FBConfig()
		{
		}

		public FBConfig(int itemID, object fb)
		{
			ItemID = itemID;
			if (fb.GetType().IsCOMObject)
			{
				byte[] ret = SelbeLia.Interop.SaveLoadUtils.SaveControl(fb);
				 StreamHolder holder = new StreamHolder(ret);
				 this.Data = holder.HexString;

			}
			else
			{
				PersistStreamWorker worker = PersistStreamWorker.GetWorkerForObject(fb);
				this.Data = worker.SaveToString();
				
			}

		}

		public void LoadConfig(object fb)
		{
			if (fb.GetType().IsCOMObject)
			{
				System.IO.Stream s = new StreamHolder(this.Data).Stream;
				SelbeLia.Interop.SaveLoadUtils.LoadControl(s, fb);
			}
			else
			{
				var worker = PersistStreamWorker.GetWorkerForObject(fb);
				worker.LoadObjectFromString(this.Data);
			}
		}
	}
}
