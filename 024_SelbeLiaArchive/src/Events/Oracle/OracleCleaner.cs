/*
 * Deletes old event records from an Oracle event store through stored procedures, either
 * everything older than a time depth or by a row count, separately for the changes table and the
 * data table, and reports space used by both tables. Each cleaning override opens a fresh
 * connection from the provider and runs a one-time functionality check on its first call. It then
 * builds a stored-procedure command with a return-value parameter, executes it and returns that
 * parameter's integer value. Instances come only from New, which stores the provider before any
 * cleaning call.
 */
using System;
using System.Data;
using System.Data.OracleClient;
using AlvaVio.Library;
using AlvaVio.Library.DB;
using SelbeLia.Archive.Common;
using SelbeLia.Archive.Common.Oracle;
using SelbeLia.Archive.Events.Cleaning;

namespace SelbeLia.Archive.Events.Oracle
{
	///<summary>Очистка Oracle базы данных сервера событий</summary>
	public class OracleCleaner : CleanerBase
	{
		/// <summary>
		/// The same object the base receives, kept as the Oracle type to reach its connection,
		/// project ID, timeouts and check methods.
		/// </summary>
		OracleEventProvider _provider;

		/// <summary>
		/// Shared by both CleanChangingInternal overloads, so the changes check is attempted once
		/// per instance, whichever overload runs first.
		/// </summary>
		bool _cleanChangingObjChecked = false;
		/// <summary>
		/// Shared by both CleanDataInternal overloads in the same way for the data check.
		/// </summary>
		bool _cleanDataObjChecked = false;

		/// <summary>
		/// Private so instances only come from New, which also runs Init.
		/// </summary>
		OracleCleaner()
		{
		}

		public static OracleCleaner New(OracleEventProvider provider)
		{
			var cleaner = new OracleCleaner();
			// Init must run before any use, since it sets both the base provider and _provider.
			cleaner.Init(provider);
			return cleaner;
		}

		protected override void Init(DBProviderBase provider)
		{
			base.Init(provider);
			// Throws InvalidCastException if the provider is not an OracleEventProvider.
			_provider = (OracleEventProvider)provider;
		}

		protected override int CleanChangingInternal(TimeSpan depth)
		{
			// The connection is disposed when the block ends, after the command has run and its
			// return parameter has been read.
			using (var connection = _provider.Connection)
			{
				if (!_cleanChangingObjChecked)
				{
					// The flag is set before the check, so a check that throws is not attempted
					// again on later calls.
					_cleanChangingObjChecked = true;
					_provider.CheckForRemoveChangesByTimeFunctionality(connection);
				}
				Pair<OracleCommand, OracleParameter> command = CreateCleanChangingCommand(connection, depth);
				command.First.ExecuteNonQuery();
				// Any value that is not a boxed int is reported as 0 removed.
				return command.Second.Value is int ? (int)command.Second.Value : 0;
			}
		}

		protected override int CleanChangingInternal(long rows)
		{
			using (var connection = _provider.Connection)
			{
				if (!_cleanChangingObjChecked)
				{
					_cleanChangingObjChecked = true;
					_provider.CheckForRemoveChangesByTimeFunctionality(connection);
				}
				// Count mode passes the row count instead of a time bound; the same one-time
				// changes check runs first.
				Pair<OracleCommand, OracleParameter> command = CreateCleanChangingCommand(connection, rows);
				command.First.ExecuteNonQuery();
				return command.Second.Value is int ? (int)command.Second.Value : 0;
			}
		}

		/// <summary>
		/// Builds a call to the count-based procedure for the provider's project; the caller must
		/// execute it before reading the Second element.
		/// </summary>
		Pair<OracleCommand, OracleParameter> CreateCleanChangingCommand(OracleConnection connection, long rows)
		{
			var command = new OracleCommand("SelbeLiaEvRemChangesByCount", connection)
			{
				CommandType = CommandType.StoredProcedure,
				CommandTimeout = _provider.TimeoutRemoveChangesByTimeCommand
			};
			command.Parameters.Add("a_ProjectID", OracleType.Int32).Value = _provider.ProjectID;
			command.Parameters.Add("a_ValuesCount", OracleType.Int32).Value = rows;

			OracleParameter parameter = command.Parameters.Add("a_Result", OracleType.Int32);
			// ReturnValue direction makes this parameter receive the procedure's result, which the
			// cleaning methods return.
			parameter.Direction = ParameterDirection.ReturnValue;

			return new Pair<OracleCommand, OracleParameter>(command, parameter);
		}

