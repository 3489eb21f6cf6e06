/*
 * Writes and acknowledges events in a Microsoft SQL Server archive through two stored procedures,
 * using one connection that the base writer opens and closes through the overrides here.
 * OpenConnection stores a provider connection in a field that the check, ack and write methods all
 * use, so they rely on OpenConnection having run first. Each event or acknowledgement builds a new
 * command carrying the project ID, the event time stamp and record ID as 64-bit values, and this
 * writer's component ID.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using AlvaVio.Library;
using AlvaVio.Library.DB;
using SelbeLia.Hlp.Events;

namespace SelbeLia.Archive.Events.MSSQL
{
  internal class MSSQLWriter : EventWriterBase
  {
    private MSSQLEventProvider _provider;
    private int _currentCompID;
    /// <summary>
    /// Set only by OpenConnection and cleared by CloseConnection. Null between them, so commands
    /// built then have no connection.
    /// </summary>
    private SqlConnection _connection;

    private MSSQLWriter()
    {
    }

    public static MSSQLWriter New(MSSQLEventProvider provider, int currentCompID)
    {
      MSSQLWriter instance = new MSSQLWriter();
      instance.Init(provider, currentCompID);
      return instance;
    }

    private void Init(MSSQLEventProvider provider, int currentCompID)
    {
      Init(provider);
      _currentCompID = currentCompID;
      _provider = provider;
    }

    protected override void OpenConnection()
    {
      _connection = _provider.Connection;
    }

    protected override void CloseConnection()
    {
      // The field is cleared before Close, so ConnectionOpened reports false even if Close throws,
      // and a second call does nothing.
      if (_connection != null)
      {
        SqlConnection connection = _connection;
        _connection = null;
        connection.Close();
      }
    }

    protected override bool ConnectionOpened
    {
      // Needs both a stored connection and the Open state; a connection that has dropped counts as
      // not opened.
      get { return _connection != null && _connection.State == ConnectionState.Open; }
    }

    protected override void CheckAckObj()
    {
      _provider.CheckAckEventFunctionality(_connection);
    }

    protected override void AckEvent(EventToAck ack)
    {
      CreateAckCommand(_connection, ack).ExecuteNonQuery();
    }

    private SqlCommand CreateAckCommand(SqlConnection connection, EventToAck ack)
    {
      // Each acknowledgement gets its own command bound to the current connection, with the ack
      // timeout from the provider.
      SqlCommand command = new SqlCommand("SelbeLiaEventAck", connection);
      command.CommandType = CommandType.StoredProcedure;
      command.CommandTimeout = _provider.TimeoutAckEventCommand;

      command.Parameters.Add("@ProjectID", SqlDbType.Int).Value = _provider.ProjectID;
      command.Parameters.Add("@TimeStamp", SqlDbType.BigInt).Value = ack.EventID.TimeStamp.Convert<long>();
      command.Parameters.Add("@RecID", SqlDbType.BigInt).Value = ack.EventID.RecID.Convert<long>();
      command.Parameters.Add("@CompID", SqlDbType.Int).Value = _currentCompID;
      // The comment passes through ConvertNullableToDBType and is declared as varchar(2000).
      command.Parameters.Add("@Comment", SqlDbType.VarChar, 2000).Value = DBConverter.ConvertNullableToDBType(ack.Comment);
      command.Parameters.Add("@ActorID", SqlDbType.Int).Value = ack.ActorID;
      // The acknowledgement time goes through CorrectTime, like the three event times in the write
      // command.
      command.Parameters.Add("@AckTime", SqlDbType.DateTime).Value = DBConverter.CorrectTime(ack.AckTime);

      return command;
    }

    protected override void CheckWritingObj()
    {
      _provider.CheckWriteEventFunctionality(_connection);
    }

    protected override void WriteEvent(EventData eventData)
    {
      CreateWriteCommand(_connection, eventData).ExecuteNonQuery();
    }

    private SqlCommand CreateWriteCommand(SqlConnection connection, EventData data)
    {
      // One call of this procedure writes the full event record, keyed by project, time stamp,
      // record ID and component.
      SqlCommand command = new SqlCommand("SelbeLiaEventUpdate", connection);
      command.CommandType = CommandType.StoredProcedure;
      command.CommandTimeout = _provider.TimeoutUpdateEventCommand;

      command.Parameters.Add("@ProjectID", SqlDbType.Int).Value = _provider.ProjectID;
      command.Parameters.Add("@TimeStamp", SqlDbType.BigInt).Value = data.EventID.TimeStamp.Convert<long>();
      command.Parameters.Add("@RecID", SqlDbType.BigInt).Value = data.EventID.RecID.Convert<long>();
      command.Parameters.Add("@CompID", SqlDbType.Int).Value = _currentCompID;
      command.Parameters.Add("@SourceID", SqlDbType.Int).Value = data.SourceID;
      command.Parameters.Add("@ObjectID", SqlDbType.Int).Value = data.ObjectID;
      command.Parameters.Add("@Condition", SqlDbType.Int).Value = data.Condition;
      command.Parameters.Add("@Subcondition", SqlDbType.SmallInt).Value = data.Subcondition;
      // NewState, EventType and EventSourceType are enum values stored in integer parameters of
      // the declared sizes.
      command.Parameters.Add("@NewState", SqlDbType.SmallInt).Value = data.NewState;
      command.Parameters.Add("@ActiveTime", SqlDbType.DateTime).Value = DBConverter.CorrectTime(data.ActiveTime);
      command.Parameters.Add("@InactiveTime", SqlDbType.DateTime).Value = DBConverter.CorrectTime(data.InactiveTime);
      command.Parameters.Add("@AckTime", SqlDbType.DateTime).Value = DBConverter.CorrectTime(data.AckTime);
      command.Parameters.Add("@ActorID", SqlDbType.Int).Value = data.ActorID;
      command.Parameters.Add("@ActorCompID", SqlDbType.Int).Value = data.ActorCompID;
      command.Parameters.Add("@EventType", SqlDbType.Int).Value = data.EventType;
      command.Parameters.Add("@Quality", SqlDbType.SmallInt).Value = data.Quality;
      command.Parameters.Add("@Message", SqlDbType.VarChar, 2000).Value = DBConverter.ConvertNullableToDBType(data.Message);
      command.Parameters.Add("@EventSourceType", SqlDbType.SmallInt).Value = data.EventSourceType;
      command.Parameters.Add("@AckRequired", SqlDbType.Bit).Value = data.AckRequired;
      command.Parameters.Add("@Category", SqlDbType.Int).Value = data.Category;
      command.Parameters.Add("@Severity", SqlDbType.Int).Value = data.Severity;
      command.Parameters.Add("@Channels", SqlDbType.Int).Value = data.Channels;
      // The text fields Message and Comment both pass through ConvertNullableToDBType and are
      // declared as varchar(2000).
      command.Parameters.Add("@Comment", SqlDbType.VarChar, 2000).Value = DBConverter.ConvertNullableToDBType(data.Comment);

      return command;
    }
  }
}
