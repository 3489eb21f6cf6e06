/*
 * Pages archived events for one source out of the Oracle store, forwards or backwards in time,
 * through a stored procedure that returns a cursor. New builds the enumerator, and Init takes
 * settings from the provider, builds the filter and calls Reset, which places a time cursor at the
 * filter's start or end bound. Each NextInternal call opens a connection and asks for a batch
 * starting at that cursor. It passes the rows through the filter, then moves the cursor to the
 * newest timestamp read. It also remembers the RecIDs seen at that timestamp, so the next batch
 * skips rows that were already handled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SelbeLia.Hlp.Events;
using System.Data.OracleClient;
using SelbeLia.Hlp;
using AlvaVio.Library.DB;
using SelbeLia.Archive.Events.Reading;
using SelbeLia.Interfaces;
using AlvaVio.Library;

namespace SelbeLia.Archive.Events.Oracle
{
    class OracleEnumerator : OneSourceEnumeratorBase
    {
        #region .  Methods .

        private OracleEnumerator()
            : base()
        {
        }

        /// <summary>
        /// Factory; the constructor is private, so every instance goes through Init before use.
        /// </summary>
        public static OracleEnumerator New(
            OracleEventProvider provider,
            EventFilterData filterData,
            bool inverse,            
            ITreeItemHlp currentItem
        )
        {
            OracleEnumerator manager = new OracleEnumerator();
            manager.Init(filterData, inverse, provider, currentItem);

            return manager;
        }

        private void Init(
            EventFilterData filterData,
            bool inverse,
            OracleEventProvider provider,
            ITreeItemHlp currentItem
        )
        {
            // The base class keeps the provider's reading statistic.
            base.Init(provider.Statistic.ReadingStatistic);

            _provider = provider;

            _inverse = inverse;

            // When a positive celt is smaller than this, each query asks for this many rows
            // instead.
            _minRequestEventCount = _provider.Settings.MinRequestEventCount;

            _filter = EventFilter.New(
                filterData,
                currentItem
            );

            // Reset reads _filter and _inverse, so it must run after both are set.
            Reset();
        }

        public override void AddHostTreeItemIfNeed(ITreeItemHlp archive)
        {
            _filter.AddHostTreeItemIfNeed(archive);
        }

        /// <summary>
        /// Runs query passes until celt events pass the filter, a pass returns fewer rows than it
        /// asked for, or a pass reads no rows at all. With celt 0 it runs a single pass, asks the
        /// procedure for a count of 0 and keeps every row that passes the filter. The connection is
        /// disposed when the call returns.
        /// </summary>
        protected override List<EventRec> NextInternal(int celt)
        {
            List<EventRec> result = new List<EventRec>();
            using (OracleConnection connection = _provider.Connection)
            {
                // The database objects are checked once per enumerator, on the first read.
                if (!_checkedForReadingObjects)
                {
                    _provider.CheckReadEventFunctionality(connection);
                    _checkedForReadingObjects = true;
                }

                bool continueReading = true;
                while (
                    continueReading &&
                    ((result.Count < celt) || (celt == 0))
                )
                {
                    // Example: celt 10 with a minimum of 100 and 3 RecIDs remembered from the last
                    // pass gives 100 + 3 = 103; celt 500 gives 503; celt 0 stays 0.
                    int requestCount = (
                        ((celt > 0) && (celt < _minRequestEventCount))
                        ? _minRequestEventCount
                        : celt
                    );

                    // The query restarts at _lastTimeStamp, so rows already handled at that
                    // timestamp come back and are skipped; adding their count keeps those repeats
                    // from using up the batch.
                    if (requestCount != 0)
                        requestCount += _lastRecIDs.Count;

                    OracleCommand command = this.CreateCommand(
                        connection,
                        requestCount
                    );

                    // последние события с последнего времени
                    List<EventID> datas = new List<EventID>();
                    using (OracleDataReader cursor = command.ExecuteReader())
                    {
                        // Counts every row fetched, including skipped, filtered-out and failed
                        // rows, so that it can be compared with requestCount.
                        int rowsReadCount = 0;
                        do
                        {
                            while ((cursor.Read()) && (
                                (result.Count < celt) || (celt == 0)
                            ))
                            {
                                rowsReadCount++;
                                EventData data = null;
                                try
                                {
                                    DateTime activeTime = DBConverter.ConvertDBTime(cursor["ActiveTime"]).Value;
                                    ulong recID = ConversionUtils.Convert<ulong>(cursor["RecID"]);
                                    if (datas.Count > 0)
                                    {
                                        // A row whose time differs from the first entry's clears
                                        // the list, so after the loop datas holds only the IDs
                                        // that share the last row's time.
                                        if (datas[0].ActiveTime != activeTime)
                                        {
                                            datas.Clear();
                                        }
                                    }
                                    // Recorded before the duplicate check, so a skipped row stays
                                    // in the skip set for the next pass.
                                    datas.Add(new EventID((ulong)activeTime.ToFileTimeUtc(), recID));

                                    // Same timestamp and RecID as a row from an earlier pass: it
                                    // was already returned or filtered out, so it is not read
                                    // again.
                                    if (
                                        (activeTime == _lastTimeStamp) &&
                                        _lastRecIDs.ContainsKey(recID)
                                    )
                                    {
                                        continue;
                                    }

                                    data = this.ReadEvent(cursor);
                                    if (_filter.Test(data))
                                    {
                                        result.Add(
                                            EventRec.New(
                                                data,
                                                _provider.Project
                                            )
                                        );
                                    }
                                }
                                catch (Exception exc)
                                {
                                    // A bad row is traced with whatever was read of it (null if
                                    // the failure came before ReadEvent), and reading goes on with
                                    // the next row.
                                    TimedTrace.WriteException(
                                        false,
                                        exc,
                                        data
                                    );
                                }
                            }

                            // Once celt is met, no further result sets are walked and the
                            // remaining rows stay unread.
                            if ((result.Count >= celt) && (celt != 0))
                                break;
                        }
                        while (cursor.NextResult());

                        // Another pass only follows a full page; a short page means the range is
                        // exhausted. With celt 0, requestCount is 0 and reading stops after one
                        // pass.
                        continueReading = ((rowsReadCount == requestCount) && (requestCount > 0));
                    }

                    // The cursor moves to the newest timestamp read. If no rows were read, it
                    // stays where it was and reading stops.
                    if (datas.Count > 0)
                    {
                        _lastTimeStamp = datas[0].ActiveTime;

                        // The skip set is rebuilt on every pass that read a row.
                        _lastRecIDs.Clear();
                        // The value 1 is a placeholder; only the keys are used, as a set.
                        foreach (EventID eventID in datas)
                            _lastRecIDs[eventID.RecID] = 1;
                    }
                    else
                        continueReading = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Builds the read call from the project, the current time cursor, a direction flag and a
        /// row count; rows come back in the output ref cursor. RecID is always sent as 0, and
        /// repeats at the boundary time are removed on this side through _lastRecIDs.
        /// </summary>
        private OracleCommand CreateCommand(OracleConnection connection, int requestCount)
        {
            OracleCommand command = new OracleCommand("SelbeLiaEventReadRaw", connection)
            {
                CommandType = System.Data.CommandType.StoredProcedure,
                CommandTimeout = _provider.TimeoutReadEventCommand
            };

            command.Parameters.Add("a_ProjectID", OracleType.Int32).Value = _provider.ProjectID;
            command.Parameters.Add("a_ActiveTime", OracleType.Timestamp).Value = _lastTimeStamp;
            command.Parameters.Add("a_RecID", OracleType.Number).Value = 0;
            command.Parameters.Add("a_Inverse", OracleType.Int16).Value = (_inverse ? 1 : 0);
            command.Parameters.Add("a_Celt", OracleType.Int32).Value = requestCount;

            command.Parameters.Add("a_OutCursor", OracleType.Cursor).Direction = System.Data.ParameterDirection.Output;

            return command;
        }

        /// <summary>
        /// Maps one cursor row to EventData. The EventID pairs ActiveTime, as a UTC FILETIME value,
        /// with RecID; OracleWriter turns that value back into a timestamp for acks. ActiveTime is
        /// taken with .Value, while InactiveTime and AckTime keep the converter's nullable result.
        /// </summary>
        private EventData ReadEvent(OracleDataReader reader)
        {
            EventData data = new EventData();
            data.ActiveTime = DBConverter.ConvertDBTime(reader["ActiveTime"]).Value;
            ulong recID = ConversionUtils.Convert<ulong>(reader["RecID"]);
            data.EventID = new EventID((ulong)data.ActiveTime.ToFileTimeUtc(), recID);
            data.SourceID = DBConverter.ConvertDBValue<int>(reader["SourceID"]);
            data.ObjectID = DBConverter.ConvertDBValue<int>(reader["ObjectID"]);
            data.Condition = DBConverter.ConvertDBValue<int>(reader["Condition"]);
            data.Subcondition = DBConverter.ConvertDBValue<short>(reader["Subcondition"]);
            data.NewState = DBConverter.ConvertDBValue<OpcEventState>(reader["NewState"]);
            data.InactiveTime = DBConverter.ConvertDBTime(reader["InactiveTime"]);
            data.AckTime = DBConverter.ConvertDBTime(reader["AckTime"]);
            data.ActorID = DBConverter.ConvertDBValue<int>(reader["ActorID"]);
            data.ActorCompID = DBConverter.ConvertDBValue<int>(reader["ActorCompID"]);
            data.EventType = DBConverter.ConvertDBValue<OpcEventType>(reader["EventType"]);
            data.Quality = DBConverter.ConvertDBValue<ushort>(reader["Quality"]);
            data.Message = DBConverter.ConvertDBValue<string>(reader["Message"]);
            data.EventSourceType = DBConverter.ConvertDBValue<SelbeLiaEventType>(reader["EventSourceType"]);
            data.AckRequired = DBConverter.ConvertDBValue<bool>(reader["AckRequired"]);
            data.Category = DBConverter.ConvertDBValue<int>(reader["Category"]);
            data.Severity = DBConverter.ConvertDBValue<uint>(reader["Severity"]);
            data.Channels = DBConverter.ConvertDBValue<uint>(reader["Channels"]);
            data.Comment = DBConverter.ConvertDBValue<string>(reader["AckComment"]);

            return data;
        }

        public override void Skip(int celt)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Puts the cursor at the filter's bound for the reading direction. When inverse, that is
        /// the end time, or the maximum SQL time; otherwise it is the start time, or the minimum.
        /// The boundary RecIDs are forgotten.
        /// </summary>
        public override void Reset()
        {
            _lastRecIDs.Clear();
            if (_inverse)
                if (_filter.UseEndTime)
                    _lastTimeStamp = _filter.EndTime.Value;
                else
                    _lastTimeStamp = DBConverter.SqlMaxTime;
            else
                if (_filter.UseStartTime)
                    _lastTimeStamp = _filter.StartTime.Value;
                else
                    _lastTimeStamp = DBConverter.SqlMinTime;
        }

        #endregion

        #region .  Variables .

        private OracleEventProvider _provider;
        private int _minRequestEventCount;
        private EventFilter _filter;
        /// <summary>
        /// Time the next query starts from; set by Reset and by each pass of NextInternal that
        /// reads rows.
        /// </summary>
        private DateTime _lastTimeStamp;
        /// <summary>
        /// RecIDs already handled at _lastTimeStamp.
        /// </summary>
        private Dictionary<UInt64, int> _lastRecIDs = new Dictionary<ulong, int>();
        private bool _inverse;
        /// <summary>
        /// Set after the first CheckReadEventFunctionality call that does not throw.
        /// </summary>
        private bool _checkedForReadingObjects = false;

        #endregion
    }
}
