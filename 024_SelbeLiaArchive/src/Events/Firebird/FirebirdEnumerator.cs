/*
 * Reads one project's events from a Firebird archive page by page through a stored procedure,
 * forward or backward in time, and keeps those that pass an EventFilter. Between calls it keeps a
 * cursor: the last active timestamp reached and the record IDs already seen at that timestamp.
 * Each request starts again at that timestamp, so rows sharing it come back and are skipped by ID.
 * Reset puts the cursor at the filter's start or end time, or at the SQL min or max time,
 * depending on direction. Init calls Reset, so a new enumerator starts at the edge of its range.
 */
using System;
using System.Collections.Generic;
using AlvaVio.Library;
using AlvaVio.Library.DB;
using SelbeLia.Archive.Events.Reading;
using SelbeLia.DB.Drivers;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Events;
using SelbeLia.Interfaces;
using FirebirdSql.Data.FirebirdClient;

namespace SelbeLia.Archive.Events.Firebird
{
  internal class FirebirdEnumerator : OneSourceEnumeratorBase
  {
    /// <summary>
    /// The smallest number of rows asked of the database when a caller asks for fewer; it is read
    /// from the provider settings at Init.
    /// </summary>
    private int _minRequestEventCount;

    private EventFilter _filter;
    private DateTime _lastTimeStamp;
    private bool _inverse;
    private bool _checkedForReadingObjects;

    private FirebirdEventProvider _provider;

    /// <summary>
    /// Record IDs at _lastTimeStamp that earlier passes already returned or skipped; only the keys
    /// matter, and the value is always 1.
    /// </summary>
    private Dictionary<ulong, int> _lastRecIDs = new Dictionary<ulong, int>();

    #region New

    private FirebirdEnumerator()
    {
    }

    public static FirebirdEnumerator New(FirebirdEventProvider provider, EventFilterData filterData, bool inverse, ITreeItemHlp currentItem)
    {
      FirebirdEnumerator instance = new FirebirdEnumerator();
      instance.Init(filterData, inverse, provider, currentItem);
      return instance;
    }

    private void Init(EventFilterData filterData, bool inverse, FirebirdEventProvider provider, ITreeItemHlp currentItem)
    {
      Init(provider.Statistic.ReadingStatistic);

      _provider = provider;
      _inverse = inverse;
      _minRequestEventCount = _provider.Settings.MinRequestEventCount;

      _filter = EventFilter.New(filterData, currentItem);

      Reset();
    }

    #endregion

    public override void AddHostTreeItemIfNeed(ITreeItemHlp archive)
    {
      _filter.AddHostTreeItemIfNeed(archive);
    }

    #region NextInternal

    /// <summary>
    /// When celt is 0, one pass reads every row the procedure returns; otherwise reading stops once
    /// celt filtered events are collected.
    /// </summary>
    protected override List<EventRec> NextInternal(int celt)
    {
      var clearData = new List<EventRec>();

      using (FirebirdConnection connection = _provider.Connection)
      {
        if (!_checkedForReadingObjects)
        {
          _provider.CheckReadEventFunctionality(connection);
          _checkedForReadingObjects = true;
        }

        bool firstIteration = true;
        // Another pass runs only while the last one filled its whole request (so more rows may
        // exist) and the caller still needs events.
        while (firstIteration && (clearData.Count < celt || celt == 0))
        {
          // For example, with celt 5, a minimum of 100 and 3 remembered IDs, 103 rows are
          // requested; the extra 3 cover rows at the cursor timestamp that will be skipped. When
          // celt is 0, requestCount stays 0.
          int requestCount = celt > 0 && celt < _minRequestEventCount ? _minRequestEventCount : celt;
          if (requestCount != 0)
            requestCount += _lastRecIDs.Count;

          FbCommand command = CreateCommand(connection, requestCount);

          // Collects the IDs sharing the most recent active time seen in this pass; it is cleared
          // when the time changes, so at the end it holds only the last timestamp's group.
          List<EventID> lastTSData = new List<EventID>();

          using (FbDataReader fbReader = command.ExecuteReader())
          {
            int index = 0;
            do
            {
              while (fbReader.Read() && (clearData.Count < celt || celt == 0))
              {
                ++index;
                EventData data = null;

                try
                {
                  var eventID = new EventID(fbReader["ActiveTimeFT"].Convert<ulong>(), fbReader["RecID"].Convert<ulong>());
                  var recID = eventID.RecID;

                  if (lastTSData.Count > 0 && lastTSData[0].ActiveTime != eventID.ActiveTime)
                    lastTSData.Clear();

                  lastTSData.Add(eventID);

                  // Skips rows already delivered at the cursor timestamp. They are still recorded
                  // in lastTSData and counted in index, so a full page of repeats still triggers
                  // another pass.
                  if (eventID.ActiveTime == _lastTimeStamp && _lastRecIDs.ContainsKey(recID))
                    continue;

                  data = ReadEvent(fbReader);
                  if (_filter.Test(data))
                    clearData.Add(EventRec.New(data, _provider.Project));
                }
                catch (Exception e)
                {
                  // A row that fails to convert is traced and dropped, and reading goes on with
                  // the next row.
                  TimedTrace.WriteException(false, e, data);
                }
              }

              // Stops walking further result sets once enough events are collected.
              if (clearData.Count >= celt && celt != 0)
                break;
            } while (fbReader.NextResult());

            // Asks for another page only if exactly requestCount rows were consumed; with celt 0
            // the request is 0, so only one pass happens.
            firstIteration = index == requestCount && requestCount > 0;
          }

          // The cursor advances only when this pass read a row. Otherwise the old cursor is kept
          // and reading stops.
          if (lastTSData.Count > 0)
          {
            _lastTimeStamp = lastTSData[0].ActiveTime;
            _lastRecIDs.Clear();
            foreach (var eventID in lastTSData)
            {
              _lastRecIDs[eventID.RecID] = 1;
            }
          }
          else
            firstIteration = false;
        }
      }
      return clearData;
    }

