/*
 * Follows event changes in the SQL Server archive for the alarm manager.
 * GetEventsForAlarmManagerInitialization loads all active events and stores the last change ID
 * returned in an output parameter. GetNewEvents then polls from that ID, advances it as rows
 * arrive, and drops repeated rows and rows whose CompID is this component's ID. Both paths build
 * EventData with ReadEvent. If polling runs before initialization, it starts from change ID 0.
 */
using System;
using System.Collections.Generic;
using SelbeLia.Common.Events;

using System.Data;
using System.Data.SqlClient;
using SelbeLia.Hlp.Events;
using SelbeLia.Interfaces;
using SelbeLia.Archive.Common.MSSQL;
using AlvaVio.Library;
using System.Linq;
using AlvaVio.Library.DB;
namespace SelbeLia.Archive.Events.MSSQL
{
    internal class MSSQLTracking:ProviderTrackingBase
    {
        #region New/Init
        private MSSQLTracking() {}

        public static MSSQLTracking New(MSSQLEventProvider provider, int currentCompID)
        {
            var retVal = new MSSQLTracking();
            retVal.Init(provider, currentCompID);
            return retVal;
        }

        private void Init(MSSQLEventProvider provider, int currentCompID)
        {
            // The base class receives the provider before the local fields are set.
            Init(provider);

            _provider = provider;

            _currentCompID = currentCompID;
        }

        #endregion

        protected override List<EventData> GetEventsForAlarmManagerInitialization()
        {
            // Keyed by RecID, so when several rows share a record the last one read is kept.
            var dictEventData = new Dictionary<ulong, EventData>();

            using (var connection = _provider.Connection)
            {
                var command = CreateInitCommand(connection);
                using (var reader = command.ExecuteReader())
                {
                    do
                    {
                        while (reader.Read())
                        {
                            // No CompID filter at initialization, so events from this component
                            // are included.
                            var evRec = ReadEvent(reader, false); // prev false - compID not use

                            dictEventData[evRec.EventID.RecID] = evRec;
                        }
                    }
                    while (reader.NextResult());
                    // Read only after every result set has been consumed, and becomes the starting
                    // change ID for GetNewEvents.
                    _lastChangingID = DBConverter.ConvertDBValue<long>(command.Parameters["@LastChangingID"].Value);
               }
            }
            return dictEventData.Values.ToList();
        }
        private SqlCommand CreateInitCommand(SqlConnection connection)
        {
            var command = new SqlCommand("SelbeLiaEventGetAllActiveEvents", connection)
            {
                CommandType = CommandType.StoredProcedure,
                CommandTimeout = _provider.TimeoutAllActiveEventCommand
            };

            command.Parameters.Add("@ProjectID", SqlDbType.Int).Value = _provider.ProjectID;
            var par = command.Parameters.Add("@LastChangingID", SqlDbType.BigInt);
            // Starts as DBNull; the procedure fills it as an output parameter.
            par.Value = DBNull.Value;
            par.Direction = ParameterDirection.Output;

            return command;
        }

        private EventData ReadEvent(SqlDataReader reader, bool cheackForCompID)
        {

            // Rows from this component's own CompID return null; callers must handle the null.
            if (cheackForCompID && DBConverter.ConvertDBValue<int>(reader["CompID"]) == _currentCompID)
                return null;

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
            newEvent.AckTime = DBConverter.ConvertDBTime(reader["AckTime"]);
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

        protected override List<EventData> GetNewEvents()
        {
            var listEventData = new List<EventData>();

            using (var connection = _provider.Connection)
            {
                var command = CreateGetNewCommand(connection);
                using (var reader = command.ExecuteReader())
                {
                    do
                    {
                        while (reader.Read())
                        {
                            var changingID = ConversionUtils.Convert<long>(reader["ID"]);
                            // A new change ID resets the seen list, so duplicate checks only apply
                            // within one change ID.
                            if (_lastChangingID != changingID)
                            {
                                _lastChangingID = changingID;
                                _lastChangingIDRecIDs.Clear();
                            }

                            var recID = ConversionUtils.Convert<ulong>(reader["RecID"]);
                            var newState = DBConverter.ConvertDBValue<OpcEventState>(reader["NewState"]);

                            // A repeated RecID and NewState pair under the same change ID is
                            // skipped, even across polls, because the list is kept between calls;
                            // e.g. two rows (7, same state) under ID 42 yield one event.
                            if (!_lastChangingIDRecIDs.Exists(pair => pair.First == recID && pair.Second == newState))
                            {
                                // The pair is recorded before ReadEvent, so rows filtered out for
                                // this component's CompID are also remembered.
                                _lastChangingIDRecIDs.Add(new Pair<ulong, OpcEventState>(recID, newState));

                                var evRec = ReadEvent(reader, true);
                                if (evRec != null)
                                {
                                    listEventData.Add(evRec);
                                }
                            }
                        }
                    }
                    while (reader.NextResult());
                }
            }
            return listEventData;
        }

        private SqlCommand CreateGetNewCommand(SqlConnection connection)
        {
            var command = new SqlCommand("SelbeLiaEventGetNewEvents", connection)
            {
                CommandType = CommandType.StoredProcedure,
                CommandTimeout = _provider.TimeoutGetNewEventCommand
            };

            command.Parameters.Add("@ProjectID", SqlDbType.Int).Value = _provider.ProjectID;
            // Each poll starts from the change ID reached by the previous poll or by
            // initialization.
            command.Parameters.Add("@LastChangingID", SqlDbType.BigInt).Value = _lastChangingID;


            return command;
        }

        #region Fields

        private MSSQLEventProvider _provider;
        private int _currentCompID;

        /// <summary>
        /// Last change ID seen; 0 until initialization or the first polled row sets it.
        /// </summary>
        private long _lastChangingID;
        /// <summary>
        /// RecID and NewState pairs already handled under _lastChangingID.
        /// </summary>
        private readonly List<Pair<ulong, OpcEventState>> _lastChangingIDRecIDs = new List<Pair<ulong, OpcEventState>>();
        #endregion
  
    }
}
