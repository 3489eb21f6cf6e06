/*
 * Writes events and acknowledgements to Firebird through stored procedures, supplying the
 * connection handling and write steps that the writer base class declares. One provider connection
 * is held between OpenConnection and CloseConnection, and the check, write and ack overrides all
 * use it. Each write or ack builds a new stored-procedure command. That command carries the
 * project id, the event key (ActiveTimeFT bound as Int64, and RecID) and _currentCompID. It is
 * then executed without reading any results.
 */
using System;
using System.Data;
using System.Text;
using FirebirdSql.Data.FirebirdClient;
using AlvaVio.Library;
using AlvaVio.Library.DB;
using SelbeLia.DB.Drivers;

namespace SelbeLia.Archive.Events.Firebird
{
    internal class FirebirdWriter : EventWriterBase
    {
        private FirebirdEventProvider _provider;
        private int _currentCompID;
        private FirebirdConnection _connection;

        private FirebirdWriter()
        {

        }

        public static FirebirdWriter New(FirebirdEventProvider provider, int currentCompID)
        {
            var writer = new FirebirdWriter();
            writer.Init(provider, currentCompID);
            return writer;
        }

        private void Init(FirebirdEventProvider provider, int currentCompID)
        {
            this.Init(provider);

            _currentCompID = currentCompID;
            _provider = provider;
        }

        protected override void OpenConnection()
        {
            // The connection taken from the provider is held until CloseConnection.
            _connection = _provider.Connection;
        }
        protected override void CloseConnection()
        {
            if (_connection != null)
            {
                // The field is cleared before Close, so ConnectionOpened reports false even if
                // Close throws.
                var conn = _connection;
                _connection = null;
                conn.Close();
            }
        }
        protected override bool ConnectionOpened
        {
            get
            {
                // Counts as open only when a connection is held and its Alive flag is true.
                return _connection != null && _connection.Alive;
            }
        }

        protected override void CheckAckObj()
        {
            // The functionality checks run against the held connection.
            _provider.CheckAckEventFunctionality(_connection);
        }

        protected override void AckEvent(EventToAck ack)
        {
            FbCommand command = CreateAckCommand(_connection, ack);
            // The affected-row count is ignored.
            command.ExecuteNonQuery();
        }

        private FbCommand CreateAckCommand(FirebirdConnection connection, EventToAck ack)
        {
            FbCommand command = connection.CreateCommand("MASEventAck");
            command.CommandType = CommandType.StoredProcedure;
            command.CommandTimeout = _provider.TimeoutAckEventCommand;
            connection.AddParameter(command, 0, "ProjectID", FbDbType.Integer, _provider.ProjectID);
            connection.AddParameter(command, 1, "ActiveTimeFT", FbDbType.BigInt, ack.EventID.TimeStamp.Convert<Int64>());
            connection.AddParameter(command, 2, "RecID", FbDbType.BigInt, ack.EventID.RecID);
            // The comment is bound as VarChar of length 2000 after ConvertNullableToDBType, which
            // covers a null comment; the same applies to Message and AckComment when writing.
            connection.AddParameter(command, 3, "Comment", FbDbType.VarChar, 2000, ack.Comment.ConvertNullableToDBType());
            // The writer's CompID goes with each ack; FirebirdTracking polls skip rows carrying
            // that CompID.
            connection.AddParameter(command, 4, "CompID", FbDbType.Integer, _currentCompID);
            connection.AddParameter(command, 5, "ActorID", FbDbType.Integer, ack.ActorID);
            connection.AddParameter(command, 6, "AckTime", FbDbType.TimeStamp, ack.AckTime.CorrectTime());
            return command;
        }

        protected override void CheckWritingObj()
        {
            _provider.CheckWriteEventFunctionality(_connection);
        }

        protected override void WriteEvent(Hlp.Events.EventData eventData)
        {
            FbCommand command = CreateWriteCommand(_connection, eventData);
            command.ExecuteNonQuery();
        }

        private FbCommand CreateWriteCommand(FirebirdConnection connection, Hlp.Events.EventData data)
        {
            FbCommand command = connection.CreateCommand("MASEventUpdate");
            command.CommandType = CommandType.StoredProcedure;
            command.CommandTimeout = _provider.TimeoutUpdateEventCommand;
            // Taken in UTC when the command is built and bound as TimeChanged, the column
            // FirebirdTracking reads to advance its LastChangingID.
            DateTime timeChanged = DateTime.UtcNow;
            connection.AddParameter(command, 0, "ProjectID", FbDbType.Integer, _provider.ProjectID);
            connection.AddParameter(command, 1, "ActiveTimeFT", FbDbType.BigInt, data.EventID.TimeStamp.Convert<Int64>());
            // RecID is converted to Int64 and bound as BigInt, as MASEventAck binds it.
            connection.AddParameter(command, 2, "RecID", FbDbType.BigInt, data.EventID.RecID.Convert<Int64>());
            connection.AddParameter(command, 3, "CompID", FbDbType.Integer, _currentCompID);
            connection.AddParameter(command, 4, "SourceID", FbDbType.Integer, data.SourceID);
            connection.AddParameter(command, 5, "ObjectID", FbDbType.Integer, data.ObjectID);
            connection.AddParameter(command, 6, "Condition", FbDbType.Integer, data.Condition);
            connection.AddParameter(command, 7, "Subcondition", FbDbType.Integer, data.Subcondition);
            // NewState, EventType, EventSourceType and AckRequired are passed as their .NET values
            // to Integer parameters.
            connection.AddParameter(command, 8, "NewState", FbDbType.Integer, data.NewState);
            connection.AddParameter(command, 9, "ActiveTime", FbDbType.TimeStamp, data.EventID.ActiveTime.CorrectTime());
            connection.AddParameter(command, 10, "InactiveTime", FbDbType.TimeStamp, data.InactiveTime.CorrectTime());
            connection.AddParameter(command, 11, "AckTime", FbDbType.TimeStamp, data.AckTime.CorrectTime());
            connection.AddParameter(command, 12, "ActorID", FbDbType.Integer, data.ActorID);
            connection.AddParameter(command, 13, "ActorCompID", FbDbType.Integer, data.ActorCompID);
            connection.AddParameter(command, 14, "EventType", FbDbType.Integer, data.EventType);
            connection.AddParameter(command, 15, "Quality", FbDbType.Integer, data.Quality);
            connection.AddParameter(command, 16, "Message", FbDbType.VarChar, 2000, data.Message.ConvertNullableToDBType());
            connection.AddParameter(command, 17, "EventSourceType", FbDbType.Integer, data.EventSourceType);
            connection.AddParameter(command, 18, "AckRequired", FbDbType.Integer, data.AckRequired);
            connection.AddParameter(command, 19, "Category", FbDbType.Integer, data.Category);
            connection.AddParameter(command, 20, "Severity", FbDbType.Integer, data.Severity);
            connection.AddParameter(command, 21, "Channels", FbDbType.Integer, data.Channels);
            connection.AddParameter(command, 22, "AckComment", FbDbType.VarChar, 2000, data.Comment.ConvertNullableToDBType());
            // The parameter positions run from 0 to 23 and are passed along with each name.
            connection.AddParameter(command, 23, "TimeChanged", FbDbType.TimeStamp, timeChanged.CorrectTime());
            return command;
        }
    }
}