    private FbCommand CreateCommand(FirebirdConnection connection, int requestCount)
    {
      FbCommand command = connection.CreateCommand("MASEventReadRaw");
      command.CommandType = System.Data.CommandType.StoredProcedure;
      command.CommandTimeout = _provider.TimeoutReadEventCommand;

      command.Parameters.Add("ProjectID", FbDbType.Integer).Value = _provider.ProjectID;
      // The cursor timestamp is sent as a file time and MinRecID is always 0, so rows at that
      // timestamp return and are filtered by _lastRecIDs.
      command.Parameters.Add("MinActiveTimeFT", FbDbType.BigInt).Value = _lastTimeStamp.ToFileTimeUtc();
      command.Parameters.Add("MinRecID", FbDbType.BigInt).Value = 0;
      command.Parameters.Add("Inverse", FbDbType.SmallInt).Value = _inverse ? 1 : 0;
      command.Parameters.Add("Celt", FbDbType.Integer).Value = requestCount;

      return command;
    }

    /// <summary>
    /// Maps one row into EventData. ActiveTime comes from the parsed EventID rather than a separate
    /// column, and the AckComment column fills Comment.
    /// </summary>
    private EventData ReadEvent(FbDataReader reader)
    {
      EventData data = new EventData();

      ulong activeTimeFT = reader["ActiveTimeFT"].Convert<ulong>();
      ulong recID = reader["RecID"].Convert<ulong>();

      data.EventID = new EventID(activeTimeFT, recID);
      data.SourceID = reader["SourceID"].ConvertDBValue<int>();
      data.ObjectID = reader["ObjectID"].ConvertDBValue<int>();
      data.Condition = reader["Condition"].ConvertDBValue<int>();
      data.Subcondition = reader["Subcondition"].ConvertDBValue<short>();
      data.NewState = reader["NewState"].ConvertDBValue<OpcEventState>();
      data.ActiveTime = data.EventID.ActiveTime;
      data.InactiveTime = reader["InactiveTime"].ConvertDBTime();
      data.AckTime = reader["AckTime"].ConvertDBTime();
      data.ActorID = reader["ActorID"].ConvertDBValue<int>();
      data.ActorCompID = reader["ActorCompID"].ConvertDBValue<int>();
      data.EventType = reader["EventType"].ConvertDBValue<OpcEventType>();
      data.Quality = reader["Quality"].ConvertDBValue<ushort>();
      data.Message = reader["Message"].ConvertDBValue<string>();
      data.EventSourceType = reader["EventSourceType"].ConvertDBValue<SelbeLiaEventType>();
      data.AckRequired = reader["AckRequired"].ConvertDBValue<bool>();
      data.Category = reader["Category"].ConvertDBValue<int>();
      data.Severity = reader["Severity"].ConvertDBValue<uint>();
      data.Channels = reader["Channels"].ConvertDBValue<uint>();
      data.Comment = reader["AckComment"].ConvertDBValue<string>();

      return data;
    }

    #endregion

    public override void Skip(int celt)
    {
      // Moving the cursor without reading is not available; callers must use NextInternal.
      throw new NotSupportedException();
    }

    /// <summary>
    /// Clears the seen IDs and places the cursor at the range edge in the reading direction: the
    /// end time when reading backward, the start time when reading forward.
    /// </summary>
    public override void Reset()
    {
      _lastRecIDs.Clear();
      if (_inverse)
      {
        if (_filter.UseEndTime)
          _lastTimeStamp = _filter.EndTime.Value;
        else
          _lastTimeStamp = DBConverter.SqlMaxTime;
      }
      else
      {
        if (_filter.UseStartTime)
          _lastTimeStamp = _filter.StartTime.Value;
        else
          _lastTimeStamp = DBConverter.SqlMinTime;
      }
    }
  }
}
