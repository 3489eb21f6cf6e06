/*
 * A worker that reads events from a database through subclass hooks and hands them to the
 * project's alarm manager. On the first successful pass, unless the settings skip it, it loads the
 * initial events and adds them without flags. After that it polls GetNewEvents and adds the
 * results with FireEvents, but only when the project has more than one computer and the tracking
 * period is positive; otherwise it sets its cycle period to one hour and stops there. An error
 * raises a system condition and slows the cycle to 10 minutes, and the next success restores the
 * configured period. Init must run before CreateCycle, which reads the settings Init stores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlvaVio.Library;
using SelbeLia.Archive.Events.Settings;
using SelbeLia.Archive.Events.Statistics;
using SelbeLia.Common.Events;
using SelbeLia.Cycles;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Events;
using SelbeLia.Interfaces;

namespace SelbeLia.Archive.Events
{
    //--------------------------------------------------------------------------
    // Обрабатывает события, полученные от БД, и отправляет их Менеджеру сообщений
    //--------------------------------------------------------------------------
    public abstract class ProviderTrackingBase: IWorker
    {
        //----------------------------------------------------------------------
        private bool _trackOtherComputerEvents;

        /// <summary>
        /// Starts as true when InitAlarmManagerOnStart is off, so the initial load is skipped.
        /// </summary>
        private bool _alarmManagerInited;

        private AlarmManagerHlp _alarmManager;
        private string _cycleIDAndDescription;
        private IProjectHlp _project;
        private DBProviderBase _provider;

        private TrackingStatistics _statistic;
        private readonly Edge _onTrackingError = new Edge();
        
        private DBProviderSettings _settings;
        private RTCycle _rtCycle;

        //----------------------------------------------------------------------
        protected ProviderTrackingBase() { }

        protected abstract List<EventData> GetEventsForAlarmManagerInitialization();
        public static readonly TimeSpan CyclePeriodDisconnected = TimeSpan.FromMinutes(10);
        
        protected abstract List<EventData> GetNewEvents();

        //----------------------------------------------------------------------
        protected void Init(DBProviderBase provider)
        {
            _provider = provider;
            _project = _provider.Project;
            _cycleIDAndDescription = string.Format("Сообщения (отслеживание изменений):  {0} ({1})", _provider.ConnectorName, _provider.ProjectName);

            _statistic = new TrackingStatistics();

            _settings = _provider.Settings;

            if (!_settings.InitAlarmManagerOnStart)
                _alarmManagerInited = true;

            // With one computer, or a zero period, only the initial load ever runs.
            _trackOtherComputerEvents = _project.Computers.Count > 1 && _settings.TrackingCyclePeriod > TimeSpan.Zero;
        }

        //----------------------------------------------------------------------
        public bool Update()
        {
            // Does nothing until the provider's runtime init has succeeded.
            if (!_provider.InitRuntimeByRequestIfNeed())
                return false;

            try
            {
                // The flag is set only after InitAlarmManager succeeds, so a failed load is
                // retried on the next pass. The counter records 0 events when the read throws.
                if (!_alarmManagerInited)
                {
                    List<EventData> activeEvents = null;
                    try
                    {
                        _statistic.ActiveCounter.OnBegin();
                        activeEvents = GetEventsForAlarmManagerInitialization();
                    }
                    finally
                    {
                        _statistic.ActiveCounter.OnEnd(activeEvents != null ? activeEvents.Count : 0);
                    }
                    InitAlarmManager(activeEvents);
                    _alarmManagerInited = true;
                }
                if (!_trackOtherComputerEvents)
                {
                    // Nothing is left to poll, so the cycle drops to one pass per hour.
                    RTCycle.Period = TimeSpan.FromHours(1);
                    return true;
                }

                List<EventData> events = null;
                try
                {
                    _statistic.NewCounter.OnBegin();
                    events = GetNewEvents();
                }
                finally
                {
                    _statistic.NewCounter.OnEnd(events != null ? events.Count : 0);
                }
                // A null or empty result sends nothing.
                if (events != null && events.Count > 0)
                {
                    SendNewEventsToAlarmManager(events);
                }
                _onTrackingError.SetNewValue(false);
                // Restores the configured period after a pass that succeeded, including after an
                // error had slowed the cycle.
                RTCycle.Period = _settings.TrackingCyclePeriod;

            }
            catch (Exception exc)
            {
                _onTrackingError.SetNewValue(true);
                // The alarm and the slowdown to 10 minutes happen only when LeadingEdge is set.
                // Update returns true even after an error.
                if (_onTrackingError.LeadingEdge)
                {
                    RTCycle.Period = CyclePeriodDisconnected;
                    _provider.AlarmManager.OnSystemCondition(ESysConditions.scDBConnectorEventError, _provider.ConnectorID, string.Format("({0}) Архивирование сообщений - отслеживание изменений: {1}", _provider.ConnectorName, exc.Message), EventStatus.SimpleEvent);
                }
            }
            return true;
        }
        //----------------------------------------------------------------------
        public RTCycle CreateCycle()
        {
            // The first period comes from the tracking settings.
            _rtCycle = new RTCycle(_settings.TrackingCyclePeriod, TimeSpan.FromMilliseconds(500), CycleID);
            RTCycle.AddWorker(this);
            return RTCycle;
        }
        public string CycleID
        {
            get { return _cycleIDAndDescription; }
        }

        AlarmManagerHlp AlarmManager
        {
            get
            {
                // The project's alarm manager is fetched on first use and cached.
                if (_alarmManager == null)
                    _alarmManager = _project.AlarmManager;
                
                return _alarmManager;
            }
        }

        public TrackingStatistics Statistic
        {
            get { return _statistic; }
        }

        public bool AlarmManagerInited
        {
            get { return _alarmManagerInited; }
        }

        public RTCycle RTCycle
        {
            get
            {
                return _rtCycle;
            }
        }

        private void SendNewEventsToAlarmManager(List<EventData> events)
        {
            // Each record is converted with ToCom and added with FireEvents; InitAlarmManager
            // below adds records the same way but with no flags.
            AlarmManager.AddEventsInternal(
                        events.ConvertAll((input) =>
                        {
                            return input.ToCom();
                        }
                        ).ToArray(),
                        EAddEventsInternalFlags.FireEvents);
        }

        private void InitAlarmManager(List<EventData> events)
        {
            AlarmManager.AddEventsInternal(
                        events.ConvertAll((input) =>
                        {
                            return input.ToCom();
                        }
                        ).ToArray(),
                        0);
        }

        public override string ToString()
        {
            return "выполнение";
        }
    }
}
