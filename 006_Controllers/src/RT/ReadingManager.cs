/*
 * Schedules what one controller is polled for next: full scans of its global pin group in batches,
 * more frequent scans of prioritized foreground pins, and after each full scan a pass over its
 * archive tasks. A caller drives it by calling Update, checking NeedToSendReadDataCommand or
 * NeedToSendReadArchiveCommand, building the command with GetNextReadDataCommand or
 * CreateReadArchiveCommand, and reporting the result through the OnRead...Done, Succeed or Error
 * methods. These callbacks move the shared ReadingState between data and archive reading and
 * advance the current archive task. Initialize must run before the first poll; it also runs
 * whenever the redundancy manager switches driver.
 */
using System;
using System.Collections.Generic;
using Controllers.RT.Archive;
using Controllers.RT.Statistics;
using FB;
using Controllers.RT.Commands;
using SelbeLia.Cycles;
using SelbeLia.Common;
using SelbeLia.Common.Logging;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Archive;
using Controllers.ControllerTypes;

namespace Controllers.RT
{
    /// <summary>
    /// Holds per-controller polling state; only the foreground pin list is guarded by a lock, the
    /// rest assumes callers serialize access.
    /// </summary>
    public class ReadingManager:IWorker
    {
        private RedundancyManager _manager;
        private ControllerProxyFB _proxyFB;
        protected IterationStatistics _fullScanStatistics = new IterationStatistics();
        protected IterationStatistics _priorityScanStatistics = new IterationStatistics();
        private LoggerHlp _readingLogger;
        private SystemAbility _ability;
        private TimeSpan _readPeriod;
        private TimeSpan _forceReadingTimeout;
        private TimeSpan _foregroundReadTimeout;
        private FBGroup _globalGroup;
        /// <summary>
        /// Kept sorted by descending Priority by AddForegroundPinInOrder and locked on itself for
        /// every access after construction.
        /// </summary>
        private LinkedList<ControllerPin> _foregroundPins = new LinkedList<ControllerPin>();

        private enum ReadingState
        {
            DataReading,
            StartArchiveReading,
            ArchiveReading
        }

        /// <summary>
        /// DataReading polls pins; StartArchiveReading means the next archive command opens a task
        /// pass; ArchiveReading means later commands continue it.
        /// </summary>
        private ReadingState _state;
        /// <summary>
        /// Set when no scan has started within _forceReadingTimeout; cleared only by
        /// StartNewReading.
        /// </summary>
        private bool _forceReading;
        /// <summary>
        /// Position of the next pin in the full scan; equal to GlobalGroup.Count when no full scan
        /// is in progress.
        /// </summary>
        private int _processingItemIndex;
        private DateTime _lastScanTime;
        private bool _doArchiving;
        /// <summary>
        /// The command whose batch finished the full scan, matched by reference in
        /// OnReadDataCommandDone to detect cycle end.
        /// </summary>
        private ReadDataCommand _lastDataCycleCommand;
        /// <summary>
        /// Time the current archive task pass started; archive data stamped later than this means
        /// the task has caught up.
        /// </summary>
        private DateTime _lastStartArvhiveRead;
        private DateTime _lastForegroundScan;

        private class ArchivTaskData
        {
            public Controllers.Configuration.ArchivTask TaskConfig;
            /// <summary>
            /// Label returned by the controller so the next archive command continues where the
            /// last one stopped; 0 means start from the beginning.
            /// </summary>
            public Int32 NextContextLabel;
            /// <summary>
            /// Number of further archive commands that still carry a minimum time bound; reset to 2
            /// by Initialize and decremented on each success.
            /// </summary>
            public Int32 NumCommandWithTime;
        }

        private List<ArchivTaskData> _archiveTasks = new List<ArchivTaskData>();
        private Int32 _currentArchiveTask;
        private readonly ControllerInstance _instance;

