/*
 * Writes and acknowledges events in the Oracle archive for one computer through stored procedures.
 * The base class drives the sequence. This class puts a connection from the provider into
 * _connection, runs the object checks, and builds one command per event or acknowledgement on that
 * shared connection. Each call is tagged with _currentCompID, so OracleTracking can ignore this
 * computer's own changes. OpenConnection has to come before any write or ack, and CloseConnection
 * releases the connection.
 */
using System;
using System.Text;
using System.Data.OracleClient;
using SelbeLia.DB.Drivers;
using SelbeLia.Hlp.Events;
using SelbeLia.Archive.Common.Oracle;
using AlvaVio.Library;
using AlvaVio.Library.DB;
using SelbeLia.Common;

namespace SelbeLia.Archive.Events.Oracle
{
    class OracleWriter: EventWriterBase
    {
        #region .  Methods .

        private OracleWriter() : base()
        {
        }

        /// <summary>
        /// Factory; the private constructor forces every instance through Init.
        /// </summary>
        public static OracleWriter New(
            OracleEventProvider provider, 
            int currentCompID
        )
        {
            OracleWriter writer = new OracleWriter();
            writer.Init(provider, currentCompID);

            return writer;
        }

        private void Init(
            OracleEventProvider provider,
            int currentCompID
        )
        {
            base.Init(provider);

            _currentCompID = currentCompID;
            _provider = provider;            
        }

        #region .  Open / Close Connection .

        // открытие и закрытие соединения

        protected override void OpenConnection()
        {
            // The connection is kept until CloseConnection instead of being disposed after each
            // call.
            _connection = _provider.Connection;
        }

        protected override void CloseConnection()
        {
            if (_connection != null)
            {
                // The field is cleared before Close, so a Close that throws still leaves
                // ConnectionOpened false.
                OracleConnection closeConnection = _connection;
                _connection = null;

                closeConnection.Close();
            }
        }

        /// <summary>
        /// False both when there is no connection and when the connection is no longer in the Open
        /// state.
        /// </summary>
        protected override bool ConnectionOpened { get { return _connection != null && _connection.State == System.Data.ConnectionState.Open; } }

        #endregion

        protected override void CheckAckObj()
        {
            _provider.CheckAckEventFunctionality(_connection);
        }

