/*
 * Removes old and excess events from one provider's database each time Update is called as a cycle
 * worker. Init has to run first. It copies the schedule, depths and period from the provider
 * settings and keeps the settings object for the space limits. Each Update cleans by age, either
 * once a day at configured local times or once per cleaning period. It then re-measures the tables
 * at most once per space-check period and deletes the excess rows in capped batches spread over
 * later calls. Derived classes perform the deletions and report table sizes, and each deletion is
 * wrapped in statistics begin/end calls.
 */
using System;
using SelbeLia.Archive.Events.Settings;
using SelbeLia.Archive.Events.Statistics;
using SelbeLia.Archive.Common;
using SelbeLia.Services.ConditionsService;
using SelbeLia.Common.Events;
using SelbeLia.Cycles;
using AlvaVio.Library;

namespace SelbeLia.Archive.Events.Cleaning
{
    public abstract class CleanerBase : IWorker
    {
        private int _hourOfChangingCleaning;
        private int _minuteOfChangingCleaning;
        private TimeSpan _changingDepth;

        private int _hourOfDataCleaning;
        private int _minuteOfDataCleaning;
        private TimeSpan _dataDepth;

        private bool _useSchedule;
        /// <summary>
        /// Starts at DateTime.MinValue, so the first Update in period mode cleans at once.
        /// </summary>
        private DateTime _lastCleaningTime;
        /// <summary>
        /// MinValue lets today's scheduled time count as not yet handled on the first call.
        /// </summary>
        private DateTime _lastChangingScheduleTime = DateTime.MinValue;
        private DateTime _lastDataScheduleTime = DateTime.MinValue;
        private TimeSpan _cleaningPeriod;
        private string _name;

        private DBProviderBase _provider;
        private CleaningStatistics _statistic;
        private DBProviderSettings _settings;

        private DateTime _lastSpaceCheckTime = DateTime.MinValue;
        /// <summary>
        /// Rows still waiting to be deleted: SpaceCheck sets them and SpaceClean lowers them one
        /// batch per call.
        /// </summary>
        private long _dataRowsToClean;
        private long _cacheRowsToClean;
        private string _overflowErrorMessage;
        private readonly Edge _onError = new Edge();

        public CleaningStatistics Statistic { get { return _statistic; } }

        /// <summary>
        /// Each overload pair deletes cache ("changing") or data rows, either older than a depth or
        /// up to a row count, and returns a count that is handed to the statistics.
        /// </summary>
        protected abstract int CleanChangingInternal(TimeSpan depth);
        protected abstract int CleanChangingInternal(long rows);
        protected abstract int CleanDataInternal(TimeSpan depth);
        protected abstract int CleanDataInternal(long rows);
        protected abstract TableInfo DataTableInfo { get; }
        protected abstract TableInfo CacheTableInfo { get; }

        /// <summary>
        /// The schedule fields receive copies of the settings values, while the space limits and
        /// batch sizes are read live from _settings on every call.
        /// </summary>
        protected virtual void Init(DBProviderBase provider)
        {
            _provider = provider;
            _settings = _provider.Settings;
            _statistic = new CleaningStatistics(_settings.MaxCacheSpaceUsed, _settings.MaxDataSpaceUsed);

            _hourOfChangingCleaning = _settings.HourOfChangingCleaning;
            _minuteOfChangingCleaning = _settings.MinuteOfChangingCleaning;
            _changingDepth = _settings.ChangingDepth;
            _hourOfDataCleaning = _settings.HourOfDataCleaning;
            _minuteOfDataCleaning = _settings.MinuteOfDataCleaning;
            _dataDepth = _settings.DataDepth;
            _useSchedule = _settings.UseSchedule;
            _cleaningPeriod = _settings.CleaningPeriod;
            _name = _settings.Name;

            // The overflow alarm text is built once, for example "(Main)" followed by the
            // condition's name.
            string spaceStr = _provider.Project.GetService<ConditionsService>()[ESysConditions.scDBConnectorEventOverflow].Name;
            _overflowErrorMessage = string.Format("({0}){1}", _provider.ConnectorName, spaceStr);
        }

