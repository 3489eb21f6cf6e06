/*
 * Reads archived events page by page from SQL Server through a stored procedure, forward or
 * backward in time depending on _inverse. A cursor made of the last timestamp and the record IDs
 * already returned at that timestamp lets each request continue where the previous one ended. New
 * creates the enumerator, and Init sets provider, filter and minimum request size, then Reset
 * places the cursor at the filter's start or end time. NextInternal keeps requesting until enough
 * filtered events are gathered or a request returns fewer rows than asked, converting each row
 * with ReadEvent and testing it against the filter. Skip is not supported.
 */
using SelbeLia.Archive.Common;

using SelbeLia.Archive.Events.Reading;
using SelbeLia.Common.Events;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Events;
using SelbeLia.Interfaces;
using AlvaVio.Library;
using AlvaVio.Library.DB;
using System;
using System.Collections.Generic;
using System.Linq;

using System.Data;
using System.Data.SqlClient;
using SelbeLia.Archive.Common.MSSQL;
using SelbeLia.Archive.Events.MSSQL;

namespace SelbeLia.Archive.Events.MSSQL
{
    internal class MSSQLEnumerator:OneSourceEnumeratorBase
    {
        #region New/Init
        private MSSQLEnumerator() {}

        public static MSSQLEnumerator New(MSSQLEventProvider provider, EventFilterData filterData, bool inverse, ITreeItemHlp currentItem)
        {
            var retVal = new MSSQLEnumerator();
            retVal.Init(filterData, inverse, provider, currentItem);
            return retVal;
        }

        private void Init(EventFilterData filterData, bool inverse, MSSQLEventProvider provider, ITreeItemHlp currentItem)
        {
            // Passes the provider's reading statistic to the base class before any other setup.
            Init(provider.Statistic.ReadingStatistic);

            _provider = provider;

            _inverse = inverse;

            // Lower bound on rows per request, so small celt values still fetch a larger page.
            _minRequestEventCount = _provider.Settings.MinRequestEventCount;

            _filter = EventFilter.New(filterData, currentItem);

            // Reset must run after _filter and _inverse are set, because it reads both to place
            // the cursor.
            Reset();
        }
        #endregion

        public override void AddHostTreeItemIfNeed(SelbeLia.Hlp.ITreeItemHlp archive)
        {
            _filter.AddHostTreeItemIfNeed(archive);
        }

        protected override List<EventRec> NextInternal(int celt)
        {
            var resultList = new List<EventRec>();

            using (var connection = _provider.Connection)
            {
                // Checked once per enumerator; the flag is set only after the check returns.
                if (!_checkedForReadingObjects)
                {
                    _provider.CheckReadEventFunctionality(connection);
                    _checkedForReadingObjects = true;
                }

                var countGetFromArchiveTable = true;

                while (countGetFromArchiveTable && (resultList.Count < celt || celt == 0))
                {

                    // Small requests are raised to the minimum, then enlarged by the IDs already
                    // seen at the cursor timestamp, since those rows come back and are skipped;
                    // e.g. celt 5, minimum 100, 3 seen IDs gives 103.
                    var requestCount = celt > 0 && celt < _minRequestEventCount ? _minRequestEventCount : celt;
                    if (requestCount != 0)
                    {
                        requestCount = requestCount + _lastRecIDs.Count;
                    }
                    var command = CreateCommand(connection, requestCount);

                    var lastEventIDs = new List<EventID>();
                    using (var reader = command.ExecuteReader())
                    {
                        var itemCount = 0;
                        // Loops over every result set the procedure returns.
                        do
                        {
                            while (reader.Read() && (resultList.Count < celt || celt == 0))
                            {
                                itemCount++;
                                EventData evRec = null;
                                try
                                {
                                    var timeStamp = ConversionUtils.Convert<ulong>(reader[@"TimeStamp"]);
                                    var recID = ConversionUtils.Convert<ulong>(reader[@"RecID"]);
                                    // Cleared whenever the timestamp changes, so after the pass it
                                    // holds every ID of the last timestamp read; rows (10,1),
                                    // (10,2), (11,5) leave only (11,5).
                                    if (lastEventIDs.Count > 0 && lastEventIDs[0].TimeStamp != timeStamp)
                                        lastEventIDs.Clear();
                                    lastEventIDs.Add(new EventID(timeStamp, recID));
                                    // Rows already returned at the cursor timestamp are skipped
                                    // but still counted in itemCount and recorded in lastEventIDs
                                    // above.
                                    if (timeStamp == _lastTimeStamp && _lastRecIDs.ContainsKey(recID))
                                        continue;
                                    evRec = ReadEvent(reader);
                                    // Rows rejected by the filter are not returned but still move
                                    // the cursor forward.
                                    if (_filter.Test(evRec))
                                        resultList.Add(EventRec.New(evRec, _provider.Project));
                                }
                                catch (Exception ex)
                                {
                                    // A row that fails to convert is traced and dropped, and
                                    // reading goes on; if the failure is in the ID columns, evRec
                                    // is still null in the trace.
                                    TimedTrace.WriteException(false, ex, evRec);
                                }
                            }

                            if (resultList.Count >= celt && celt != 0)
                                break;
                        }
                        while (reader.NextResult());

                        // Only a full page suggests more rows remain; a short page, or an early
                        // break once celt is reached, ends the outer loop.
                        countGetFromArchiveTable = itemCount == requestCount && requestCount > 0;
                    }

                    // The cursor advances only when this pass read a row. Otherwise the old
                    // cursor is kept and reading stops.
                    if (lastEventIDs.Count > 0)
                    {
                        // The cursor moves to the last timestamp read, and its ID set is rebuilt
                        // from every row at that timestamp, including ones skipped as repeats.
                        _lastTimeStamp = lastEventIDs[0].TimeStamp;
                        _lastRecIDs.Clear();
                        foreach (var eventID in lastEventIDs)
                            _lastRecIDs[eventID.RecID] = 1;
                    }
                    else
                        countGetFromArchiveTable = false;
                }
            }
            return resultList;
        }

