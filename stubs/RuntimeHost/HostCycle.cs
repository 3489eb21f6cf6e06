// Stand-in for a native calculation cycle of the runtime (ICycle, ICycleRT, IWorkerObject): the function
// blocks registered in it are told their cycle and index (ITimerUser), ask for a calculation with
// ICycleRT.Update, and the cycle's worker calculates them (IFastFBInternal.FastUpdateData) when it is
// ticked. The native runtime ticks its cycles on its own threads; here a runtime cycle of the support
// layer ticks it through CycleHlp, as it ticks the data archive cycle.
using System;
using System.Collections.Generic;
using SelbeLia.Interfaces;
using SelbeLiaLib;

namespace RuntimeHost.StandIn
{
    public class HostCycle : ICycle, ICycleRT, IWorkerObject
    {
        private readonly List<object> _fbs = new List<object>();
        private readonly List<string> _fbNames = new List<string>();
        private readonly Queue<int> _pending = new Queue<int>();
        private int _wave;

        public HostCycle(string name, int period)
        {
            Name = name;
            Period = period;
        }

        public string Name { get; set; }
        public int Period { get; set; }
        public int CycleID { get; set; }

        /// <summary>How many function block calculations the cycle has run.</summary>
        public int Calculations { get; private set; }

        public int Register(object fb, string longName)
        {
            lock (_fbs)
            {
                _fbs.Add(fb);
                _fbNames.Add(longName);
                var index = _fbs.Count - 1;
                if (fb is ITimerUser timerUser)
                {
                    timerUser.Cycle = this;
                    timerUser.IndexInCycle = index;
                }
                return index;
            }
        }

        private bool HasPending
        {
            get { lock (_pending) return _pending.Count > 0; }
        }

        string ICycle.Name { get => Name; set => Name = value; }
        int ICycle.Period { get => Period; set => Period = value; }
        int ICycle.CycleID { get => CycleID; set => CycleID = value; }
        int ICycle.Count { get { lock (_fbs) return _fbs.Count; } }
        object ICycle.Item(int nIndex) { lock (_fbs) return _fbs[nIndex]; }

        void ICycleRT.RegisterFB(object pUnkFB, string wszLongName, int bWriteLog, out int pnFB) => pnFB = Register(pUnkFB, wszLongName);

        // Every registered block is calculated on request only: the scan settings change nothing here.
        void ICycleRT.SetFBScan(int nFB, int nInterleaving, int bIgnorePeriod) { }

        void ICycleRT.Update(int nFB, int bIgnorePeriod)
        {
            lock (_pending)
            {
                if (!_pending.Contains(nFB))
                    _pending.Enqueue(nFB);
            }
        }

        void ICycleRT.UnregisterFB(string bstrLongName)
        {
            lock (_fbs)
            {
                var index = _fbNames.IndexOf(bstrLongName);
                if (index >= 0)
                    _fbs[index] = null;
            }
        }

        string IWorkerObject.CurrentTaskDescr => Name;

        void IWorkerObject.HasNextTask(out uint pdwNextTime) => pdwNextTime = HasPending ? 0 : (uint)Period;

        // Calculates the blocks that asked for it since the last tick, each once.
        void IWorkerObject.ExecuteTask()
        {
            int[] indexes;
            lock (_pending)
            {
                indexes = _pending.ToArray();
                _pending.Clear();
            }
            _wave++;
            foreach (var index in indexes)
            {
                object fb;
                lock (_fbs) fb = _fbs[index];
                if (fb is IFastFBInternal fastFB)
                {
                    fastFB.FastUpdateData(index, _wave);
                    Calculations++;
                }
            }
        }

        #region Not called on the host's paths
        object ICycle.ScanManager { get => throw StandIn.NotCalled(); set => throw StandIn.NotCalled(); }
        int ICycle.CanIgnorePeriod { set => throw StandIn.NotCalled(); }
        bool ICycle.ScanInSlave { get => throw StandIn.NotCalled(); set => throw StandIn.NotCalled(); }
        void ICycle.GetFBScanInfo(int nFB, out uint pdwAverage, out uint pdwMin, out uint pdwMax) => throw StandIn.NotCalled();
        void ICycle.GetScanInfo(out uint pdwAverage, out uint pdwMin, out uint pdwMax) => throw StandIn.NotCalled();
        string ICycle.GetFBLongName(int nFB) => throw StandIn.NotCalled();
        double ICycle.GetStatisticValue(ECycleStatIndex statIndex) => throw StandIn.NotCalled();
        object ICycle.GetItem(int nStateId, int nIndex) => throw StandIn.NotCalled();
        double ICycle.GetFBStatisticValue(int nFB, ECycleStatIndex statIndex) => throw StandIn.NotCalled();
        int ICycleRT.Iteration { get => throw StandIn.NotCalled(); }
        int ICycleRT.ObjectStateId { get => throw StandIn.NotCalled(); set => throw StandIn.NotCalled(); }
        uint ICycleRT.ElapsedTaktEnd { set => throw StandIn.NotCalled(); }
        bool ICycleRT.UseMultipleCycles { get => throw StandIn.NotCalled(); set => throw StandIn.NotCalled(); }
        object ICycleRT.OcOneObjectManager { get => throw StandIn.NotCalled(); }
        int ICycleRT.CurFB { get => throw StandIn.NotCalled(); set => throw StandIn.NotCalled(); }
        void ICycleRT.NewRequest(int nFB, RequestType rtRequestType, int nObjectStateId) => throw StandIn.NotCalled();
        void ICycleRT.GetProxy(int nIndex, out ProxyManager ppProxy) => throw StandIn.NotCalled();
        void ICycleRT.LockFB(int nFB, int bLock, int bLockReceiving, int bLockSending) => throw StandIn.NotCalled();
        void ICycleRT.UpdatePins(object pUnk) => throw StandIn.NotCalled();
        void ICycleRT.AddTask(int lFB, int bPermanent, int bAfterFB, object pUnkTask) => throw StandIn.NotCalled();
        void ICycleRT.GetProxyIndexes(out int plCount, IntPtr pplIndexes) => throw StandIn.NotCalled();
        void ICycleRT.DeletePreValueTasks() => throw StandIn.NotCalled();
        task ICycleRT.CreateTask() => throw StandIn.NotCalled();
        void ICycleRT.SetFBScanCondition(int nFB, string bstrCondition, object pUnkTreeObject) => throw StandIn.NotCalled();
        void ICycleRT.SetFBScanConditionEdge(int nFB, string bstrConditionEdge, object pUnkTreeObject) => throw StandIn.NotCalled();
        void ICycleRT.SetCycleProcessor(object pUnkCycleProcessor, uint dwStateMask) => throw StandIn.NotCalled();
        void ICycleRT.put_OcOneObjectManager(object newVal) => throw StandIn.NotCalled();
        void ICycleRT.ReceiveData() => throw StandIn.NotCalled();
        void ICycleRT.SendData() => throw StandIn.NotCalled();
        void IWorkerObject.GetPerfomance(out uint pdwPerfomance) => throw StandIn.NotCalled();
        void IWorkerObject.OnTaskTerminate() => throw StandIn.NotCalled();
        void IWorkerObject.InitWorker(object pUnkOwner) => throw StandIn.NotCalled();
        void IWorkerObject.DestroyWorker() => throw StandIn.NotCalled();
        void IWorkerObject.OnSuspendedStateChanged(bool bSuspended, bool bRuntimeStarted) => throw StandIn.NotCalled();
        #endregion
    }
}
