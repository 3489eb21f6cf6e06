/*
 * Runs a set of workers repeatedly on a dedicated thread, driven by a state machine whose
 * transitions are made under _stateChangingSyncObj. Start snapshots both worker lists and launches
 * WorkThread. On each pass, WorkThread updates every plain worker, then every conditional worker
 * whose flags overlap _condition, records timing in the CycleStatistic, and waits out the rest of
 * the period but at least Pause. StopAsynch ends the loop once every IWorkerWithControl allows it.
 * Terminate and Restart abort the thread from a helper thread, and Restart then starts a new one
 * after the old one signals its end or WaitForStopedBeforeRestart elapses. Three auto-reset events
 * wake the loop early, report a finished pass to WaitEndOfCurrentCycle, and report the old
 * thread's end to Restart.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using AlvaVio.Library;
using AlvaVio.Library.Interop;
using SelbeLia.RT;

namespace SelbeLia.Cycles
{
    public class RTCycle : IDisposable
    {
        #region Property bag

        private TimeSpan _pause;
        private TimeSpan _period;
        private string _description = string.Empty;
        private TimeSpan _timeoutForRestart = TimeSpan.Zero;
        /// <summary>
        /// How long Restart waits for the aborted thread to signal its end before starting a new
        /// one anyway.
        /// </summary>
        private TimeSpan _waitForStopedBeforeRestart = TimeSpan.FromMilliseconds(1000);
        //  Если ApartmentState не равен Unknown, то при каждом запуске 
        //                          создаётся новый поток и конфигурируется его ApartmentState
        private volatile ApartmentState _apartmentState = ApartmentState.Unknown;

        public TimeSpan Pause
        {
            get
            { return _pause; }
            set
            { _pause = value; }
        }

        public TimeSpan Period
        {
            get
            { return _period; }
            set
            { _period = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public bool IsAlive
        {
            get
            {
                // Only the running and transitional states defer to the thread; Inited and Stoped
                // always report false.
                switch (_state)
                {
                    case RTCycleState.Started:
                    case RTCycleState.Restarting:
                    case RTCycleState.Starting:
                    case RTCycleState.Stoping:
                    case RTCycleState.Terminating:
                        return _thread.IsAlive;
                }
                return false;
            }
        }

        public RTCycleState State
        {
            get { return _state; }
        }

        public DateTime LastAliveTime
        {
            get { return _lastAliveTime; }
        }

        public TimeSpan BusyTime
        {
            get
            {
                // Otherwise, the time since the last pass ended or the current worker began. For
                // example, a worker blocked for 3 s shows about 3 s.
                if (!IsAlive)
                    return TimeSpan.Zero;
                return DateTime.UtcNow - LastAliveTime;
            }
        }

        public CycleStatistic Statistic
        {
            get { return _statistic; }
        }

        public string CurrentOperation
        {
            get
            {
                // Non-running states map to fixed labels. In Started, the name of the worker being
                // updated is shown, or an idle label between passes, because WorkThread clears
                // _currentWorker after each pass.
                switch (_state)
                {
                    case RTCycleState.Inited:
                        return "инициализация";
                    case RTCycleState.Stoped:
                        return "остановлен";
                    case RTCycleState.Restarting:
                        return "перезапуск";
                    case RTCycleState.Starting:
                        return "запуск";
                    case RTCycleState.Stoping:
                        return "остановка";
                    case RTCycleState.Terminating:
                        return "аварийная остановка";
                    default:
                        // Copied to a local because the work thread can clear the field between
                        // the null check and ToString.
                        var worker = _currentWorker;
                        if (worker == null)
                            return "простой";
                        return worker.ToString();
                }
            }
        }

        public ApartmentState ApartmentState
        {
            get { return _apartmentState; }
            set { _apartmentState = value; }
        }

        public Thread Thread
        {
            get { return _thread; }
        }

        /// <summary>
        /// Таймаут запуска нового потока при перезапуске рабочего цикла
        /// </summary>
        public TimeSpan TimeoutForRestart
        {
            get { return _timeoutForRestart; }
            set { _timeoutForRestart = value; }
        }

        public bool WorkOnlyInRT
        {
            get { return _workOnlyInRT; }
            set { _workOnlyInRT = value; }
        }

        public TimeSpan WaitForStopedBeforeRestart
        {
            get { return _waitForStopedBeforeRestart; }
            set { _waitForStopedBeforeRestart = value; }
        }

        #endregion

        /// <summary>
        /// Volatile for unlocked readers such as IsAlive and WaitEndOfCurrentCycle. Every write in
        /// this class happens under _stateChangingSyncObj.
        /// </summary>
        protected volatile RTCycleState _state;
        protected List<IWorker> _workers = new List<IWorker>();
        protected List<IWorker> _conditionalWorkers = new List<IWorker>();

        private readonly CycleStatistic _statistic;

        /// <summary>
        /// Set by the work thread at the end of a pass, only when WaitEndOfCurrentCycle has asked
        /// for it.
        /// </summary>
        private readonly AutoResetEvent _endOfCurrentCycleEvent = new AutoResetEvent(false);
        /// <summary>
        /// Ends the loop's end-of-pass wait early. StopAsynch and SkipWaitingEndOfCycle set it.
        /// </summary>
        private readonly AutoResetEvent _waitAtTheEndOfCurrentCycle = new AutoResetEvent(false);
        /// <summary>
        /// Set in WorkThread's finally block when the thread ends in Restarting, so Restart can go
        /// on to start the next thread.
        /// </summary>
        private readonly AutoResetEvent _waitEndOfWorkThread = new AutoResetEvent(false);

        /// <summary>
        /// Bit flags changed by AddCondition, RemoveCondition and SetCondition. A conditional
        /// worker runs on a pass only if its Condition shares at least one flag with these.
        /// </summary>
        private volatile WorkerCondition _condition;
        private volatile IWorker _currentWorker;

        private volatile bool _watitEndOfCurrentCycleSignal;

        private volatile bool _disposed;
        /// <summary>
        /// Records a stop or terminate request made while Starting or Restarting, when no loop is
        /// running yet to receive a signal. The loop checks it at the top of each pass and exits.
        /// </summary>
        private volatile bool _stopAfterStart;

        private Thread _thread;

        private DateTime _lastAliveTime;
        /// <summary>
        /// When true, the loop keeps running only while RTManager has an instance.
        /// </summary>
        private volatile bool _workOnlyInRT = true;

        protected object _workersChangingSyncObj = new object();
        private readonly object _stateChangingSyncObj = new object();
        private readonly object _threadSyncObj = new object();
        public string Id;
        public event EventHandler OnBeforeStop;
        public event EventHandler BeforeTerminateThread;
        public event EventHandler OnTerminateThread;

        /// <summary>
        /// Lets a call made on the work thread itself skip the current pass's wait through a plain
        /// flag instead of the event.
        /// </summary>
        private bool _skipWaitAtTheEndOfCurrentCycle = false;

        public RTCycle(TimeSpan period, TimeSpan pause, string description)
        {
            _period = period;
            _pause = pause;
            _description = description;
            _statistic = new CycleStatistic(this);
        }

        /// <summary>
        /// Defaults to a 50 ms period and a 50 ms minimum pause.
        /// </summary>
        public RTCycle(string description)
            : this(TimeSpan.FromMilliseconds(50), TimeSpan.FromMilliseconds(50), description)
        {
        }

        public void AddCondition(WorkerCondition condition)
        {
            // UpateConditionalWorkers reads the flags once per pass, so a change made during a
            // pass applies from the next one.
            _condition |= condition;
        }

        public void RemoveCondition(WorkerCondition condition)
        {
            _condition &= ~condition;
        }

        public void SetCondition(WorkerCondition condition, bool state)
        {
            if (state)
                _condition |= condition;
            else
                _condition &= ~condition;
        }

        public virtual void AddWorker(IWorker worker)
        {
            // The base class accepts workers only before a start or after a stop, because the
            // running loop works on arrays copied at start.
            if (State != RTCycleState.Stoped && State != RTCycleState.Inited)
            {
                throw new Exception("Не возможно добавление нового рабочего блока: система переведена в runtime");
            }

            lock (_workersChangingSyncObj)
            {
                var conditional = worker as IConditionalWorker;
                if (conditional != null)
                    _conditionalWorkers.Add(worker);
                else
                    _workers.Add(worker);
            }
        }

        /// <summary>
        /// Запуск рабочего цикла
        /// </summary>
        public void Start()
        {
            lock (_stateChangingSyncObj)
            {
                // Only Inited or Stoped can start. Moving to Starting under the lock keeps two
                // concurrent calls from both launching a thread.
                if (_state != RTCycleState.Inited && _state != RTCycleState.Stoped)
                {
                    return;
                }
                _state = RTCycleState.Starting;
            }
            StartInernal();
        }

        private void StartInernal()
        {
            // Reset first, so BusyTime does not report time left over from the previous run.
            _lastAliveTime = DateTime.UtcNow;

            IWorker[] workers, conditionalWorkers;
            // The thread iterates these fixed snapshots; later list changes reach it only through
            // UpdateWorkersLists.
            lock (_workersChangingSyncObj)
            {
                workers = _workers.ToArray();
                conditionalWorkers = _conditionalWorkers.ToArray();
            }
            var param = new object[]
                        {
                            workers,
                            conditionalWorkers
                        };

            var thread = new Thread(WorkThread);
            
            // The apartment state must be set before Thread.Start. Each start creates a new
            // thread, so the setting applies to every run, including restarts.
            var apartment = _apartmentState;
            if (apartment != ApartmentState.Unknown)
                thread.SetApartmentState(apartment);

            // Assigned and started under _threadSyncObj, the same lock WorkThread's finally block
            // takes to compare itself with _thread.
            lock (_threadSyncObj)
            {
                _thread = thread;
                _thread.Start(param);
            }
        }

        /// <summary>
        /// Перезапуск рабочего цикла
        /// </summary>
        public void Restart()
        {
            lock (_stateChangingSyncObj)
            {
                // Only a Started cycle restarts; any other state is traced and ignored.
                if (_state != RTCycleState.Started)
                {
                    TimedTrace.WriteTimed(String.Format("Cycle {0} Restart state={1}" ,Description , _state));
                    return;
                }
                _state = RTCycleState.Restarting;
            }
            // Order matters. First the old thread is aborted. Then Restart waits up to
            // WaitForStopedBeforeRestart for its finally block to set _waitEndOfWorkThread and
            // raises OnTerminateThread. Finally a new thread starts, whose WorkThread accepts the
            // Restarting state and moves it to Started.
            TerminateInternal();
            WaitEvent(WaitForStopedBeforeRestart, _waitEndOfWorkThread);
            FireEvent(OnTerminateThread);
            StartInernal();
        }
        
        /// <summary>
        /// Указывает циклу, чтобы он при первой возможности сразу начинал следующий цикл, не дожидаясь окончания паузы
        ///     или не входя в переод ожидания.
        /// </summary>
        public void SkipWaitingEndOfCycle()
        {
            var state = _state;
            // Has effect only while the loop runs. When a worker calls it on the work thread, the
            // flag is used. From any other thread, the event is set, which cuts the current wait
            // short or makes the next one return at once.
            if (state == RTCycleState.Started || state == RTCycleState.Restarting)
            {
                if (_thread == Thread.CurrentThread)
                    _skipWaitAtTheEndOfCurrentCycle = true;
                else
                    SetEvent(_waitAtTheEndOfCurrentCycle);
            }
        }

        public void StopAsynch()
        {
            lock (_stateChangingSyncObj)
            {
                // During Starting or Restarting, the stop is deferred through _stopAfterStart.
                // From Started, the state becomes Stoping, and the event wakes the loop, which
                // exits once GetCanStop allows. In other states, only the event is set.
                if (_state == RTCycleState.Starting || _state == RTCycleState.Restarting)
                {
                    _stopAfterStart = true;
                    return;
                }
                if (_state == RTCycleState.Started)
                {
                    _state = RTCycleState.Stoping;
                }
            }
            SetEvent(_waitAtTheEndOfCurrentCycle);
        }

        #region Terminate

        public void Terminate()
        {
            lock (_stateChangingSyncObj)
            {
                if (_state == RTCycleState.Starting || _state == RTCycleState.Restarting)
                {
                    _stopAfterStart = true;
                    return;
                }
                // Terminate acts only from Started or Stoping, moving to Terminating before the
                // abort. Earlier states defer through _stopAfterStart; the rest are traced and
                // ignored.
                if (_state != RTCycleState.Started && _state != RTCycleState.Stoping)
                {
                    //  Если в этом состоянии ничего не делать,
                    //     то после Stoping состоние автоматом меняется на Stoped
                    TimedTrace.WriteTimed(String.Format("Cycle {0} Terminate state={1}", Description , _state ));
                    return;
                }
                _state = RTCycleState.Terminating;
            }
            TerminateInternal();
        }

        private void TerminateInternal()
        {
            // The abort runs on a separate thread, so the caller does not block on it. The thread
            // to abort is captured before the helper starts because Restart soon assigns a new
            // thread to _thread.
            FireEvent(BeforeTerminateThread);
            var thread = _thread;
            var anotherThread = new Thread(() =>
            {
                AlvaVio.Library.TimedTrace.WriteTimed(string.Format("Cycle({0}) Abort work thread: BusyTime={1}", Description, BusyTime));
                var timer = new HighPerformanceTimer();
                timer.Start();
                if (thread.IsAlive)
                {
                    thread.Abort();
                }
                timer.Stop();
                AlvaVio.Library.TimedTrace.WriteTimed(string.Format("Cycle({0}) After abort work thread: duration={1}", Description, timer.Duration));
            });
            anotherThread.Start();
        }

        #endregion

        public bool WaitEndOfCurrentCycle(TimeSpan timeout)
        {
            var state = _state;
            // Returns true at once when no loop runs. Otherwise it asks for a signal after the
            // current pass and waits up to timeout, returning false if the timeout elapses first.
            if (state == RTCycleState.Started || state == RTCycleState.Restarting)
            {
                _watitEndOfCurrentCycleSignal = true;
                return WaitEvent(timeout, _endOfCurrentCycleEvent);
            }
            return true;
        }

        private static void CloseEvent(AutoResetEvent ev)
        {
            // Setting before closing releases a thread currently waiting on the event.
            ev.Set();
            ev.Close();
        }

        private void SetEvent(AutoResetEvent ev)
        {
            if (!_disposed)
            {
                ev.Set();
            }
        }

        private bool WaitEvent(TimeSpan timeout, AutoResetEvent ev)
        {
            // After Dispose, or when the handle is closed during the wait, reports success instead
            // of throwing, so shutdown paths carry on.
            if (_disposed)
            {
                return true;
            }
            try
            {
                return ev.WaitOne(timeout, false);
            }
            catch (ObjectDisposedException)
            {
                return true;
            }
        }

        public override string ToString()
        {
            return _description + " : " + CurrentOperation;
        }

        #region Thread method

        private void WorkThread(object arg)
        {
            lock (_stateChangingSyncObj)
            {
                // A thread that finds the cycle no longer Starting or Restarting returns here.
                // This is before the try, so the finally block's state handling does not run.
                // Otherwise the thread claims Started.
                if (_state != RTCycleState.Starting && _state != RTCycleState.Restarting)
                {
                    AlvaVio.Library.TimedTrace.WriteTimed(string.Format("Cycle {0} WorkThread state={1}", Description , _state));                         
                    return;
                }
                _state = RTCycleState.Started;
            }

            var objs = (object[])arg;
            var workers = (IWorker[])objs[0];
            var conditionalWorkers = (IWorker[])objs[1];

            if (RTManager.HasInstance)
            {
                RTManager.Instance.RTCycles.Statistic.RegisterRTThread(Description);
            }
            try
            {
                Dictionary<IWorker, string> workersErrors = new Dictionary<IWorker, string>();
                
                var timer = new HighPerformanceTimer();
                // Ends on a deferred stop, on an allowed stop, on dispose, or when RTCycle is
                // limited to runtime and RTManager has no instance. Terminate ends it by aborting
                // the thread.
                while ((!_workOnlyInRT || RTManager.HasInstance) && !_disposed)
                {
                    lock (_stateChangingSyncObj)
                    {
                        if (_stopAfterStart)
                        {
                            _stopAfterStart = false;
                            break;
                        }
                    }
                    // While Stoping, passes keep running until every controllable worker agrees it
                    // can close.
                    if (_state == RTCycleState.Stoping)
                    {
                        if (GetCanStop(conditionalWorkers, workers))
                            break;
                    }

                    timer.Start();
                    // A hook that does nothing in this class; DynamicRTCycle refreshes the arrays
                    // here.
                    UpdateWorkersLists(ref workers, ref conditionalWorkers);
                    UpdateWorkers(workers, workersErrors);
                    UpateConditionalWorkers(conditionalWorkers, workersErrors);
                    // Marks the pass as finished, so BusyTime restarts from here and
                    // CurrentOperation shows idle.
                    _lastAliveTime = DateTime.UtcNow;
                    _currentWorker = null;

                    SendEndOfCurrentCycleIfNeed();

                    TimeSpan period = _period, pause = _pause, duration = timer.DurationInterval;
                    var remnant = period - duration;

                    // The wait is the rest of the period, but never less than Pause. With period
                    // 100, pause 10 and work 30, the remnant is 70, so the wait is 70 and 100 is
                    // recorded. With period 50, pause 50 and work 12, the remnant is 38, so the
                    // wait is 50 and 62 is recorded with 12 real.
                    var timeout = remnant.TotalMilliseconds > pause.TotalMilliseconds
                                    ? remnant
                                    : pause;
                    Statistic.SetCycleSpan(duration + timeout, duration);
                    
                    // The flag skips exactly one wait. An event set from another thread likewise
                    // ends one wait early, since the event resets itself.
                    if (_skipWaitAtTheEndOfCurrentCycle) 
                        _skipWaitAtTheEndOfCurrentCycle = false;
                    else
                        WaitEvent(timeout, _waitAtTheEndOfCurrentCycle);
                }
            }

            catch (Exception ex)
            {
                // Exceptions outside the per-worker handlers end the loop and are only traced.
                AlvaVio.Library.TimedTrace.WriteException(false, ex);
            }
            finally
            {
                bool needFireEvent = false;
                lock (_threadSyncObj)
                {
                    // Only the thread currently stored in _thread updates state. An aborted thread
                    // that finishes after Restart assigned a new one leaves the new run alone.
                    if (Thread.CurrentThread == _thread)
                    {
                        lock (_stateChangingSyncObj)
                        {
                            // Normal and terminated endings become Stoped and raise OnBeforeStop
                            // afterwards, outside the locks. In Restarting, the end is only
                            // signalled to Restart, and the state is kept for the next thread.
                            if (_state == RTCycleState.Started
                                || _state == RTCycleState.Stoping
                                || _state == RTCycleState.Terminating)
                            {
                                _state = RTCycleState.Stoped;
                                needFireEvent = true;
                            }
                            else if (_state == RTCycleState.Restarting)
                            {
                                SetEvent(_waitEndOfWorkThread);
                            }
                            else
                            {
                                AlvaVio.Library.TimedTrace.WriteTimed(string.Format("Cycle {0} WorkThread(finally) state={1}", Description, _state));
                            }
                        }
                    }
                }
                if (needFireEvent)
                {
                    FireEvent(OnBeforeStop);
                }
            }
        }

        protected virtual void UpdateWorkersLists(ref IWorker[] workers, ref IWorker[] conditionalWorkers)
        {
        }

        private void SendEndOfCurrentCycleIfNeed()
        {
            // Set only on request, so the auto-reset event is not left signalled for a later
            // waiter to consume by mistake.
            if (_watitEndOfCurrentCycleSignal)
            {
                SetEvent(_endOfCurrentCycleEvent);
                _watitEndOfCurrentCycleSignal = false;
            }
        }

        private void UpateConditionalWorkers(IWorker[] conditionalWorkers, Dictionary<IWorker, string> workersErrors)
        {
            WorkerCondition condition = _condition;
            // The foreach casts each element to IConditionalWorker; both AddWorker overrides only
            // put such workers in this list.
            foreach (IConditionalWorker worker in conditionalWorkers)
            {
                // A worker runs if its flags share any bit with the current condition. For
                // example, worker flags 011 run under condition 010 but not under 100.
                if ((worker.Condition & condition) == WorkerCondition.None)
                {
                    continue;
                }
                _currentWorker = worker;
                _lastAliveTime = DateTime.UtcNow;
                try
                {
                    // A true result clears the worker's recorded error, so a later repeat of the
                    // same message is reported again.
                    if (worker.Update())
                        workersErrors.Remove(worker);
                }
                catch (Exception ex)
                {
                    ReportException(ex, worker, workersErrors);
                }
            }
        }

        private void UpdateWorkers(IWorker[] workers, Dictionary<IWorker, string> workersErrors)
        {
            foreach (IWorker worker in workers)
            {
                _currentWorker = worker;
                _lastAliveTime = DateTime.UtcNow;
                try
                {
                    if (worker.Update())
                        workersErrors.Remove(worker);
                }
                catch (Exception ex)
                {
                    ReportException(ex, worker, workersErrors);
                }
            }
        }

        private static bool GetCanStop(IWorker[] conditionalWorkers, IWorker[] workers)
        {
            // Every worker is checked rather than stopping at the first refusal, so CanClose is
            // called on each one per pass.
            bool canStop = true;
            foreach (IWorker worker in workers)
            {
                var workerWithControl = worker as IWorkerWithControl;
                if (workerWithControl != null && !workerWithControl.CanClose())
                {
                    canStop = false;
                }
            }
            foreach (IWorker worker in conditionalWorkers)
            {
                var workerWithControl = worker as IWorkerWithControl;
                if (workerWithControl != null && !workerWithControl.CanClose())
                {
                    canStop = false;
                }
            }
            return canStop;
        }

        private static void ReportException(Exception e, IWorker worker, Dictionary<IWorker, string> workersErrors)
        {
            string errorMessage;
            if (workersErrors.TryGetValue(worker, out errorMessage))
            {
                // An error is reported once per worker until its message changes or Update
                // succeeds. A RepeatLastErrorException never replaces a message already recorded.
                if (errorMessage == e.Message || e is RepeatLastErrorException)
                {
                    return;
                }
            }
            workersErrors[worker] = e.Message;
            TimedTrace.WriteException(false, e, new object[] { worker.ToString() });
            // A RepeatLastErrorException with no recorded error is traced and recorded but not
            // sent to the project's error tracer.
            if (RTManager.HasInstance && !(e is RepeatLastErrorException))
            {
                RTManager.Instance.Project.ErrorTracer.ReportError(worker + " : " + e.Message);
            }
        }

        #endregion

        private void FireEvent(EventHandler handler)
        {
            // Handler exceptions are traced and swallowed, so they cannot break Restart or the
            // work thread's finally block.
            try
            {
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                AlvaVio.Library.TimedTrace.WriteException(false, ex);
            }
        }

        public void Dispose()
        {
            // Set first, so SetEvent and WaitEvent become no-ops before the handles close and the
            // loop exits at its next check. Dispose does not wait for the thread to end.
            _disposed = true;
            CloseEvent(_waitAtTheEndOfCurrentCycle);
            CloseEvent(_endOfCurrentCycleEvent);
            CloseEvent(_waitEndOfWorkThread);
            // Workers are copied under the lock and disposed outside it.
            var disposableWorkers = new List<IWorker>();
            lock (_workersChangingSyncObj)
            {
                disposableWorkers.AddRange(_workers);
                disposableWorkers.AddRange(_conditionalWorkers);
            }
            foreach (IWorker worker in disposableWorkers)
            {
                var disposable = worker as IDisposable;
                if (disposable != null)
                    disposable.Dispose();
            }
        }
    }
}