        public ReadingManager(RedundancyManager manager)
        {
            _manager = manager;
            _proxyFB = _manager.ProxyFB;
            _globalGroup = _proxyFB.GlobalGroup;
            _ability = _manager.Ability;
            _readingLogger = new LoggerHlp(_proxyFB.ControllerName, LogCategories.Transport);
            _instance = _proxyFB.Insatance;
            // A zero ReadTimeout on the instance falls back to the controller's ReadTimeout
            // property, defaulting to 1000 ms.
            int period = _instance.ReadTimeout;
            if (period==0)
                _readPeriod = TimeSpan.FromMilliseconds( _proxyFB.ControllerTreeItem.Properties.GetIntProperty(CatID.System, Properties.SystemController.ReadTimeout, true, 1000));
            else
                _readPeriod = TimeSpan.FromMilliseconds(period);
            _forceReadingTimeout = TimeSpan.FromMilliseconds(_instance.ForcedReadTimeout);
            _doArchiving = _instance.DoArchiving;
            _foregroundReadTimeout = TimeSpan.FromMilliseconds( _instance.ForegroundReadTimeout);

            if (_doArchiving)
            {
                foreach (var taskConfig in _proxyFB.Config.ArchivTasks)
                {
                    // A local controller reads all archive tasks; otherwise only the task whose
                    // index GetArchiveTaskIndex(-2) returns is kept.
                    if(_proxyFB.IsLocalController || 
                        taskConfig.TaskIndex == _proxyFB.Config.GetArchiveTaskIndex(-2))
                    {
                        var taskData = new ArchivTaskData();
                        taskData.TaskConfig = taskConfig;
                        _archiveTasks.Add(taskData);
                    }
                }
            }

            // With a zero foreground timeout the priority list is not filled here, and the
            // priority scan is never triggered.
            if (_foregroundReadTimeout != TimeSpan.Zero)
            {
                foreach (ControllerPin pin in _proxyFB.GlobalGroup.Items)
                {
                    if (pin.Priority > 0)
                    {
                        // Called without the lock here; later additions go through
                        // AddForegroundPin, which locks.
                        AddForegroundPinInOrder(pin);
                    }
                }
            }
            manager.CurrentDriverChanged += new EventHandler(manager_CurrentDriverChanged);
        }

        void manager_CurrentDriverChanged(object sender, EventArgs e)
        {
            Initialize();
        }

        public void Initialize()
        {
            _state = ReadingState.DataReading;
            _forceReading = false;
            // Setting the index to Count marks no scan in progress, and with _lastScanTime at
            // MinValue the next Update starts a full scan at once.
            _processingItemIndex = _proxyFB.GlobalGroup.Count;
            _lastScanTime = DateTime.MinValue;
            _lastDataCycleCommand = null;
            _lastStartArvhiveRead = DateTime.MinValue;
            _lastForegroundScan = DateTime.MinValue;
            foreach (var data in _archiveTasks)
            {
                data.NextContextLabel = 0;
                data.NumCommandWithTime = 2;          
            }
            _currentArchiveTask = 0;
            if (_readingLogger.CachedEnabled)
                _readingLogger.Trace("Init", "GlobalGroup.Count = {0} _readPeriod = {1} _forceReadingTimeout = {2} _doArchiving = {3} _state = {4}", _processingItemIndex, _readPeriod, _forceReadingTimeout, _doArchiving, _state);
        }

        #region общие свойства и методы

        public bool NeedToSendReadDataCommand
        {
            get
            {
                // Closes the work part of the last priority-scan measurement before deciding on
                // the next command.
                if (_priorityScanStatistics.Started && !_priorityScanStatistics.WorkEnded)
                {
                    _priorityScanStatistics.WorkEnd();
                }
                if (_state == ReadingState.DataReading)
                {
                    // True while a full scan has pins left, or when the foreground interval has
                    // elapsed and priority pins exist; always false outside DataReading.
                    if (_processingItemIndex < _proxyFB.GlobalGroup.Count ||
                        (_foregroundReadTimeout != TimeSpan.Zero && DateTime.UtcNow - _lastForegroundScan > _foregroundReadTimeout && HasForegroundPins))
                    {
                        return true;
                    }
                }
                return false;
            }

        }