        protected override void AckEvent(EventToAck ack)
        {
            OracleCommand command = this.CreateAckCommand(_connection, ack);
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Locates the event by project, ActiveTime and RecID. EventID.TimeStamp holds ActiveTime
        /// as a UTC FILETIME, as built in the enumerator's ReadEvent, and FromFileTimeUtc turns it
        /// back into a DateTime before CorrectTime is applied. RecID is sent as a decimal for the
        /// Number parameter.
        /// </summary>
        private OracleCommand CreateAckCommand(OracleConnection connection, EventToAck ack)
        {
            OracleCommand command = new OracleCommand("SelbeLiaEventAck", connection) 
            { 
                CommandType = System.Data.CommandType.StoredProcedure,
                CommandTimeout = _provider.TimeoutAckEventCommand
            };

            command.Parameters.Add("a_ProjectID", OracleType.Int32).Value = _provider.ProjectID;
            command.Parameters.Add("a_ActiveTime", OracleType.Timestamp).Value = DBConverter.CorrectTime(DateTime.FromFileTimeUtc((long)ack.EventID.TimeStamp));
            command.Parameters.Add("a_RecID", OracleType.Number).Value = ConversionUtils.Convert<decimal>(ack.EventID.RecID);
            // The comment goes as VarChar of 2000 and passes through ConvertNullableToDBType
            // first.
            command.Parameters.Add("a_AckComment", OracleType.VarChar, 2000).Value = DBConverter.ConvertNullableToDBType(ack.Comment);
            // Records which computer and actor acknowledged the event, and when.
            command.Parameters.Add("a_CompID", OracleType.Int32).Value = _currentCompID;
            command.Parameters.Add("a_ActorID", OracleType.Int32).Value = ack.ActorID;
            command.Parameters.Add("a_AckTime", OracleType.Timestamp).Value = DBConverter.CorrectTime(ack.AckTime);

            return command;
        }

        protected override void CheckWritingObj()
        {
            _provider.CheckWriteEventFunctionality(_connection);
        }

        protected override void WriteEvent(EventData eventData)
        {
            OracleCommand command = this.CreateWriteCommand(_connection, eventData);
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Sends the full event to the update procedure, keyed by project and RecID, with this
        /// computer's ID as the writer. Enum, bool and unsigned values go to Int32 parameters. All
        /// three times pass through CorrectTime, the optional ones in their nullable form. RecID is
        /// sent as a long here, where acks send a decimal.
        /// </summary>
        private OracleCommand CreateWriteCommand(OracleConnection connection, EventData data)
        {
            OracleCommand command = new OracleCommand("SelbeLiaEventUpdate", connection) 
            { 
                CommandType = System.Data.CommandType.StoredProcedure,
                CommandTimeout = _provider.TimeoutUpdateEventCommand
            };

            command.Parameters.Add("a_ProjectID", OracleType.Int32).Value = _provider.ProjectID;
            command.Parameters.Add("a_RecID", OracleType.Number).Value = ConversionUtils.Convert<long>(data.EventID.RecID);
            command.Parameters.Add("a_CompID", OracleType.Int32).Value = _currentCompID;
            command.Parameters.Add("a_SourceID", OracleType.Int32).Value = data.SourceID;
            command.Parameters.Add("a_ObjectID", OracleType.Int32).Value = data.ObjectID;
            command.Parameters.Add("a_Condition", OracleType.Int32).Value = data.Condition;
            command.Parameters.Add("a_Subcondition", OracleType.Int32).Value = data.Subcondition;
            command.Parameters.Add("a_NewState", OracleType.Int32).Value = data.NewState;
            command.Parameters.Add("a_ActiveTime", OracleType.Timestamp).Value = DBConverter.CorrectTime(data.ActiveTime);
            command.Parameters.Add("a_InactiveTime", OracleType.Timestamp).Value = DBConverter.CorrectTime(data.InactiveTime);
            command.Parameters.Add("a_AckTime", OracleType.Timestamp).Value = DBConverter.CorrectTime(data.AckTime);
            command.Parameters.Add("a_ActorID", OracleType.Int32).Value = data.ActorID;
            command.Parameters.Add("a_ActorCompID", OracleType.Int32).Value = data.ActorCompID;
            command.Parameters.Add("a_EventType", OracleType.Int32).Value = data.EventType;
            command.Parameters.Add("a_Quality", OracleType.Int32).Value = data.Quality;
            command.Parameters.Add("a_Message", OracleType.VarChar, 2000).Value = DBConverter.ConvertNullableToDBType(data.Message);
            command.Parameters.Add("a_EventSourceType", OracleType.Int32).Value = data.EventSourceType;
            command.Parameters.Add("a_AckRequired", OracleType.Int32).Value = data.AckRequired;
            command.Parameters.Add("a_Category", OracleType.Int32).Value = data.Category;
            command.Parameters.Add("a_Severity", OracleType.Int32).Value = data.Severity;
            command.Parameters.Add("a_Channels", OracleType.Int32).Value = data.Channels;
            command.Parameters.Add("a_AckComment", OracleType.VarChar, 2000).Value = DBConverter.ConvertNullableToDBType(data.Comment);

            return command;
        }
        #endregion

        #region .  Variables .

        private OracleEventProvider _provider;
        private int _currentCompID;
        /// <summary>
        /// Shared by all commands between OpenConnection and CloseConnection; null while closed.
        /// </summary>
        private OracleConnection _connection;
        #endregion
    }
}
