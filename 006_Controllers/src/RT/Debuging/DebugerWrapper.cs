/*
 * Implements a step debugger for controller user tasks. TaskDebuger keeps the requested and
 * reported run state, the next FB to execute and the breakpoints; it sends DebugerCommand frames
 * through the RedundancyManager and takes replies through UpdateDataFromCommand. DebugerWrapper
 * adapts it to ITaskDebuger, turning tree objects into FB numbers and mirroring Stopped,
 * breakpoint and current-FB flags onto tree nodes. The wrapper is only created when the controller
 * has a tree item. Every public wrapper method and the Running setter catch and trace exceptions
 * instead of passing them to the caller.
 */
using System;
using Controllers.Configuration;
using Controllers.RT.Commands;
using AlvaVio.Library;
using SelbeLia.Common.Events;
using SelbeLia.Hlp;
using SelbeLiaLib;

namespace Controllers.RT.Debuging
{
    public class DebugerWrapper : ITaskDebuger
    {
        private TaskDebuger _debuger;

        public DebugerWrapper(TaskDebuger debuger)
        {
            _debuger = debuger;
        }

        /// <summary>
        /// Throws when the object is not an FB of this task; the callers' catch blocks turn that
        /// into a trace entry.
        /// </summary>
        int GetFbNumber(ITreeObjectHlp treeObject)
        {
            if (_debuger.UserTask.HasItem(treeObject.ID))
            {
                return _debuger.UserTask.GetFbNumber(treeObject.ID);
            }
            throw new Exception("Не могу найти FB c ID=" + treeObject.ID);
        }

        ITreeObjectHlp GetTreeObject(int fbNumber)
        {
            return _debuger.UserTask.GetFb(fbNumber);
        }

        /// <summary>
        /// Writes StateFlags only when the bit actually changes, so an unchanged state causes no
        /// property write; a null object is ignored.
        /// </summary>
        void SetStateFlag(ITreeObjectHlp treeObject, EStateFlags flag, bool value)
        {
            if(treeObject == null)
                return;

            UInt32 flagValue = (UInt32) flag;
            UInt32 curStateFlags = treeObject.StateFlags;
            if(value)
            {
                if((curStateFlags & flagValue) == 0)
                    treeObject.StateFlags = curStateFlags | flagValue;
            }
            else
            {
                if ((curStateFlags & flagValue) != 0)
                    treeObject.StateFlags = curStateFlags & ~flagValue;
            }


        }
        #region ITaskDebuger
        public void SetRunningToCOM(bool value)
        {
            try
            {
                ITreeObjectHlp lp = GetTreeObject(0);
                if (lp == null)
                {
                    return;
                }
                // FB 0 is used to reach the task-owner node, whose Stopped flag is set while the
                // task is not running.
                ITreeObjectHlp parent = lp.GetParent(EParentType.TaskOwner);
                SetStateFlag(parent, EStateFlags.Stopped, !value);
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(false, ex);
            }
        }

        public void SetBreakpointToCOM(int fbNumber, bool value)
        {
            try
            {
                SetStateFlag(GetTreeObject(fbNumber), EStateFlags.sfBreakpoint, value);
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(false, ex);
            }

        }

        public void SetCurrentToCom(int fbNumber, bool value)
        {
            try
            {
                SetStateFlag(GetTreeObject(fbNumber), EStateFlags.sfCurrent, value);
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(false, ex);
            }
        }

        /// <summary>
        /// Write-only. Setting it forwards to TaskDebuger.Running, which throws when breakpoints
        /// exist and the task still counts as running.
        /// </summary>
        public bool Running
        {
            set
            {
                try
                {
                    _debuger.Running = value;
                }
                catch (Exception e)
                {
                    TimedTrace.WriteException(false, e);
                }
            }
        }

        public void RunTo(ITreeObject treeObject)
        {
            try
            {
                // The tree object is wrapped, mapped to its FB number and passed to RunTo, which
                // may choose an earlier breakpoint as the stop.
                _debuger.RunTo(GetFbNumber(ITreeObjectHlp.CreateHlp(treeObject)));
            }
            catch (Exception e)
            {
                TimedTrace.WriteException(false, e);
            }
        }

        public void RunToNextFB()
        {
            try
            {
                int nextScadaFBNumber = _debuger.UserTask.GetNextScadaFBNumber(_debuger.NextRunningFbNumber);
                // Targets the FB after the one returned by GetNextScadaFBNumber, wrapping with the
                // FB count: with 10 FBs, 4 gives 5 and 9 gives 0.
                int fbNum = (nextScadaFBNumber + 1) % _debuger.UserTask.NumberOfFB;
                _debuger.RunTo(fbNum);
            }
            catch (Exception e)
            {
                TimedTrace.WriteException(false, e);
            }
        }

