/*
 * Removes old event records from a SQL Server archive by calling stored procedures, either by age
 * (a time depth back from now) or by a row count, for two targets: changes and data. Each
 * Clean…Internal method opens a connection from the provider and, on first use, asks the provider
 * to check the database objects for that kind of removal. It then builds the matching
 * stored-procedure command, runs it, and returns the procedure's return value. The provider is set
 * once through New and Init and supplies project ID, timeouts and connections, while the two
 * table-info properties report space used by the two tables.
 */
using SelbeLia.Archive.Common;
using SelbeLia.Archive.Common.ObjectManager;
using SelbeLia.Archive.Events.Cleaning;
using SelbeLia.Hlp.Events;
using AlvaVio.Library;
using AlvaVio.Library.DB;
using SelbeLia.DB;
using SelbeLia.DB.Drivers;
using System;
using Db = SelbeLia.DB;
using SelbeLia.Archive.Events.MSSQL;

using System.Data;
using System.Data.SqlClient;
using SelbeLia.Archive.Common.MSSQL;

namespace SelbeLia.Archive.Events.MSSQL
{
    public class MSSQLCleaner : CleanerBase
    {
        #region Init

        /// <summary>
        /// Private so instances only come from New, which always runs Init before returning.
        /// </summary>
        private MSSQLCleaner() {}

        public static MSSQLCleaner New(MSSQLEventProvider provider)
        {
            var retVal = new MSSQLCleaner();
            retVal.Init(provider);
            return retVal;
        }

        /// <summary>
        /// The cast throws InvalidCastException for any provider other than MSSQLEventProvider; the
        /// stored _provider is read by every command builder below.
        /// </summary>
        protected override void Init(DBProviderBase provider)
        {
            base.Init(provider);
            _provider = (MSSQLEventProvider)provider;
        }
        #endregion

        #region CleanChanging
        protected override int CleanChangingInternal(TimeSpan depth)
        {
            // The connection is disposed at the end of each call, so each cleaning pass works on
            // its own connection.
            using (var connection = _provider.Connection)
            {
                // The flag is set before the check runs, so if the check throws, this cleaner does
                // not repeat it on later calls.
                if (!_cleanChangingObjChecked)
                {
                    _cleanChangingObjChecked = true;
                    _provider.CheckForRemoveChangesByTimeFunctionality(connection);
                }

                var command = CreateCleanChangingCommand(connection, depth);
                    command.First.ExecuteNonQuery();

                // Any return value that is not a boxed int, such as DBNull, is reported as 0.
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

                var command = CreateCleanChangingCommand(connection, rows);
                command.First.ExecuteNonQuery();


                var result = command.Second.Value is int ? (int)command.Second.Value : 0;

                return result;
            }
        }

        /// <summary>
        /// Returns the command paired with its return-value parameter so the caller can read the
        /// result after executing; the by-count procedure reuses the by-time timeout setting.
        /// </summary>
        private Pair<SqlCommand, SqlParameter> CreateCleanChangingCommand(SqlConnection connection, long rows)
        {
            var command = new SqlCommand("SelbeLiaEventRemoveChangesByCount", connection)
            {
                CommandType = CommandType.StoredProcedure,
                CommandTimeout = _provider.TimeoutRemoveChangesByTimeCommand
            };

            command.Parameters.Add("@ProjectID", SqlDbType.Int).Value = _provider.ProjectID;
            command.Parameters.Add("@ValuesCount", SqlDbType.BigInt).Value = rows;
            // ReturnValue direction captures the procedure's RETURN status, not a result-set
            // value.
            var par = command.Parameters.Add("@Result", SqlDbType.Int);
            par.Direction = ParameterDirection.ReturnValue;
            return new Pair<SqlCommand, SqlParameter>(command, par);
        }