        private SqlCommand CreateCommand(SqlConnection connection, int requestCount)
        {
            SqlCommand command = new SqlCommand("SelbeLiaEventReadRaw", connection)
            {
                CommandType = CommandType.StoredProcedure,
                CommandTimeout = _provider.TimeoutReadEventCommand
            };

            command.Parameters.Add("@ProjectID", SqlDbType.Int).Value = _provider.ProjectID;
            // The request always starts at _lastTimeStamp with @RecID 0, so rows sharing the
            // cursor timestamp return and are removed by _lastRecIDs.
            command.Parameters.Add("@TimeStamp", SqlDbType.BigInt).Value = _lastTimeStamp;
            command.Parameters.Add("@RecID", SqlDbType.BigInt).Value = 0;
            command.Parameters.Add("@Inverse", SqlDbType.Bit).Value = _inverse;
            command.Parameters.Add("@Celt", SqlDbType.Int).Value = requestCount;


            return command;
        }

        private EventData ReadEvent(SqlDataReader reader)
        {
            var newEvent = new EventData();

            var timeStamp = ConversionUtils.Convert<ulong>(reader[@"TimeStamp"]);
            var recID = ConversionUtils.Convert<ulong>(reader[@"RecID"]);

            newEvent.EventID = new EventID(timeStamp, recID);
            newEvent.SourceID = DBConverter.ConvertDBValue<int>(reader["SourceID"]);
            newEvent.ObjectID = DBConverter.ConvertDBValue<int>(reader["ObjectID"]);
            newEvent.Condition = DBConverter.ConvertDBValue<int>(reader["Condition"]);
            newEvent.Subcondition = DBConverter.ConvertDBValue<short>(reader["Subcondition"]);
            newEvent.NewState = DBConverter.ConvertDBValue<OpcEventState>(reader["NewState"]);
            // ActiveTime comes from the EventID rather than a column of its own.
            newEvent.ActiveTime = newEvent.EventID.ActiveTime;
            newEvent.InactiveTime = DBConverter.ConvertDBTime(reader["InactiveTime"]);
            newEvent.AckTime = DBConverter.ConvertDBTime( reader["AckTime"]);
            newEvent.ActorID = DBConverter.ConvertDBValue<int>(reader["ActorID"]);
            newEvent.ActorCompID = DBConverter.ConvertDBValue<int>(reader["ActorCompID"]);
            newEvent.EventType = DBConverter.ConvertDBValue<OpcEventType>(reader["EventType"]);
            newEvent.Quality = DBConverter.ConvertDBValue<ushort>(reader["Quality"]);
            newEvent.Message = DBConverter.ConvertDBValue<string>(reader["Message"]);
            newEvent.EventSourceType = DBConverter.ConvertDBValue<SelbeLiaEventType>(reader["EventSourceType"]);
            newEvent.AckRequired = DBConverter.ConvertDBValue<bool>(reader["AckRequired"]);
            newEvent.Category = DBConverter.ConvertDBValue<int>(reader["Category"]);
            newEvent.Severity = DBConverter.ConvertDBValue<uint>(reader["Severity"]);
            newEvent.Channels = DBConverter.ConvertDBValue<uint>(reader["Channels"]);
            newEvent.Comment = DBConverter.ConvertDBValue<string>(reader["Comment"]);

            return newEvent;
        }


        public override void Skip(int celt)
        {
            // Callers must read with NextInternal; skipping always throws.
            throw new NotSupportedException();
        }

        public override void Reset()
        {
            // Forward reading starts at the filter start time or 0; inverse reading starts at the
            // filter end time or 0x7fffffffffffffff (long.MaxValue), the largest value the BigInt
            // parameter accepts.
            _lastRecIDs.Clear();
            if (_inverse)
            {
                if (_filter.UseEndTime)//ConvertToFiletime
                    _lastTimeStamp = (ulong)AlvaVio.Library.Interop.WinAPI.Conversions.DateTimeUtcToFILETIME(_filter.EndTime).ToInt64();
                else
                    _lastTimeStamp = 0x7fffffffffffffff;
            }
            else
            {
                if (_filter.UseStartTime)
                    _lastTimeStamp = (ulong)AlvaVio.Library.Interop.WinAPI.Conversions.DateTimeUtcToFILETIME(_filter.StartTime).ToInt64();
                else
                    _lastTimeStamp = 0;
            }
        }


        #region fields

        /// <summary>
        /// Used as a set of record IDs at _lastTimeStamp; the values are always 1.
        /// </summary>
        private Dictionary<ulong, int> _lastRecIDs = new Dictionary<ulong, int>();
        private int _minRequestEventCount;
        private EventFilter _filter;
        private ulong _lastTimeStamp;
        private bool _inverse;
        private bool _checkedForReadingObjects = false;
        private MSSQLEventProvider _provider;
         
        #endregion
    }
}