        public void RunToEndOfCycle()
        {
            try
            {
                // FB 0 is the goal, so execution runs to the start of the next cycle unless a
                // breakpoint comes first.
                _debuger.RunTo(0);
            }
            catch (Exception e)
            {
                TimedTrace.WriteException(false, e);
            }
        }


        public void SetBreakpoint(ITreeObject treeObject, bool setBreakpoint)
        {
            try
            {
                _debuger.SetBreakpoint(GetFbNumber(ITreeObjectHlp.CreateHlp(treeObject)), setBreakpoint);
            }
            catch (Exception e)
            {
                TimedTrace.WriteException(false, e);
            }
        }

        public void RemoveAllBreakpoints()
        {
            try
            {
                _debuger.RemoveAllBreakpoints();
            }
            catch (Exception e)
            {
                TimedTrace.WriteException(false, e);
            }
        }
        #endregion
    }

    #region ОТЛАДЧИК

    /// <summary>Описывает главный класс отладчика МК302.</summary>
    public class TaskDebuger
    {
        /// <summary>
        /// Null when the controller has no tree item; every use below checks for that.
        /// </summary>
        private DebugerWrapper _wrapper; // обертка дл выставлени флагов в COM

        /// <summary>Задача пользователя</summary>
        private TaskFB _task;

        /// <summary>Драйвер</summary>
        private RedundancyManager _manager;

        /// <summary>Статус отладчика</summary>
        private EDubugerStatus _status = EDubugerStatus.Initializing;

        /// <summary>Запуск/Остановка команды пользователя</summary>
        private bool _runningCommand;

        /// <summary>Состояние системы в контроллере</summary>
        private bool? _runningState;

        /// <summary>Номер следующей выполняемой функции (в контроллере)</summary>
        private int _nextRunningFbNumber;

        /// <summary>Номер функции, на которой ожидается остановка</summary>
        private int _expectedFBNumber;

        /// <summary>Ожидается остановка на заданной функции</summary>
        private bool _expectSomeFBNumber;

        /// <summary>Точки остановы</summary>
        private BreakpointsManager _breakpoints;

        /// <summary>
        /// True while some FB carries the current flag, so UpdateDataFromCommand knows whether an
        /// old flag must be cleared.
        /// </summary>
        private bool _currentSetInCOM; // флаг отображения текущей функции в СОМ
        /// <summary>
        /// Time of the last user Running request. MinValue means there has been none, which makes
        /// Running report the controller state.
        /// </summary>
        private DateTime _runningSet = DateTime.MinValue;

        #region Constructors

        public TaskDebuger(TaskFB userTask, ControllerDriver driver)
        {
            _task = userTask;
            _manager = driver.Manager;
            _breakpoints = new BreakpointsManager(this);

            if (driver.Manager.ProxyFB.ControllerTreeItem != null) //ЕСЛИ У ДАННОГО ДРАЙЕРА ЕСТЬ ЭЛЕМЕНТ В ДЕРЕВЕ(ПОДЕРЖКА ДЕБАГА)
                _wrapper = new DebugerWrapper(this);
        }

        #endregion

        internal DebugerWrapper Wrapper
        {
            get { return _wrapper; }
        }

        public RedundancyManager Manager
        {
            get { return _manager; }
        }

        public TaskFB UserTask
        {
            get { return _task; }
        }

        public int NextRunningFbNumber
        {
            get { return _nextRunningFbNumber; }
        }

        /// <summary>Требуется выполнить команду CheckDebugersStateCommand.</summary>
        public bool NeedToSendCheckDebugersStateCommand
        {
            // True until a reply confirms the last request; UpdateDataFromCommand moves the status
            // back to NotSpecified.
            get { return _status != EDubugerStatus.NotSpecified; }
        }

        #region состояние

        /// <summary>Пользователь просил запушить систему (если еще не задавали точку останова)</summary>
        public bool Running
        {
            get
            {
                // For 20 seconds after a user request the requested value wins. After that the
                // controller's reported state is used, and an unknown state counts as running.
                // Example: setting Running to false while the controller still reports running
                // reads false for 20 s, then true until a reply shows the task stopped.
                if (_runningSet == DateTime.MinValue ||
                    DateTime.UtcNow - _runningSet > TimeSpan.FromSeconds(20))
                {
                    return _runningState ?? true;
                }
                return _runningCommand;
            }
            set
            {
                // SetRunning runs before the new request is stored, so its CheckForRunning sees
                // the previous state. Storing first would make a run request made within 20 s of
                // the previous one fail its own check. If SetRunning throws, nothing is stored.
                SetRunning(value);
                _runningCommand = value;
                _runningSet = DateTime.UtcNow;
            }
        }

