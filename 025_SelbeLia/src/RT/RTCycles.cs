/*
 * Owns the runtime's periodic RTCycle objects, keyed by id, and the BackgroundWorker instances
 * registered while it runs, and drives their lifecycle. Cycles can only be added before Start.
 * Start sets the Master and Slave conditions on every cycle, subscribes to RTManager's role-change
 * events and then starts each cycle. Stop snapshots the registered background workers into a copy
 * list, asks every cycle and worker to stop, waits briefly and shows a shutdown window if threads
 * are still alive. TryToStopThreads, AliveThreadCount, CyclesCount and Terminate work from that
 * snapshot, and each cycle's statistic is merged into one shared CyclesStatistic.
 */
using System;
using System.Collections.Generic;
using AlvaVio.Library;
using SelbeLia.Cycles;
using SelbeLia.Hlp;

namespace SelbeLia.RT {
    public class RTCycles
    {
        /// <summary>
        /// Keyed by the caller's id, or by the cycle's Description in the one-argument AddCycle.
        /// Dictionary.Add throws on a duplicate key, so two cycles with the same description need
        /// explicit ids.
        /// </summary>
        Dictionary<string, RTCycle> _cycles = new Dictionary<string, RTCycle>();
        CyclesStatistic _statistic = new CyclesStatistic();
        /// <summary>
        /// Filled only by Stop, copied from _backgroundWorkers under its lock. Later Add or Remove
        /// calls don't touch it, and before Stop it is empty, so the counters then see cycles only.
        /// </summary>
        List<BackgroundWorker> _copyOfBackgroundWorkers = new List<BackgroundWorker>();
        /// <summary>
        /// Locked on itself because workers register and unregister from other threads.
        /// </summary>
        List<BackgroundWorker> _backgroundWorkers = new List<BackgroundWorker>();


        /// <summary>
        /// _started makes AddCycle throw after Start, and _stoping makes AddBackgroundWorker throw
        /// after Stop; neither flag is reset in this class.
        /// </summary>
        bool _started;
        bool _stoping;

        public void AddCycle(RTCycle cycle)
        {
            AddCycle(cycle ,cycle.Description);
        }

        public void AddCycle(RTCycle cycle, string id)
        {
            if (_started)
            {
                throw new Exception("Не возможно добавление нового цикла: система переведена в runtime");
            }
            _cycles.Add(id ,cycle);
            // Runs only after the dictionary insert succeeds, so a duplicate id leaves the
            // statistics unchanged.
            Statistic.AddStatistic(cycle.Statistic);
        }

        public RTCycle GetCycle(string id)
        {
            // The dictionary indexer throws KeyNotFoundException for an unknown id.
            return _cycles[id];
        }

        public RTCycle AddNewCycle(TimeSpan period, TimeSpan pause, string description, string id)
        {
            RTCycle cycle = new RTCycle(period ,pause ,description);
            AddCycle(cycle ,id);
            return cycle;
        }
        
        public RTCycle AddNewCycle(TimeSpan period, TimeSpan pause, string description, string id, IWorker worker)
        {
            RTCycle cycle = new RTCycle(period, pause, description);
            cycle.AddWorker(worker);
            AddCycle(cycle, id);
            return cycle;
        }

        public RTCycle AddNewCycle(string description, string id)
        {
            RTCycle cycle = new RTCycle(description);
            AddCycle(cycle ,id);
            return cycle;
        }

        public void AddBackgroundWorker(BackgroundWorker worker)
        {
            // Refused once Stop has begun, since Stop copies the list only once and a later worker
            // would be neither stopped nor counted.
            if(_stoping){
                throw new Exception("Не могу запустить операцию т.к. инициировано завершение исполнения");
            }
            lock(_backgroundWorkers){
                _backgroundWorkers.Add(worker);
            }
        }

        public void RemoveBackgroundWorker(BackgroundWorker worker)
        {
            lock (_backgroundWorkers)
            {
                _backgroundWorkers.Remove(worker);
            }
        }


        public void Start()
        {
            _started = true;
            if(RTManager.HasInstance){
                var project = RTManager.Instance.Project;
                TimedTrace.WriteTimed(String.Format("Started Project={0} NetTrace={1} Trace={2}" ,project.Name ,project.ScanManager.NetTraceEnabled ,project.ScanManager.TraceEnabled));
                _statistic.ScanManager = project.ScanManager;
            }
            // Without an RTManager instance the cycles run as master; with MasterMode false the
            // cycles get Master=false and Slave=true.
            var state = !RTManager.HasInstance || RTManager.Instance.Project.ScanManager.MasterMode;
            UpdateConditionState(WorkerCondition.Master ,state);
            UpdateConditionState(WorkerCondition.Slave, !state);
            if (RTManager.HasInstance)
            {
                RTManager.Instance.ChangeToMaster += Instance_ChangeToMaster;
                RTManager.Instance.ChangeToSlave += Instance_ChangeToSlave;
            }
            // Cycles start only after their conditions are set, so none runs without a known role.
            foreach (RTCycle cycle in _cycles.Values)
            {
                cycle.Start();
            }
        }