        public bool NeedToSendReadArchiveCommand
        {
            get
            {
                return _state == ReadingState.ArchiveReading || _state == ReadingState.StartArchiveReading;
            }
        }

        public bool ForceReading
        {
            get
            {
                return _forceReading;
            }
        }

        private Boolean CheckForStartForceReading()
        {
            // Fires once per stall: after _forceReadingTimeout without a new scan it drops any
            // archive reading back to DataReading and sets _forceReading until StartNewReading
            // clears it.
            if (_forceReadingTimeout != TimeSpan.Zero && !_forceReading && DateTime.UtcNow - _lastScanTime > _forceReadingTimeout)
            {
                if (_readingLogger.CachedEnabled)
                    _readingLogger.Trace("Force Reading", "_lastScanTime = {0} _state = {1}", _lastScanTime, _state);
                _state = ReadingState.DataReading;
                _forceReading = true;
                return true;
            }
            return false;
        }

        private Boolean CheckForStartNewReading()
        {
            // A new scan may start only after the previous one has consumed the whole group; an
            // unfinished scan is never restarted here.
            if (_processingItemIndex == _proxyFB.GlobalGroup.Count)
            {
                if (_fullScanStatistics.Started && !_fullScanStatistics.WorkEnded)
                {
                    _fullScanStatistics.WorkEnd();
                }
                // Example: with a 1000 ms period and the last scan started 1200 ms ago, a new scan
                // starts; at 800 ms it waits.
                if (DateTime.UtcNow - _lastScanTime > _readPeriod)
                {
                    if (_readingLogger.CachedEnabled)
                        _readingLogger.Trace("Start new Reading", "_lastScanTime = {0}", _lastScanTime);
                    StartNewReading();
                    return true;
                }
            }
            return false;
        }

        private void RemovePinsWithPriorityLessThenUnit()
        {
            // Reads Next before any removal so the walk continues after the current node is
            // unlinked; callers hold the lock.
            var node = _foregroundPins.First;
            while (node != null) 
            {
                var toRemove = node;
                node = node.Next;
                if (toRemove.Value.Priority < 1)
                {
                    _foregroundPins.Remove(toRemove);
                }
            }
        }

        private void StartNewReading()
        {
            // Reports the finished scan's timing to the driver's full-scan period statistics
            // before resetting for the new scan.
            if (_fullScanStatistics.Started)
            {
                _fullScanStatistics.CommandEnd(true);
                var fullPeriodStatistics = _manager.CurrentDriver.ControllerStatistics.FullScanPeriod;
                fullPeriodStatistics.PeriodCompleted(_fullScanStatistics);
            }
            // Rewinding the index restarts the scan at the first pin; the timestamp feeds both the
            // period check and the forced-reading check.
            _processingItemIndex = 0;
            _lastScanTime = DateTime.UtcNow;
            _forceReading = false;
            _fullScanStatistics.CommandStart();
        }

        private void StartNewPriorityReading()
        {
            if (_priorityScanStatistics.Started)
            {
                _priorityScanStatistics.CommandEnd(true);
                var prioityPeriodStatistics = _manager.CurrentDriver.ControllerStatistics.PriorityScanPeriod;
                // NumberOfItems comes from the previous priority batch, set in GetReadingPins; a
                // period with no items is not reported.
                if (prioityPeriodStatistics.NumberOfItems > 0)
                    prioityPeriodStatistics.PeriodCompleted(_priorityScanStatistics);
            }
            _priorityScanStatistics.CommandStart();
        }
        
        public void StartNewReadingExternalReason()
        {
            if(_readingLogger.CachedEnabled)
            { 
                var stackTrace = new System.Diagnostics.StackTrace();
                _readingLogger.Trace("Start new Reading 'cause external reason", stackTrace.ToString());
            }
            StartNewReading();
        }

        public Boolean Update()
        {
            var result = CheckForStartNewReading();
            // The compound assignment always runs the force check too; a scan just started has set
            // _lastScanTime to now, so the force check then does not fire.
            result |= CheckForStartForceReading();
            return result;
        }

