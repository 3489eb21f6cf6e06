/*
 * Measures how long one controller command takes and whether it succeeded. CommandStart resets the
 * result and starts the shared timer. CommandEnd stops the timer and records the milliseconds and
 * the success flag. Duration can be read only between that CommandEnd and the next CommandStart.
 * IterationStatistics adds a WorkEnd reading from the same timer, and ControllerStatisticInfo is a
 * read-only bundle of aggregate figures.
 */
using System;
using AlvaVio.Library.Interop;

namespace Controllers.RT.Statistics
{
    public class CommandStatistics
    {
        protected bool _succeed;
        protected bool _ended;
        private bool _started;
        protected double _duration;
        /// <summary>
        /// There is one timer per object, and IterationStatistics reads it as well, so it is
        /// protected rather than private.
        /// </summary>
        protected HighPerformanceTimer _timer = new HighPerformanceTimer();

        public CommandStatistics()
        {
        }
        
        public bool Succeed => _succeed;

        public double Duration
        {
            get
            {
                // Throws for a fresh object, and after a new CommandStart until CommandEnd has
                // run, so a caller never gets a stale or zero reading.
                if (_ended == false || _started == false)
                {
                    throw new Exception("(!_ended || !_started) = true");
                }

                return _duration;
            }
        }

        public bool Started => _started;

        /// <summary>
        /// Virtual so IterationStatistics can also clear its work flag. Resetting every field lets
        /// one object be reused for repeated runs of a command.
        /// </summary>
        public virtual void CommandStart()
        {
            _timer.Start();
            _started = true;
            _ended = false;
            _succeed = false;
            _duration = 0;
        }

        public void CommandEnd(bool succeed)
        {
            // A second CommandEnd without a new CommandStart throws, so a recorded duration cannot
            // be overwritten.
            if (_ended)
                throw new Exception("Уже завершалась.");

            if (_started == false)
                throw new Exception("Нельзя вызывать CommandEnd до CommandStart");

            _timer.Stop();
            _duration = _timer.Duration.TotalMilliseconds;
            // This check comes before _ended is set, so after a negative reading the object stays
            // unended and Duration keeps throwing.
            if (_duration < 0)
                throw new Exception("_duration < 0");

            _ended = true;
            _succeed = succeed;
        }
    }

    /// <summary>
    /// Adds two public pin counters alongside the inherited timing data.
    /// </summary>
    public class ReadDataCommandStatistics : CommandStatistics
    {
        public int NumberOfPins;
        public int NumberOfExternalRefPins;

        public ReadDataCommandStatistics()
        {
        }
    }

    public class IterationStatistics : CommandStatistics
    {
        private double _workDuration;
        private bool _workEnded;

        public double WorkDuration => _workDuration;

        public bool WorkEnded => _workEnded;

        /// <summary>
        /// Records the milliseconds since CommandStart from the same timer, without checking
        /// _ended, so it can mark the end of the work phase before CommandEnd runs.
        /// </summary>
        public void WorkEnd()
        {
            if (Started == false)
                throw new Exception("Нельзя вызывать WorkEnd до CommandStart");

            _timer.Stop();
            _workDuration = _timer.Duration.TotalMilliseconds;
            _workEnded = true;
            if (_workDuration < 0)
                throw new Exception("_workDuration < 0");
        }

        /// <summary>
        /// The base call comes first so the timer and shared flags reset. Then the work flag is
        /// cleared, so no WorkDuration from the previous run stays marked as ended.
        /// </summary>
        public override void CommandStart()
        {
            base.CommandStart();
            _workEnded = false;
        }
    }

    /// <summary>
    /// Fields are set only in the constructor. ControllerStatistics.StatisticInfo fills it with the
    /// driver cycle average, period counts and two command averages.
    /// </summary>
    internal class ControllerStatisticInfo
    {
        private readonly double _cycleAverage;
        private readonly int _aveTimeOfRequest;
        private readonly int _workDuration;
        private readonly int _commandsNum;
        private readonly int _numberOfItems;

        private readonly int _priorityAveTimeOfRequest;
        private readonly int _priorityWorkDuration;
        private readonly int _priorityCommandsNum;
        private readonly int _priorityNumberOfItems;
        private readonly double _readDataAveTimeOfRequest;
        private readonly double _archiveReadAveTimeOfRequest;

        public ControllerStatisticInfo(double cycleAverage, int aveTimeOfRequest, int workDuration,
            int commandsNum, int numberOfItems,
            int priorityAveTimeOfRequest, int priorityWorkDuration, int priorityCommandsNum,
            int priorityNumberOfItems, double readDataAveTimeOfRequest, double archiveReadAveTimeOfRequest)
        {
            _cycleAverage = cycleAverage;
            _aveTimeOfRequest = aveTimeOfRequest;
            _workDuration = workDuration;
            _commandsNum = commandsNum;
            _numberOfItems = numberOfItems;

            _priorityAveTimeOfRequest = priorityAveTimeOfRequest;
            _priorityWorkDuration = priorityWorkDuration;
            _priorityCommandsNum = priorityCommandsNum;
            _priorityNumberOfItems = priorityNumberOfItems;
            _readDataAveTimeOfRequest = readDataAveTimeOfRequest;
            _archiveReadAveTimeOfRequest = archiveReadAveTimeOfRequest;
        }

        public double CycleAverage => _cycleAverage;
        public int AveTimeOfRequest => _aveTimeOfRequest;
        public int WorkDuration => _workDuration;
        public int CommandsNum => _commandsNum;
        public int NumberOfItems => _numberOfItems;

        public int PriorityAveTimeOfRequest => _priorityAveTimeOfRequest;
        public int PriorityWorkDuration => _priorityWorkDuration;
        public int PriorityCommandsNum => _priorityCommandsNum;
        public int PriorityNumberOfItems => _priorityNumberOfItems;
        public double ReadDataAveTimeOfRequest => _readDataAveTimeOfRequest;

        public double ArchiveReadAveTimeOfRequest => _archiveReadAveTimeOfRequest;
    }
}