        public bool Update()
        {
            // Returns false without cleaning while the provider's runtime cannot be initialised.
            if (!_provider.InitRuntimeByRequestIfNeed())
                return false;

            // All bookkeeping times are in UTC; only the daily schedule is worked out in local
            // time and then converted.
            DateTime now = DateTime.UtcNow;

            try
            {
                if (_useSchedule)
                    ScheduleClean(now);
                else
                    PeriodClean(now);

                SpaceCheck(now);
                SpaceClean();

                _onError.SetNewValue(false);
            }
            catch (Exception e)
            {
                // The error flag is set on each failure, but the alarm is raised only when
                // _onError reports a leading edge. A successful call sets the flag back to false.
                _onError.SetNewValue(true);
                if (_onError.LeadingEdge)
                {
                    _provider.AlarmManager.OnSystemCondition
                        (ESysConditions.scDBConnectorEventError,
                        _provider.ConnectorID,
                        string.Format("({0}) Архивирование сообщений - очистка базы: {1}", _provider.ConnectorName, e.Message),
                        EventStatus.SimpleEvent);
                }
                throw;
            }
            return true;
        }

        private void SpaceClean()
        {
            // The overflow condition is sent on every call: EventOn while either table has rows
            // pending, otherwise EventOff.
            _provider.AlarmManager.OnSystemCondition
                (ESysConditions.scDBConnectorEventOverflow,
                    _provider.ID,
                    _overflowErrorMessage,
                    (_dataRowsToClean > 0 || _cacheRowsToClean > 0) ? EventStatus.EventOn : EventStatus.EventOff);

            if (_dataRowsToClean > 0)
            {
                // The batch is capped. For example, 25000 pending rows with a cap of 10000 are
                // deleted as 10000, 10000 and then 5000 over three calls. The counter drops by the
                // rows requested, not by the count returned.
                long rows = _dataRowsToClean <= _settings.MaxDataRowToCleanByOneTime ? _dataRowsToClean : _settings.MaxDataRowToCleanByOneTime;
                int res = 0;
                try
                {
                    _statistic.DataByCount.OnBegin();
                    res = CleanDataInternal(rows);
                }
                finally
                {
                    _statistic.DataByCount.OnEnd(res);
                }
                _dataRowsToClean -= rows;
                _statistic.DataTable.SetRowsToClearCount(_dataRowsToClean);
            }
            if (_cacheRowsToClean > 0)
            {
                long rows = _cacheRowsToClean <= _settings.MaxCacheRowToCleanByOneTime ? _cacheRowsToClean : _settings.MaxCacheRowToCleanByOneTime;
                int res = 0;
                try
                {
                    _statistic.CacheByCount.OnBegin();
                    res = CleanChangingInternal(rows);
                }
                finally
                {
                    _statistic.CacheByCount.OnEnd(res);
                }
                _cacheRowsToClean -= rows;
                _statistic.CacheTable.SetRowsToClearCount(_cacheRowsToClean);
            }
        }

        private void SpaceCheck(DateTime now)
        {
            // _lastSpaceCheckTime starts at MinValue, so the first call always measures.
            if (now - _lastSpaceCheckTime < _settings.SpaceCheckPeriod)
                return;
            _lastSpaceCheckTime = now;

            // A limit of 0 switches measuring off for that table, and any count already pending is
            // left unchanged.
            if (_settings.MaxDataSpaceUsed > 0)
            {
                _statistic.DataTable.SetNewTableInfo(DataTableInfo);
                _dataRowsToClean = GetRowsToClean(_statistic.DataTable, _settings.OverheadDataPercentToStartClean, _settings.GoalDataOverheadPercentAfterClean);
                _statistic.DataTable.SetRowsToClearCount(_dataRowsToClean);
            }

            if (_settings.MaxCacheSpaceUsed > 0)
            {
                _statistic.CacheTable.SetNewTableInfo(CacheTableInfo);
                _cacheRowsToClean = GetRowsToClean(_statistic.CacheTable, _settings.OverheadCachePercentToStartClean, _settings.GoalCacheOverheadPercentAfterClean);
                _statistic.CacheTable.SetRowsToClearCount(_cacheRowsToClean);
            }
        }