		Pair<OracleCommand, OracleParameter> CreateCleanChangingCommand(OracleConnection connection, TimeSpan depth)
		{
			var command = new OracleCommand("SelbeLiaEvRemChangesByTime", connection)
			{
				CommandType = CommandType.StoredProcedure,
				CommandTimeout = _provider.TimeoutRemoveChangesByTimeCommand
			};
			command.Parameters.Add("a_ProjectID", OracleType.Int32).Value = _provider.ProjectID;
			// The cutoff is taken in UTC before DBConverter.CorrectTime is applied: with a depth
			// of 7 days at 12:00 UTC, a_MinTime is 12:00 UTC seven days earlier.
			command.Parameters.Add("a_MinTime", OracleType.Timestamp).Value = DBConverter.CorrectTime(DateTime.UtcNow - depth);

			OracleParameter parameter = command.Parameters.Add("a_Result", OracleType.Int32);
			parameter.Direction = ParameterDirection.ReturnValue;

			return new Pair<OracleCommand, OracleParameter>(command, parameter);
		}

		protected override int CleanDataInternal(TimeSpan depth)
		{
			using (var connection = _provider.Connection)
			{
				if (!_cleanDataObjChecked)
				{
					// Unlike the changes path, the flag is set only after the check returns, so a
					// check that throws is tried again on the next call.
					_provider.CheckForRemoveDataByTimeFunctionality(connection);
					_cleanDataObjChecked = true;
				}
				Pair<OracleCommand, OracleParameter> command = CreateCleanDataCommand(connection, depth);
				command.First.ExecuteNonQuery();
				return command.Second.Value is int ? (int)command.Second.Value : 0;
			}
		}

		protected override int CleanDataInternal(long rows)
		{
			using (var connection = _provider.Connection)
			{
				if (!_cleanDataObjChecked)
				{
					_provider.CheckForRemoveDataByTimeFunctionality(connection);
					_cleanDataObjChecked = true;
				}
				Pair<OracleCommand, OracleParameter> command = CreateCleanDataCommand(connection, rows);
				command.First.ExecuteNonQuery();
				return command.Second.Value is int ? (int)command.Second.Value : 0;
			}
		}

		/// <summary>
		/// Same shape as the changes count command, but for the data procedure and the data
		/// timeout.
		/// </summary>
		Pair<OracleCommand, OracleParameter> CreateCleanDataCommand(OracleConnection connection, long rows)
		{
			var command = new OracleCommand("SelbeLiaEvRemDataByCount", connection)
			{
				CommandType = CommandType.StoredProcedure,
				CommandTimeout = _provider.TimeoutRemoveDataByTimeCommand
			};
			command.Parameters.Add("a_ProjectID", OracleType.Int32).Value = _provider.ProjectID;
			command.Parameters.Add("a_ValuesCount", OracleType.Int32).Value = rows;

			OracleParameter parameter = command.Parameters.Add("a_Result", OracleType.Int32);
			parameter.Direction = ParameterDirection.ReturnValue;

			return new Pair<OracleCommand, OracleParameter>(command, parameter);
		}

		Pair<OracleCommand, OracleParameter> CreateCleanDataCommand(OracleConnection connection, TimeSpan depth)
		{
			var command = new OracleCommand("SelbeLiaEvRemDataByTime", connection)
			{
				CommandType = CommandType.StoredProcedure,
				CommandTimeout = _provider.TimeoutRemoveDataByTimeCommand
			};
			command.Parameters.Add("a_ProjectID", OracleType.Int32).Value = _provider.ProjectID;
			// Same UTC cutoff as the changes time command.
			command.Parameters.Add("a_MinTime", OracleType.Timestamp).Value = DBConverter.CorrectTime(DateTime.UtcNow - depth);

			OracleParameter parameter = command.Parameters.Add("a_Result", OracleType.Int32);
			parameter.Direction = ParameterDirection.ReturnValue;

			return new Pair<OracleCommand, OracleParameter>(command, parameter);
		}

		protected override TableInfo DataTableInfo
		{
			get
			{
				// A new connection is opened and disposed on every read of this property.
				using (var connection = _provider.Connection)
				{
					return OracleStoredProcedures.Instance.GetTableSpaceUsed("SelbeLiaEventData", connection);
				}
			}
		}

		protected override TableInfo CacheTableInfo
		{
			get
			{
				using (var connection = _provider.Connection)
				{
					// The cache figure is the space used by the event changes table.
					return OracleStoredProcedures.Instance.GetTableSpaceUsed("SelbeLiaEventChanges", connection);
				}
			}
		}
	}
}