        #endregion

        #region опрос данных
        private bool HasForegroundPins
        {
            get
            {
                lock (_foregroundPins)
                {
                    if (_foregroundPins.Count > 0)
                        return true;
                    return false;
                }
            }
        }
       
        private readonly List<ControllerPin> _cacheReadingPins = new List<ControllerPin>();

        /// <summary>
        /// набор переменных для опроса
        /// </summary>
        private List<ControllerPin> GetReadingPins(bool forceReading)
        {
            // The same list instance is reused on every call, so GetNextReadDataCommand copies it
            // with ToArray before building a command.
            _cacheReadingPins.Clear();
            int AbilityMaxPar = _ability.MaxNumberOfParameters;
            // A priority batch is taken only when not force reading, the foreground interval has
            // elapsed and priority pins exist.
            if (!forceReading &&
                _foregroundReadTimeout != TimeSpan.Zero &&
                DateTime.UtcNow - _lastForegroundScan > _foregroundReadTimeout &&
                HasForegroundPins)
            {
                StartNewPriorityReading();
                lock (_foregroundPins)
                {
                    _lastForegroundScan = DateTime.UtcNow;
                    // Pins whose Priority has since fallen below 1 leave the list before the batch
                    // is built.
                    RemovePinsWithPriorityLessThenUnit();
                    var node = _foregroundPins.First;
                    // The batch is capped at MaxNumberOfParameters; pins beyond the cap are not
                    // read in this round and the overflow is only traced.
                    while (node != null && _cacheReadingPins.Count < AbilityMaxPar)
                    {
                        _cacheReadingPins.Add(node.Value);
                        node = node.Next;
                    }
                    if (node != null)
                    {
                        _readingLogger.TraceIfEnabled("GetReadingPins", "_nextForegroundPin != null");
                    }
                    _manager.CurrentDriver.ControllerStatistics.PriorityScanPeriod.SetNumberOfItems(_cacheReadingPins.Count);
                }
            }

            var now = DateTime.UtcNow; // для переменных с длительностью DataDepth

            // A non-empty priority batch takes this whole command, so the full scan does not
            // advance until a later call.
            if (_cacheReadingPins.Count == 0)
            {
                var totalPinsCount = _proxyFB.GlobalGroup.Count;
                var visibleItems = _globalGroup.VisibleItems;
                while (_cacheReadingPins.Count < AbilityMaxPar && _processingItemIndex < totalPinsCount)
                {
                    // The index advances for every pin examined, read or not, so skipped pins
                    // never stall the scan.
                    ControllerPin pin = (ControllerPin)visibleItems[_processingItemIndex++];
                    if (pin.GetExternalReference(now))
                    {
                        // Pins taking current values from the controller archive are left out when
                        // the instance uses archive values as current.
                        if(!pin.UseArchiveInController || !_instance.ArchiveUseAsCurrentValues)
                            _cacheReadingPins.Add(pin);
                    }
                }
            }
            return _cacheReadingPins;
        }

        public ReadDataCommand GetNextReadDataCommand(bool forceReading)
        {
            if (_readingLogger.CachedEnabled) 
                _readingLogger.Trace("Start GetNextReadDataCommand", " _processingItemIndex={0}", _processingItemIndex);

            var indexBefore = _processingItemIndex;
            var readingPins = GetReadingPins(forceReading);
            if (_readingLogger.CachedEnabled)
            { 
                _readingLogger.Trace("End GetNextReadDataCommand", "_processingItemIndex={0}", _processingItemIndex);
            }
            // An empty batch means nothing is left to read now; if the full scan has ended,
            // archive reading starts once any data server has its parameters ready.
            if (readingPins.Count == 0)
            {
                if (_readingLogger.CachedEnabled)
                    _readingLogger.Trace("GetNextReadDataCommand", "(readingPins.Count == 0) _state = {0}", _state);
                if (_doArchiving && _archiveTasks.Count > 0 && _processingItemIndex == _proxyFB.GlobalGroup.Count)
                {
                    var dataServer = _proxyFB.Project.GetService<IDataServer>();
                    if (dataServer == null || dataServer.ParametersInited) // если сервер данных вообще есть - подождём пока он проинициализируется
                    {
                        _state = ReadingState.StartArchiveReading;
                    }
                }
                return null;
            }
            var readDataCommand = new ReadDataExCommand(readingPins.ToArray(), _manager.CurrentDriver, PinAddressType);
            // Only the call that moves the index from inside the group to its end marks the
            // cycle's last command; priority batches leave the index unchanged and are never
            // marked.
            if (indexBefore < _proxyFB.GlobalGroup.Count && _processingItemIndex == _proxyFB.GlobalGroup.Count)
            {
                _lastDataCycleCommand = readDataCommand;
            }
            return readDataCommand;
        }