        /// <summary>
        /// Asks each alive cycle to stop without waiting and lists it. It also lists snapshot
        /// workers that are still working on a live thread, and an empty array means nothing was
        /// left running.
        /// </summary>
        public string[] TryToStopThreads()
        {
            List<string> threads = new List<string>();
            foreach (RTCycle cycle in _cycles.Values)
            {
                if (cycle.IsAlive)
                {
                    cycle.StopAsynch();
                    threads.Add(cycle.ToString());
                }
            }

            foreach (var backgroundWorker in _copyOfBackgroundWorkers)
            {
                if (backgroundWorker.Working && backgroundWorker.ThreadAlive)
                {
                    threads.Add(backgroundWorker.Description);
                }
            }
            return threads.ToArray();
        }

        public int AliveThreadCount
        {
            get
            {
                int count = 0;
		        foreach (var worker in _copyOfBackgroundWorkers)
    			{
                    if (worker.Working && worker.ThreadAlive)
                    {
                        count++;
                    }
    			}
                foreach (RTCycle cycle in _cycles.Values)
                {
                    if (cycle.IsAlive)
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        public int CyclesCount
        {
            // Counts snapshot workers whether or not they still run, so this total includes
            // background workers only after Stop.
            get { return _cycles.Count + _copyOfBackgroundWorkers.Count; }
        }

        public CyclesStatistic Statistic
        {
            get { return _statistic; }
        }

        public IEnumerable<RTCycle> Cycles
        {
            get { return _cycles.Values; }
        }

        /// <summary>
        /// Forcibly ends the cycles that are still alive and calls Terminate on every snapshot
        /// worker, including ones that have already finished.
        /// </summary>
        public void Terminate()
        {
            foreach (RTCycle cycle in _cycles.Values)
            {
                if ((cycle).IsAlive)
                {
                    cycle.Terminate();
                }
            }
    		foreach (var worker in _copyOfBackgroundWorkers)
            {
                worker.Terminate();
            }
        }

        public void Stop()
        {
            // Cleared before shutdown; Start assigns it again when an RTManager instance exists.
            _statistic.ScanManager = null;
            TimedTrace.WriteTimed(String.Format("Stopped Project={0}",RTManager.HasInstance ? RTManager.Instance.Project.Name : ""));
            _stoping = true;
            lock (_backgroundWorkers)
            {
                _copyOfBackgroundWorkers.AddRange(_backgroundWorkers);
            }
            foreach (RTCycle cycle in _cycles.Values)
            {
                cycle.StopAsynch();
            }
			foreach (var worker in _copyOfBackgroundWorkers)
            {
                worker.Stop();
            }
            // Gives threads 500 ms to exit on their own before the alive count decides whether the
            // shutdown window is shown.
            System.Threading.Thread.Sleep(500);
            if (AliveThreadCount > 0 && RTManager.HasInstance)
            {
                var shutdownDialog = new ShutdownForm();
                // The window's owner is the main window handle when SelbeLiaHlp exists, otherwise
                // 0.
                shutdownDialog.ShowWindow(SelbeLiaHlp.HasInstance ? (int)SelbeLiaHlp.Instance.MainWindowHandle : 0, null);
                shutdownDialog.StopTimer();
                shutdownDialog.Dispose();
            }
        }

        void Instance_ChangeToSlave(object sender, EventArgs e)
        {
            UpdateConditionState(WorkerCondition.Master ,false);
            UpdateConditionState(WorkerCondition.Slave, true);
        }

        void Instance_ChangeToMaster(object sender, EventArgs e)
        {
            UpdateConditionState(WorkerCondition.Slave, false);
            UpdateConditionState(WorkerCondition.Master, true);
        }

        /// <summary>
        /// Sets one condition on every registered cycle; each role-change handler clears the old
        /// role before setting the new one.
        /// </summary>
        private void UpdateConditionState(WorkerCondition condition, bool state)
        {
            foreach (RTCycle cycle in _cycles.Values)
            {
                cycle.SetCondition(condition, state);
            }
        }

        /// <summary>
        /// Disposes only the cycles; background workers are not disposed here.
        /// </summary>
        public void Dispose()
        {
            foreach (RTCycle cycle in _cycles.Values)
            {
                cycle.Dispose();
            }
        }
    }
}
