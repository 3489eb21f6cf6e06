/*
 * Feeds alarm tracking from the Oracle archive in two phases.
 * GetEventsForAlarmManagerInitialization loads every active event once and takes the change mark
 * returned by the procedure. GetNewEvents then polls for changes since that mark, moves the mark
 * to each row's TimeChanged, and keeps the (RecID, state) pairs it has already handled at the
 * current mark. The mark and that list persist between polls, so a change is reported once even
 * when a poll starts at a timestamp it has already read. When polling, changes written by this
 * computer are dropped; at initialization they are kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.OracleClient;
using SelbeLia.Hlp.Events;
using SelbeLia.Interfaces;
using AlvaVio.Library.DB;
using AlvaVio.Library;

namespace SelbeLia.Archive.Events.Oracle
{
    class OracleTracking: ProviderTrackingBase
    {
        #region .  Methods .

        private OracleTracking() : base()
        {
        }

        /// <summary>
        /// Factory; the private constructor forces every instance through Init.
        /// </summary>
        public static OracleTracking New(
            OracleEventProvider provider,
            int currentCompID
        )
        {
            OracleTracking tracking = new OracleTracking();
            tracking.Init(provider, currentCompID);

            return tracking;
        }

        private void Init(
            OracleEventProvider provider,
            int currentCompID
        )
        {
            base.Init(provider);

            _provider = provider;
            _currentCompID = currentCompID;
        }

        // чтение массива с начального состояния
        protected override List<EventData> GetEventsForAlarmManagerInitialization()
        {
            // Keyed by RecID, so if the cursor returns a RecID twice the later row wins and each
            // event appears once.
            Dictionary<UInt64, EventData> allEvents = new Dictionary<ulong,EventData>();

            using (OracleConnection connection = _provider.Connection)
            {
                OracleCommand command = this.CreateInitCommand(connection);

                using (OracleDataReader cursor = command.ExecuteReader())
                {
                    do
                    {
                        while (cursor.Read())
                        {
                            // false: at startup, events written by this computer are kept as well.
                            EventData data = this.ReadEvent(cursor, false);
                            allEvents[data.EventID.RecID] = data;
                        }
                    }
                    while (cursor.NextResult());
                    // Read after all rows; this value becomes the starting mark for GetNewEvents.
                    _lastChangingID = DBConverter.ConvertDBValue<DateTime>(command.Parameters["a_LastChangingID"].Value);
                }
            }

            return allEvents.Values.ToList();
        }

        private OracleCommand CreateInitCommand(OracleConnection connection)
        {
            OracleCommand command = new OracleCommand("SelbeLiaEventGetAllActive", connection)
            {
                CommandType = System.Data.CommandType.StoredProcedure,
                CommandTimeout = _provider.TimeoutAllActiveEventCommand
            };

            command.Parameters.Add("a_ProjectID", OracleType.Int32).Value = _provider.ProjectID;
            // Output-only timestamp, starting as DBNull until the procedure fills it.
            OracleParameter lastChangingIDParameter = command.Parameters.Add("a_LastChangingID", OracleType.Timestamp);
            lastChangingIDParameter.Value = DBNull.Value;
            lastChangingIDParameter.Direction = System.Data.ParameterDirection.Output;
            command.Parameters.Add("a_OutCursor", OracleType.Cursor).Direction = System.Data.ParameterDirection.Output;

            return command;
        }

        /// <summary>
        /// With the check on, a row whose CompID equals this computer's ID returns null, so changes
        /// made by its own OracleWriter (which sends that ID as a_CompID) are dropped. The rest of
        /// the mapping matches OracleEnumerator.ReadEvent.
        /// </summary>
        private EventData ReadEvent(OracleDataReader reader, bool cheackForCompID)
        {
            if (cheackForCompID && DBConverter.ConvertDBValue<int>(reader["CompID"]) == _currentCompID)
                return null;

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

        /// <summary>
        /// Returns the changes not yet reported. The pair list is cleared only when the mark moves,
        /// not on each call. Example: poll 1 sees RecID 5 go Active at time T, reports it and keeps
        /// (5, Active) with mark T. Poll 2 starts at T and gets the same row, which is skipped; (5,
        /// Acked) at T is new and is reported.
        /// </summary>
        protected override List<EventData> GetNewEvents()
        {
            List<EventData> eventDatas = new List<EventData>();

            using (OracleConnection connection = _provider.Connection)
            {
                OracleCommand command = this.CreateGetNewCommand(connection);

                using (OracleDataReader cursor = command.ExecuteReader())
                {
                    do
                    {
                        while (cursor.Read())
                        {
                            DateTime timeChanged = DBConverter.ConvertDBTime(cursor["TimeChanged"]).Value;
                            // A new timestamp starts a fresh list of the pairs seen at it.
                            if (_lastChangingID != timeChanged)
                            {
                                _lastChangingID = timeChanged;
                                _lastChangingIDRecIDs.Clear();
                            }

                            ulong recID = ConversionUtils.Convert<ulong>(cursor["RecID"]);
                            OpcEventState newState = DBConverter.ConvertDBValue<OpcEventState>(cursor["NewState"]);

                            // Linear search over the pairs at the current mark. The pair is
                            // recorded even when ReadEvent drops the row as this computer's own.
                            if(!_lastChangingIDRecIDs.Exists(
                                (Pair<UInt64, OpcEventState> pair) => {
                                    return pair.First == recID && pair.Second == newState;
                                }
                            ))
                            {
                                _lastChangingIDRecIDs.Add(new Pair<UInt64, OpcEventState>(recID, newState));

                                EventData data = this.ReadEvent(cursor, true);
                                if (data != null)
                                    eventDatas.Add(data);
                            }
                        }
                    }
                    while (cursor.NextResult());
                }
            }

            return eventDatas;
        }

        private OracleCommand CreateGetNewCommand(OracleConnection connection)
        {
            OracleCommand command = new OracleCommand("SelbeLiaEventGetNewEvents", connection)
            {
                CommandType = System.Data.CommandType.StoredProcedure,
                CommandTimeout = _provider.TimeoutGetNewEventCommand
            };

            command.Parameters.Add("a_ProjectID", OracleType.Int32).Value = _provider.ProjectID;
            // Polls from the current mark; repeats at the mark itself are filtered by the pair
            // list.
            command.Parameters.Add("a_LastChangingID", OracleType.Timestamp).Value = _lastChangingID;
            command.Parameters.Add("a_OutCursor", OracleType.Cursor).Direction = System.Data.ParameterDirection.Output;

            return command;
        }

        #endregion

        #region .  Variables .

        private OracleEventProvider _provider;
        private int _currentCompID;
        
        /// <summary>
        /// Change mark: set at initialization, then moved to the TimeChanged of the latest row
        /// read.
        /// </summary>
        private DateTime _lastChangingID;
        /// <summary>
        /// (RecID, NewState) pairs already handled at _lastChangingID.
        /// </summary>
        private readonly List<Pair<UInt64, OpcEventState>> _lastChangingIDRecIDs = new List<Pair<UInt64, OpcEventState>>();

        #endregion
    }
}