        private Controllers.Configuration.GlobalPinAddressType PinAddressType
        {
            get
            {
                return _manager.CurrentPinAddressType;
            }
        }
      
        #endregion

        #region опрос архивов

       
        private DateTime GetLastUpdatedArchiveValueTime()
        {
            DateTime lastUpdatedArchiveTime = DateTime.MinValue;
            var pinCache = _proxyFB.Project.GetService<SelbeLia.Archive.Data.DataServer>();
            // Stays true only while no pin has contributed a time; the name is kept as is.
            bool anyItemsUpdatable = true;
            foreach (Controllers.Configuration.TaskConfig.TaskPinDef archivPin in CurrentArchiveTask.TaskConfig.Pins)
            {
                var pin = (ControllerPin)_proxyFB.GlobalGroup[archivPin.IdGlobal];
                var hlp = pin.TreePinHlp;
                PinValue currentValue = null;
                if (hlp != null && (pinCache != null || hlp.DoArchiving))
                {
                    if (pinCache != null)
                    {
                        var cache = pinCache.GetPinCache(hlp.ArchiveHandle);
                        // Pins whose cache is not updatable or lives in memory synchronize
                        // themselves and are skipped without contributing a time.
                        if (!cache.Updatable || cache.Provider is SelbeLia.Archive.Data.Providers.MemoryDataProvider)
                            continue; // собственная синхронизация - не рассматриваем
                    }
                    // The pin's last archive item time is also stored on the pin as
                    // LastArchiveValue.
                    currentValue = new PinValue(null, hlp.RuntimeArchive.LastItemTime);
                    pin.LastArchiveValue = currentValue;
                }
                if (currentValue != null)
                {
                    // Keeps the latest time over all contributing pins, e.g. pin times 10:00 and
                    // 10:05 give 10:05.
                    if (lastUpdatedArchiveTime < currentValue.Time)
                        lastUpdatedArchiveTime = currentValue.Time;
                    anyItemsUpdatable = false;
                }
            }

            if (!anyItemsUpdatable)
                return lastUpdatedArchiveTime;

            // With no contributing pin the bound is the current time.
            return DateTime.UtcNow;
        }