        private Pair<SqlCommand, SqlParameter> CreateCleanChangingCommand(SqlConnection connection, TimeSpan depth)
        {
            var command = new SqlCommand("SelbeLiaEventRemoveChangesByTime", connection)
            {
                CommandType = CommandType.StoredProcedure,
                CommandTimeout = _provider.TimeoutRemoveChangesByTimeCommand
            };

            command.Parameters.Add("@ProjectID", SqlDbType.Int).Value = _provider.ProjectID;
            // Cut-off is now minus depth, sent as a DateTime after DBConverter.CorrectTime; for
            // example a 30-day depth at 12:00 UTC gives 12:00 UTC thirty days earlier.
            command.Parameters.Add("@MinTime", SqlDbType.DateTime).Value = DBConverter.CorrectTime(DateTime.UtcNow - depth);
            var par = command.Parameters.Add("@Result", SqlDbType.Int);
            par.Direction = ParameterDirection.ReturnValue;
            return new Pair<SqlCommand, SqlParameter>(command, par);
        }
        
        #endregion

        #region CleanData
        protected override int CleanDataInternal(TimeSpan depth)
        {
            using (var connection = _provider.Connection)
            {
                // Unlike the changes path, the flag is set only after the check returns, so a
                // check that throws is tried again on the next call.
                if (!_cleanDataObjChecked)
                {
                    _provider.CheckForRemoveDataByTimeFunctionality(connection);
                    _cleanDataObjChecked = true;
                }


                var command = CreateCleanDataCommand(connection, depth);
                command.First.ExecuteNonQuery();

                var result = command.Second.Value is int ? (int)command.Second.Value : 0;


                return result;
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


                var command = CreateCleanDataCommand(connection, rows);
                command.First.ExecuteNonQuery();

                var result = command.Second.Value is int ? (int)command.Second.Value : 0;

                return result;
            }
        }

        /// <summary>
        /// Same shape as the changes builder, but uses the data timeout setting and the data
        /// procedure.
        /// </summary>
        private Pair<SqlCommand, SqlParameter> CreateCleanDataCommand(SqlConnection connection, long rows)
        {
            var command = new SqlCommand("SelbeLiaEventRemoveDataByCount", connection)
            {
                CommandType = CommandType.StoredProcedure,
                CommandTimeout = _provider.TimeoutRemoveDataByTimeCommand
            };

            command.Parameters.Add("@ProjectID", SqlDbType.Int).Value = _provider.ProjectID;
            command.Parameters.Add("@ValuesCount", SqlDbType.BigInt).Value = rows;
            var par = command.Parameters.Add("@Result", SqlDbType.Int);
            par.Direction = ParameterDirection.ReturnValue;
            return new Pair<SqlCommand, SqlParameter>(command, par);
        }

        private Pair<SqlCommand, SqlParameter> CreateCleanDataCommand(SqlConnection connection, TimeSpan depth)
        {
            var command = new SqlCommand("SelbeLiaEventRemoveDataByTime", connection)
            {
                CommandType = CommandType.StoredProcedure,
                CommandTimeout = _provider.TimeoutRemoveDataByTimeCommand
            };

            command.Parameters.Add("@ProjectID", SqlDbType.Int).Value = _provider.ProjectID;
            // The data procedure takes the cut-off as a BigInt FILETIME (100-ns ticks since 1601
            // UTC); a depth reaching before 1601 makes ToFileTimeUtc throw
            // ArgumentOutOfRangeException.
            command.Parameters.Add("@MinTime", SqlDbType.BigInt).Value =  (DateTime.UtcNow - depth).ToFileTimeUtc();
            var par = command.Parameters.Add("@Result", SqlDbType.Int);
            par.Direction = ParameterDirection.ReturnValue;
            return new Pair<SqlCommand, SqlParameter>(command, par);
        }
        #endregion

        #region Tables Info
        /// <summary>
        /// Each read opens a connection and queries space use again; nothing is cached.
        /// </summary>
        protected override TableInfo DataTableInfo
        {
            get
            {
                using (var connection = _provider.Connection)
                {
                    return StoredProceduries.Instance.GetTableSpaceUsed("SelbeLiaEventData", connection);
                }
            }
        }

        protected override TableInfo CacheTableInfo
        {
            get
            {
                using (var connection = _provider.Connection)
                {
                    return StoredProceduries.Instance.GetTableSpaceUsed("SelbeLiaEventChanges", connection);
                }
            }
        }
        #endregion


        #region Fields
        private MSSQLEventProvider _provider;
        /// <summary>
        /// Per-instance flags, so each new cleaner repeats the object checks once.
        /// </summary>
        private bool _cleanChangingObjChecked = false;
        private bool _cleanDataObjChecked = false;
        #endregion
    }
}
