/*
 * Wraps a COM cycle object so the rest of the program can read its settings and scan statistics,
 * register function blocks, queue tasks and drive data exchange. Design-time members go through
 * ICycle and runtime members through ICycleRT. ICycleRT is obtained with a soft cast and is null
 * when the object does not implement it, so the members that use CycleRT then throw
 * NullReferenceException. As an IWorker, the helper lets a scheduler run the object's pending
 * tasks through IWorkerObject.
 */
using SelbeLia.Cycles;
using SelbeLia.Interfaces;
using SelbeLia.RT;
using SelbeLiaLib;
using System.Runtime.InteropServices;

namespace SelbeLia.Hlp
{

    public class CycleHlp : IWorker
    {
        public CycleHlp(object cycle)
        {
            // A hard cast: an object that is not an ICycle throws InvalidCastException here.
            Cycle = (ICycle)cycle;
        }

        public ICycle Cycle { get; }
        public IWorkerObject WorkerObject => (IWorkerObject)Cycle;

        public ICycleRT CycleRT => Cycle as ICycleRT;
        public ScanManagerHlp ScanManager => RTManager.Instance.ScanManager;

        public ProxyManagerHlp[] CreatedProxies
        {
            get
            {
                // The native call writes the address of a buffer of int proxy indexes into this
                // one-element array, which is pinned so its address stays fixed during the call.
                var proxyPtrs = new nint[1];
                var gcHandle = GCHandle.Alloc(proxyPtrs, GCHandleType.Pinned);
                CycleRT.GetProxyIndexes(out int length, gcHandle.AddrOfPinnedObject());
                var currentPosition = proxyPtrs[0];
                gcHandle.Free();
                ProxyManagerHlp[] proxyManagerHlps = new ProxyManagerHlp[length];
                for (int i = 0; i < length; i++)
                {
                    // Reads the indexes one at a time, moving the pointer by the size of an int;
                    // with length 3 and a buffer at p, the reads come from p, p+4 and p+8.
                    var currentPos = (int)Marshal.PtrToStructure(currentPosition, typeof(int));
                    currentPosition += Marshal.SizeOf(typeof(int));
                    CycleRT.GetProxy(currentPos, out ProxyManager proxyManager);
                    proxyManagerHlps[i] = new ProxyManagerHlp(proxyManager);
                }
                // The index buffer is released with the COM task allocator after all indexes have
                // been read.
                Marshal.FreeCoTaskMem(proxyPtrs[0]);
                return proxyManagerHlps;
            }
        }

        public int CycleID { get => Cycle.CycleID; set => Cycle.CycleID = value; }
        public string Name { get => Cycle.Name; set => Cycle.Name = value; }
        /// <summary>
        /// The setter narrows to int, keeping only the low 32 bits of a larger value.
        /// </summary>
        public long ObjectStateId { get => CycleRT.ObjectStateId; set => CycleRT.ObjectStateId = (int)value; }
        public bool UseMultipleCycles { get => CycleRT.UseMultipleCycles; set => CycleRT.UseMultipleCycles = value; }
        public int Period { get => Cycle.Period; set => Cycle.Period = value; }
        /// <summary>
        /// Average, Min and Max each make their own GetScanInfo call, so the three values may come
        /// from different moments.
        /// </summary>
        public uint Average { get { Cycle.GetScanInfo(out uint avg, out uint min, out uint max); return avg; } }
        public uint Min { get { Cycle.GetScanInfo(out uint avg, out uint min, out uint max); return min; } }
        public uint Max { get { Cycle.GetScanInfo(out uint avg, out uint min, out uint max); return max; } }

        public override string ToString()
        {
            return Name;
        }

        #region Derived

        public object GetFB(int indexInCycle)
        {
            return Cycle.Item(indexInCycle);
        }
        public object GetFB(long stateID, int indexInCycle)
        {
            return Cycle.GetItem((int)stateID, indexInCycle);
        }

        public double GetStatisticValue(ECycleStatIndex statIndex)
        {
            return Cycle.GetStatisticValue(statIndex);
        }

        public double GetFBStatisticValue(int fb, ECycleStatIndex statIndex)
        {
            return Cycle.GetFBStatisticValue(fb, statIndex);
        }

        public void DeletePreValueTasks()
        {
            CycleRT.DeletePreValueTasks();
        }
        public void Update(int indexInCycle, bool ignorePeriod)
        {
            CycleRT.Update(indexInCycle, ignorePeriod ? 1 : 0);
        }
        public void NewRequest(int indexInCycle, RequestType requestType, long objectStateId = -1)
        {
            CycleRT.NewRequest(indexInCycle, requestType, (int)objectStateId);
        }

        public ITask CreateTask(string pinName, PinValue value)
        {
            var task = CycleRT.CreateTask();
            task.PinName = pinName;
            // The value's time is converted to local time before it is assigned together with the
            // quality code.
            task.put_AssignValueEx(value.Value, value.Time.ToLocalTime(), value.Quality.Code);           
            return task;
        }
        public void AddTask(ITask task, int index, bool permanent = false, bool afterFB = false)
        {
            CycleRT.AddTask(index, permanent ? 1 : 0, afterFB ? 1 : 0, task);
        }

        public int RegisterFB(object fb, string name, int interleaving = 1, bool ignorePeriod = false)
        {
            // Registers with a fixed 0 argument, then applies interleaving and the ignore-period
            // flag to the index it got back, which is also the return value.
            CycleRT.RegisterFB(fb, name, 0, out int indexInCycle);
            CycleRT.SetFBScan(indexInCycle, interleaving, ignorePeriod ? 1 : 0);
            return indexInCycle;
        }
        public void UnregisterFB(string name)
        {
            CycleRT.UnregisterFB(name);
        }

        public void ReceiveData()
        {
            CycleRT.ReceiveData();
        }
        public void SendData()
        {
            CycleRT.SendData();
        }

        #endregion Derived

        /// <summary>
        /// Runs at most one pending task per call. A next-task time of zero from HasNextTask means
        /// a task is ready; the return value tells the caller whether any work was done.
        /// </summary>
        bool IWorker.Update()
        {
            var wo = this.WorkerObject;
            uint lPeriod;
            wo.HasNextTask(out lPeriod);
            if (lPeriod == 0)
            {
                wo.ExecuteTask();
                return true;
            }
            return false;
        }
    }
}