        /// <summary>
        /// создание команды на опрос архива
        /// </summary>
        public ReadArchiveCommand CreateReadArchiveCommand()
        {
            var nextlabel = CurrentArchiveTask.NextContextLabel;
            bool isstart = _state == ReadingState.StartArchiveReading;
            // The first command of a task pass stamps its start time and moves the state on, so
            // later commands of the pass continue rather than restart.
            if (isstart)
            {
                _lastStartArvhiveRead = DateTime.UtcNow;
                _state = ReadingState.ArchiveReading; 
            }
            ReadArchiveCommand command;
            // Controllers at or above this program version accept the extended command carrying a
            // minimum time and task index; older ones get only the context label.
            if (_manager.CurrentDriver.State.ControllerProgramVersion >= 0x0100013E)
            {
                // A time bound is sent on a fresh pass (label 0) or while NumCommandWithTime is
                // positive; otherwise MinValue means no bound.
                var  minTime = nextlabel == 0 || CurrentArchiveTask.NumCommandWithTime > 0 ? GetLastUpdatedArchiveValueTime() : DateTime.MinValue;
                if (minTime != DateTime.MinValue)
                    minTime = minTime - _instance.ArchiveTimeVariation;
                // The depth restriction also clamps the MinValue case, e.g. a one-day restriction
                // turns MinValue into now minus one day.
                if (_instance.ArchiveDepthRestriction != TimeSpan.Zero && 
                    minTime < DateTime.UtcNow - _instance.ArchiveDepthRestriction)
                    minTime = DateTime.UtcNow - _instance.ArchiveDepthRestriction;

                if (_readingLogger.CachedEnabled)
                    _readingLogger.Trace("CreateReadArchiveCommand",
                                         "isstart={0} _lastStartArvhiveRead = {1} _state = {2} _current = {3} _label = {4} minTime={5}", 
                                         isstart, _lastStartArvhiveRead, _state,
                                         _currentArchiveTask, nextlabel, PinValue.FormatTime(minTime.ToLocalTime()));
                command = new ReadArchiveExCommand(nextlabel, _manager.CurrentDriver, PinAddressType, minTime, _currentArchiveTask);
            }
            else
                command = new ReadArchiveCommand(nextlabel, _manager.CurrentDriver);

            return command;
        }

        /// <summary>
        /// Indexes the task list directly; callers reach archive states only when _archiveTasks is
        /// non-empty.
        /// </summary>
        private ArchivTaskData CurrentArchiveTask
        {
            get
            {
                return _archiveTasks[_currentArchiveTask];
            }
        }
        public TimeSpan ReadPeriod
        {
            get
            {
                return _readPeriod;
            }
        }

        #endregion 
      
        #region Ответы от команд

        public void OnReadDataCommandDone(ReadDataCommand command)
        {
            // A data result arriving after a forced read or an archive switch changed the state is
            // ignored.
            if (_state != ReadingState.DataReading) // произошёл переход на архив
            {
                if (_readingLogger.CachedEnabled)
                    _readingLogger.Trace("OnReadDataCommandDone", "_state != ReadingState.DataReading");
                return;
            }
            _proxyFB.OnNewDataReceived();
            var isLast = _lastDataCycleCommand == command;
            if (isLast)
            {
                // After the last data command archive reading starts if tasks exist and any data
                // server is ready; otherwise the state stays DataReading.
                if (_doArchiving && _archiveTasks.Count > 0)
                {
                    var dataServer = _proxyFB.Project.GetService<IDataServer>();
                    if (dataServer == null || dataServer.ParametersInited) // если сервер данных вообще есть - подождём пока он проинициализируется
                    {
                        _state = ReadingState.StartArchiveReading;
                    }
                }
                
                _manager.OnDriverStageChanged(command.Driver, EControllerDriverStage.EndReadingCycle);

                // When archiving is on and there are archive tasks, completion is reported after
                // the last archive task instead.
                if (!_doArchiving || _archiveTasks.Count == 0)
                    command.Driver.OnReadCycleCompleted();
            }
            if (_readingLogger.CachedEnabled)
                _readingLogger.Trace("OnReadDataCommandDone", "_state={0} isLast={1}", _state, isLast);
        }