        /// <summary>
        /// The start threshold is a percentage compared against statistic.Overhead as a fraction.
        /// The target is the row count that fills the goal percentage of MaxSpaceUsed. For example,
        /// with 120000 rows, MaxSpaceUsed 100000, a goal of 80 and OneRowSpace 1, the target is
        /// 80000 rows, so 40000 rows are returned.
        /// </summary>
        private long GetRowsToClean(TableStatistic statistic, double overheadPercentToStartClean, double goalOverheadPercentAfterClean)
        {
            if (statistic.Overhead <= overheadPercentToStartClean / 100.0d)
                return 0;

            long rows = (long)(statistic.Rows - (statistic.MaxSpaceUsed * goalOverheadPercentAfterClean / 100) / statistic.OneRowSpace);
            // A table already below the goal gives a negative figure, which is returned as 0.
            if (rows <= 0)
                return 0;

            return rows;
        }

        private void PeriodClean(DateTime now)
        {
            if (now - _lastCleaningTime < _cleaningPeriod)
                return;
            // The time is recorded before cleaning, so a failing clean still waits a full period
            // before it is tried again.
            _lastCleaningTime = now;

            if (_changingDepth != TimeSpan.Zero)
                CleanChanging(_changingDepth);

            if (_dataDepth != TimeSpan.Zero)
                CleanData(_dataDepth);
        }
        private void ScheduleClean(DateTime now)
        {
            if (_changingDepth != TimeSpan.Zero)
            {
                DateTime dt = GetTodayTime(_hourOfChangingCleaning, _minuteOfChangingCleaning, now);
                // After the scheduled time, cleaning runs once for the local day.
                if (now >= dt && _lastChangingScheduleTime < dt)
                {
                    // Storing now, which is at or after dt, stops the same day's dt from matching
                    // again; the next local day yields a later dt.
                    _lastChangingScheduleTime = now;
                    CleanChanging(_changingDepth);
                }
            }

            if (_dataDepth != TimeSpan.Zero)
            {
                DateTime dt = GetTodayTime(_hourOfDataCleaning, _minuteOfDataCleaning, now);
                if (now >= dt && _lastDataScheduleTime < dt)
                {
                    _lastDataScheduleTime = now;
                    CleanData(_dataDepth);
                }
            }
        }

        /// <summary>
        /// Builds today's local hour:minute and converts it to UTC. For example, 02:30 at UTC+3
        /// becomes 23:30 UTC on the previous day. An hour or minute out of range makes the DateTime
        /// constructor throw.
        /// </summary>
        private DateTime GetTodayTime(int hour, int minute, DateTime now)
        {
            DateTime localTime = now.ToLocalTime();
            return new DateTime(localTime.Year, localTime.Month, localTime.Day, hour, minute, 0, DateTimeKind.Local).ToUniversalTime();
        }

        private void CleanChanging(TimeSpan depth)
        {
            // res stays 0 if the deletion throws; finally still closes the statistics interval
            // with that 0.
            int res = 0;
            try
            {
                _statistic.CacheByTime.OnBegin();
                res = CleanChangingInternal(depth);
            }
            finally
            {
                _statistic.CacheByTime.OnEnd(res);
            }
        }

        private void CleanData(TimeSpan depth)
        {
            int res = 0;
            try
            {
                _statistic.DataByTime.OnBegin();
                res = CleanDataInternal(depth);
            }
            finally
            {
                _statistic.DataByTime.OnEnd(res);
            }
        }

        public override string ToString()
        {
            return _name;
        }
    }
}
