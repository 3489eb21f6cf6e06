/*
 * Reads event state from Firebird stored procedures for the tracking base class. The initial load
 * fetches every active event for the project and records a LastChangingID timestamp. Each later
 * poll passes that timestamp back to get events changed since then, advances it, and remembers
 * which (RecID, state) pairs it has already seen at the current timestamp. Rows returned again at
 * that timestamp are then skipped. Polls also drop rows whose CompID equals _currentCompID, while
 * the initial load keeps them. Each query takes a connection from the provider and disposes it
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using FirebirdSql.Data.FirebirdClient;
using AlvaVio.Library;
using AlvaVio.Library.DB;
using SelbeLia.Hlp.Events;
using SelbeLia.Interfaces;
using SelbeLia.DB;
using SelbeLia.DB.Drivers;

namespace SelbeLia.Archive.Events.Firebird
{
    internal class FirebirdTracking : ProviderTrackingBase
    {
        private FirebirdEventProvider _provider;
        private int _currentCompID;
        private DateTime _lastChangingID;
        /// <summary>
        /// Pairs already handled at _lastChangingID; the list is emptied whenever the timestamp
        /// moves on.
        /// </summary>
        private readonly List<Pair<ulong, OpcEventState>> _lastChangingIDRecIDs = new List<Pair<ulong, OpcEventState>>();

        private FirebirdTracking()
        {
        }

        public static FirebirdTracking New(FirebirdEventProvider provider, int currentCompID)
        {
            FirebirdTracking obj = new FirebirdTracking();
            obj.Init(provider, currentCompID);
            return obj;
        }

        private void Init(FirebirdEventProvider provider, int currentCompID)
        {
            this.Init(provider);
            _provider = provider;
            _currentCompID = currentCompID;
        }

        protected override List<EventData> GetEventsForAlarmManagerInitialization()
        {
            // Keyed by RecID, so when several rows share a RecID across the result sets, the last
            // one read wins.
            Dictionary<ulong, EventData> dict = new Dictionary<ulong, EventData>();

            using (var connection = _provider.Connection)
            {
                using (var reader = CreateInitCommand(connection).ExecuteReader())
                {
                    // The first row only supplies LastChangingID and is not read as an event; the
                    // rest of that result set and any later result sets are events.
                    reader.Read();
                    _lastChangingID = reader["LastChangingID"].ConvertDBValue<DateTime>();
                    do
                    {
                        while (reader.Read())
                        {
                            EventData eventData = ReadEvent(reader, false);
                            dict[eventData.EventID.RecID] = eventData;
                        }
                    } while (reader.NextResult());
                }
            }
            return dict.Values.ToList();
        }

        private FbCommand CreateInitCommand(FirebirdConnection connection)
        {
            FbCommand command = connection.CreateCommand("MASEventGetAllActive");
            command.CommandType = CommandType.StoredProcedure;
            command.CommandTimeout = _provider.TimeoutAllActiveEventCommand;
            connection.AddParameter(command, 0, "ProjectID", FbDbType.Integer, _provider.ProjectID);
            // This is an output parameter, but the value is taken from the reader's LastChangingID
            // column instead.
            connection.AddParameter(command, 1, "LastChangingID", FbDbType.TimeStamp, null, ParameterDirection.Output);
            return command;
        }

        private EventData ReadEvent(FbDataReader reader, bool cheackForCompID)
        {
            // When the flag is set, rows written under this instance's CompID return null, and
            // callers skip them.
            if (cheackForCompID && reader["CompID"].ConvertDBValue<int>() == _currentCompID)
                return null;

            EventData data = new EventData();

            ulong activeTime = reader["ActiveTimeFT"].Convert<ulong>();
            ulong recID = reader["RecID"].Convert<ulong>();
            // ActiveTimeFT and RecID together form the event's key; ActiveTime is then copied from
            // that key.
            data.EventID = new EventID(activeTime, recID);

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

        protected override List<EventData> GetNewEvents()
        {
            List<EventData> list = new List<EventData>();

            using (var connection = _provider.Connection)
            {
                using (var reader = CreateGetNewCommand(connection).ExecuteReader())
                {
                    do
                    {
                        while (reader.Read())
                        {
                            Nullable<DateTime> timeChanged = reader["TimeChanged"].ConvertDBTime();
                            // A row with a different timestamp starts a new seen list. For
                            // example, with the list holding (5, state A) at T1, another (5, A)
                            // row at T1 is skipped, while a row at T2 clears the list and is read.
                            if (_lastChangingID != timeChanged)
                            {
                                _lastChangingID = timeChanged.Value;
                                _lastChangingIDRecIDs.Clear();
                            }
                            ulong recID = reader["RecID"].Convert<ulong>();
                            OpcEventState newState = reader["NewState"].ConvertDBValue<OpcEventState>();
                            if (_lastChangingIDRecIDs.Exists(pair => pair.First == recID && pair.Second == newState) == false)
                            {
                                // The pair is recorded before ReadEvent, so a row dropped for its
                                // CompID still counts as seen.
                                _lastChangingIDRecIDs.Add(new Pair<ulong, OpcEventState>(recID, newState));

                                EventData eventData = ReadEvent(reader, true);
                                if (eventData != null)
                                    list.Add(eventData);
                            }
                        }
                    } while (reader.NextResult());
                }
            }
            
            return list;
        }

        private FbCommand CreateGetNewCommand(FirebirdConnection connection)
        {
            FbCommand command = connection.CreateCommand("MASEventGetNewEvents");
            command.CommandType = CommandType.StoredProcedure;
            command.CommandTimeout = _provider.TimeoutGetNewEventCommand;
            connection.AddParameter(command, 0, "ProjectID", FbDbType.Integer, _provider.ProjectID);
            // Sends the last timestamp reached; rows at that same timestamp that come back again
            // are filtered through _lastChangingIDRecIDs.
            connection.AddParameter(command, 1, "LastChangingID", FbDbType.TimeStamp, _lastChangingID);
            return command;
        }
    }
}