        /// <summary>Состояние, которое показывает контроллер (запущен/остановлен).</summary>
        public bool? RunningState
        {
            get { return _runningState; }
        }

        #endregion

        #region команды

        private void SendCommand(EDebugerCommand debugerCommand, int goalFb)
        {
            // The expected outcome is recorded before sending, so a later reply can be matched to
            // it; RunTo also remembers the goal FB.
            switch (debugerCommand)
            {
                case EDebugerCommand.RunTo:
                    _expectedFBNumber = goalFb;
                    _expectSomeFBNumber = true;
                    _status = EDubugerStatus.WhaitingForStoping;
                    break;
                case EDebugerCommand.Stop:
                    _status = EDubugerStatus.WhaitingForStoping;
                    break;
                case EDebugerCommand.Run:
                    _status = EDubugerStatus.WhaitingForStarting;
                    break;
            }

            // The command carries this task's number and the goal FB; Stop and Run send goal 0.
            DebugerCommand command = new DebugerCommand(this, debugerCommand, goalFb);
            _manager.SendDebugerCommand(command);
        }

        private void SendCommand(EDebugerCommand debugerCommand)
        {
            SendCommand(debugerCommand, 0);
        }

        #endregion

        private void CheckForRunning()
        {
            // Operations that pick the next stop from _nextRunningFbNumber need the task stopped;
            // Running decides this, including the 20-second user window.
            if (Running)
            {
                throw new Exception("Не могу выполнить операцию т.к. система в контрелере не остановленна.");
            }
        }

        #region управление

        /// <summary>Устанавливает, убирает точку останова на заданной функции.</summary>
        public void SetBreakpoint(int fbNumber, bool value)
        {
            _breakpoints.SetBreakpoint(fbNumber, value);
            // Adding a breakpoint while running redirects execution to the lowest breakpoint above
            // FB 0, or to FB 0 when there is none; with breakpoints 3 and 7 it runs to 3. Removing
            // a breakpoint sends nothing.
            if (Running & value)
            {
                SendCommand(EDebugerCommand.RunTo, _breakpoints.FindNextRunningFB(0, 0));
            }
        }

        /// <summary>Сбрасывает все точки остановы.</summary>
        public void RemoveAllBreakpoints()
        {
            // Node breakpoint flags are cleared too. Nothing is sent to the controller, so a
            // pending RunTo keeps its goal.
            _breakpoints.Clear();
        }

        public void RunTo(int goalFb)
        {
            CheckForRunning();
            // Stops at the nearest breakpoint between the current FB and the goal: at FB 2 with
            // goal 8 and breakpoints 5 and 9, the command targets 5.
            int fb = _breakpoints.FindNextRunningFB(_nextRunningFbNumber, goalFb);
            SendCommand(EDebugerCommand.RunTo, fb);
        }

        private void SetRunning(bool running)
        {
            if (!running)
            {
                SendCommand(EDebugerCommand.Stop);
                return;
            }
            // Without breakpoints the task simply runs. With them it runs to the next breakpoint
            // after the current FB, else the lowest one before it, else back to the current FB.
            if (!_breakpoints.HasBreakpoints)
            {
                SendCommand(EDebugerCommand.Run);
                return;
            }
            CheckForRunning();
            SendCommand(EDebugerCommand.RunTo, _breakpoints.FindNextRunningFB(_nextRunningFbNumber, _nextRunningFbNumber));
        }

        #endregion