        public void OnReadArchiveCommandSucceed(ReadArchiveCommand command)
        {
            // Archive results arriving after a forced read returned to DataReading are dropped,
            // leaving the task's label unchanged.
            if (_state == ReadingState.DataReading)
            {
                if (_readingLogger.CachedEnabled)
                    _readingLogger.Trace("OnReadArchiveCommandSucceed", "_state == ReadingState.DataReading");
                return;
            }
            // Storing the label lets the next command in this pass continue from where this one
            // stopped.
            CurrentArchiveTask.NextContextLabel = command.NextContextLabel;

           
            if (CurrentArchiveTask.NumCommandWithTime > 0)
                CurrentArchiveTask.NumCommandWithTime--;

            if (_readingLogger.CachedEnabled)
                _readingLogger.Trace("OnReadArchiveCommandSucceed", "command.NextContextLabel = {0} command.LastTimeMark = {1} command.EmptyArchive = {2} command.ArchiveTaskAbsent = {3} command.ZeroSize = {4}", command.NextContextLabel, command.LastTimeMark.ToLocalTime(), command.EmptyArchive, command.ArchiveTaskAbsent, command.ZeroSize);
       
            if (command.ArchiveTaskAbsent)
            {
                if (_readingLogger.CachedEnabled)
                    _readingLogger.Trace("OnReadArchiveCommandSucceed", "(command.ArchiveTaskAbsent) _state = {0} _doArchiving = {1}", _state, _doArchiving);
                // An absent task turns archiving off for this instance; Initialize does not turn
                // it back on.
                _state = ReadingState.DataReading;
                _doArchiving = false;
                return;
            }
            
            // The pass over the current task ends when the answer is empty or zero-size, or its
            // last time mark is later than the pass start.
            if (command.ZeroSize || command.EmptyArchive || command.LastTimeMark > _lastStartArvhiveRead )
            {
                if (_readingLogger.CachedEnabled)
                    _readingLogger.Trace("OnReadArchiveCommandSucceed", "(command.ZeroSize) _state = {0}", _state);
                // Advances to the next task, or after the last one wraps to the first, reports the
                // read cycle complete and resumes data reading.
                if (_currentArchiveTask < _archiveTasks.Count - 1)
                {
                    _currentArchiveTask++;
                    _state = ReadingState.StartArchiveReading;
                }
                else
                {
                    _currentArchiveTask = 0;
                    command.Driver.OnReadCycleCompleted();
                    _state = ReadingState.DataReading;
                }
            }
        }
        #endregion

        #region приоритетные переменные
        public void AddForegroundPin(ControllerPin pin)
        {
            // Locks because foreground pins can be added while batches are being taken from the
            // list.
            lock (_foregroundPins)
            {
                AddForegroundPinInOrder(pin);
            }
        }

        private void AddForegroundPinInOrder(ControllerPin pin)
        {
            // One pass finds both the insertion point and any existing node for the same pin.
            var node = _foregroundPins.First;
            LinkedListNode<ControllerPin> insertNode = null;
            LinkedListNode<ControllerPin> existingNode = null;
            while (node != null)
            {
                if (insertNode == null)
                { 
                    // Inserts before the first strictly lower priority, so equal priorities keep
                    // arrival order, e.g. priorities 5,3,1 plus a new 3 give 5,3,3,1.
                    if (pin.Priority > node.Value.Priority)
                    {
                        insertNode = node;
                    }
                }
                if (node.Value == pin)
                { 
                    existingNode = node;
                }
                node = node.Next;
            }
            // Removing an existing node keeps each pin in the list once, at a position matching
            // its current priority.
            if (existingNode != null)
            { 
                _foregroundPins.Remove(existingNode);
            }
            if (insertNode == null)
            {
                _foregroundPins.AddLast(pin);
            }
            else
            {
                _foregroundPins.AddBefore(insertNode, pin);
            }
        }


        #endregion

       

        public void OnReadArchiveCommandError(ReadArchiveCommand command)
        {
            if (_state == ReadingState.DataReading)
            {
                if (_readingLogger.CachedEnabled)
                    _readingLogger.Trace("OnReadArchiveCommandSucceed", "_state == ReadingState.DataReading");
                return;
            }

            if (_readingLogger.CachedEnabled)
                _readingLogger.Trace("OnReadArchiveCommandError", "(command.ZeroSize) _state = {0}", _state);
            // An error moves on like a finished pass: to the next task, or back to data reading
            // with the cycle reported complete; the failed task keeps its stored label.
            if (_currentArchiveTask < _archiveTasks.Count - 1)
            {
                _currentArchiveTask++;
                _state = ReadingState.StartArchiveReading;
            }
            else
            {
                _currentArchiveTask = 0;
                command.Driver.OnReadCycleCompleted();
                _state = ReadingState.DataReading;
            }
        }

        #region диагностика
        public override string ToString()
        {
            return _manager.ToString() + " - менеджер опроса";
        }
        #endregion

    }
}