        /// <summary>
        /// Called from DebugerCommand.ProcessResult with one task's reply data. It updates the
        /// reported state and the Stopped flag, moves the current-FB flag, stores the next FB and
        /// advances the status, then notifies the driver.
        /// </summary>
        public void UpdateDataFromCommand(bool running, int nextRunningFb, ControllerDriver driver)
        {
            // состояние отладчика
            _runningState = running;
            if (_wrapper != null)
            {
                _wrapper.SetRunningToCOM(running);
            }

            // текущий fbItem
            if (running)
            {
                // While the task runs no FB is current, so a flag left from the last stop is
                // cleared on the old FB.
                if (_currentSetInCOM)
                {
                    if (_wrapper != null)
                    {
                        _wrapper.SetCurrentToCom(_nextRunningFbNumber, false);
                    }
                    _currentSetInCOM = false;
                }
            }
            else
            {
                if (_currentSetInCOM)
                {
                    // While the task is stopped the flag follows the reported FB: it moves when
                    // the FB changed and is set once when none was set.
                    if (_nextRunningFbNumber != nextRunningFb)
                    {
                        if (_wrapper != null)
                        {
                            _wrapper.SetCurrentToCom(_nextRunningFbNumber, false);
                            _wrapper.SetCurrentToCom(nextRunningFb, true);
                        }
                    }
                }
                else
                {
                    if (_wrapper != null)
                    {
                        _wrapper.SetCurrentToCom(nextRunningFb, true);
                    }
                    _currentSetInCOM = true;
                }
            }
            // Stored only after the flag updates, which need the previous FB number.
            _nextRunningFbNumber = nextRunningFb;

            switch (_status)
            {
                // The first reply ends initialization whatever it reports.
                case EDubugerStatus.Initializing:
                    _status = EDubugerStatus.NotSpecified;
                    break;
                case EDubugerStatus.WhaitingForStarting:
                    if (running)
                    {
                        _status = EDubugerStatus.NotSpecified;
                    }
                    break;
                case EDubugerStatus.WhaitingForStoping:
                    if (!running)
                    {
                        // When no goal FB is expected, any stop completes the wait. Otherwise only
                        // a stop at the expected FB does, and that also clears the expectation.
                        if ((!_expectSomeFBNumber) ||
                            (_expectSomeFBNumber && (_expectedFBNumber == _nextRunningFbNumber)))
                        {
                            _expectSomeFBNumber = false;
                            _status = EDubugerStatus.NotSpecified;
                        }
                    }
                    break;
            }
            driver.OnConnectionStateUpdated();
        }

        #region class BreakpointsManager

        /// <summary>
        /// Keeps breakpoint FB numbers in an unsorted list without duplicates, and mirrors every
        /// change onto the tree nodes when a wrapper exists.
        /// </summary>
        private class BreakpointsManager
        {
            private TaskDebuger _debugger;
            private System.Collections.ArrayList _points = new System.Collections.ArrayList();

            public BreakpointsManager(TaskDebuger debugger)
            {
                _debugger = debugger;
            }

            public void Clear()
            {
                if (_debugger._wrapper != null)
                {
                    foreach (int point in _points)
                    {
                        _debugger._wrapper.SetBreakpointToCOM(point, false);
                    }
                }
                _points.Clear();
            }

            public void SetBreakpoint(int fbNumber, bool value)
            {
                if (!value)
                {
                    // Removing an absent FB leaves the list unchanged but still clears the node
                    // flag.
                    _points.Remove(fbNumber);
                    if (_debugger._wrapper != null)
                    {
                        _debugger._wrapper.SetBreakpointToCOM(fbNumber, false);
                    }
                }
                else
                {
                    if (_points.Contains(fbNumber) == false)
                    {
                        _points.Add(fbNumber);
                        if (_debugger._wrapper != null)
                        {
                            _debugger._wrapper.SetBreakpointToCOM(fbNumber, true);
                        }
                    }
                }
            }

            public bool HasBreakpoints
            {
                get { return _points.Count != 0; }
            }

            /// <summary>
            /// Picks where execution should stop on the way from currentFB to goalFB. When current
            /// is below goal, it takes the smallest breakpoint strictly between them, else the
            /// goal; from 2 to 8 with {5, 9} gives 5. Otherwise it takes the smallest breakpoint
            /// above current, else the smallest below goal, else the goal; from 8 to 3 with {1, 5}
            /// gives 1.
            /// </summary>
            public int FindNextRunningFB(int currentFB, int goalFB)
            {
                if (currentFB < goalFB)
                {
                    System.Collections.ArrayList pointsAhead = new System.Collections.ArrayList();
                    foreach (int point in _points)
                    {
                        if ((point > currentFB) && (point < goalFB))
                        {
                            pointsAhead.Add(point);
                        }
                    }
                    if (pointsAhead.Count == 0)
                    {
                        return goalFB;
                    }
                    pointsAhead.Sort();
                    return (int)pointsAhead[0];
                }
                else
                {
                    System.Collections.ArrayList pointsAhead1 = new System.Collections.ArrayList();
                    System.Collections.ArrayList pointsBack = new System.Collections.ArrayList();

                    foreach (int point in _points)
                    {
                        if (point < goalFB)
                        {
                            pointsBack.Add(point);
                        }
                        if (point > currentFB)
                        {
                            pointsAhead1.Add(point);
                        }
                    }

                    if (pointsAhead1.Count != 0)
                    {
                        pointsAhead1.Sort();
                        return (int)pointsAhead1[0];
                    }

                    if (pointsBack.Count != 0)
                    {
                        pointsBack.Sort();
                        return (int)pointsBack[0];
                    }

                    return goalFB;
                }
            }
        }

        #endregion
    }

    #endregion
}
