/*
 * Stores, reads and cleans up archived pin values in a Microsoft SQL Server database through
 * stored procedures and bulk copy. Two lazily created connections are kept: the active one serves
 * preparation, storing and reading, and the cleanup one serves background cleanup and statistics.
 * PrepareParameters seeds the memory cache from the item table and queues the IDs of items no
 * longer archived; CleanupUnusedParameters later drains that queue under a lock on the list.
 * Between StartTransaction and EndTransaction, UpdateItemTimes and StoreParameterValue enlist in
 * the shared _currentTransaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using AlvaVio.Library;
using AlvaVio.Library.DB;
using AlvaVio.Library.Interop;
using AlvaVio.Library.Types;
using SelbeLia.Archive.Common;
using SelbeLia.Archive.Common.MSSQL;
using SelbeLia.Archive.Common.ObjectManager;
using SelbeLia.Archive.Data.Cache;
using SelbeLia.Archive.Data.Statistics;
using SelbeLia.Common.Events;
using SelbeLia.DB.Drivers;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Archive;
using SelbeLia.Hlp.Pins;

namespace SelbeLia.Archive.Data.Providers
{
    public class MSSQLDataProvider : DbDataProviderBase
    {
        /// <summary>
        /// Created on first use by ActiveConnection and set back to null by ReleaseConnection, so
        /// the next access builds a new one.
        /// </summary>
        private SqlConnection _activeConnection;
        /// <summary>
        /// Kept apart from _activeConnection. Cleanup-cycle commands and statistics queries run
        /// here, and releasing it leaves the active connection untouched.
        /// </summary>
        private SqlConnection _connectionForCleanup;
        /// <summary>
        /// Non-null only between StartTransaction and EndTransaction. While it is set, commands on
        /// the active connection must be given it.
        /// </summary>
        private SqlTransaction _currentTransaction;
        /// <summary>
        /// IDs of items whose stored data must be removed. PrepareParameters fills it and
        /// CleanupUnusedParameters drains it. Every access locks the list itself.
        /// </summary>
        private readonly LinkedList<int> _parametersToDelete;
        /// <summary>
        /// Queue size taken right after PrepareParameters and used as the total in progress
        /// reports. For example, an initial 40 and a current 25 mean 15 have been removed.
        /// </summary>
        private int _initialParametersToDeleteCount;

        /// <summary>
        /// Only the queue and the statistics object are built here; no connection is opened until a
        /// property asks for one.
        /// </summary>
        public MSSQLDataProvider(DataServer server, DBConnectorHlp connector)
            : base(server, connector)
        {
            _parametersToDelete = new LinkedList<int>();
            _statistics = new MSSQLDataStatistics(this);
        }

        #region Connection

        /// <summary>
        /// Lazy getter: any command that reads this property may trigger CreateConnection and its
        /// alarm handling.
        /// </summary>
        private SqlConnection ActiveConnection
        {
            get
            {
                if (_activeConnection == null)
                {
                    _activeConnection = CreateConnection();
                }

                return _activeConnection;
            }
        }

        /// <summary>
        /// Same lazy pattern as ActiveConnection, but for a separate connection object.
        /// </summary>
        private SqlConnection ConnectionForCleanup
        {
            get
            {
                if (_connectionForCleanup == null)
                {
                    _connectionForCleanup = CreateConnection();
                }

                return _connectionForCleanup;
            }
        }

        /// <summary>
        /// Takes a connection from the driver and updates connection state, the trace category, the
        /// cycle period and alarms according to whether that succeeded.
        /// </summary>
        private SqlConnection CreateConnection()
        {
            bool connected = false;
            bool wasConnecting = false;
            try
            {
                SqlConnection result = Driver.SqlConnection;

                // On success the trace category is marked good and the error state is cleared;
                // SetError reports through its out flags whether the state actually changed.
                TimedTrace.SetCategoryStatusForSource(this, ConnectionStateCategory, true);
                ConnectionState.SetError(false, out connected, out wasConnecting);

                return result;
            }
            catch (Exception)
            {
                // On failure the error state is set, the category is marked bad and pending
                // requests are dropped; the rethrow lets callers see the failure.
                ConnectionState.SetError(true, out connected, out wasConnecting);
                TimedTrace.SetCategoryStatusForSource(this, ConnectionStateCategory, false);

                ClearRequests();

                throw;
            }
            finally
            {
                // Runs on both paths. Both flags start false, so nothing happens unless SetError
                // reported a change: the first flag switches to the disconnected cycle period, the
                // second restores the normal one.
                if (connected)
                {
                    RTCycle.Period = CyclePeriodDisconnected;
                }
                if (wasConnecting)
                {
                    RTCycle.Period = CyclePeriod;
                }

                // The disconnect alarm is raised or cleared only in real-time mode, following the
                // same two flags.
                if (_server.RTMode && connected)
                {
                    AlarmManager.OnSystemConditionTimed(ESysConditions.scDBConnectorDataDisconnect, _id, ConnectionErrorMessage, EventStatus.EventOn, DateTime.UtcNow);
                }
                if (_server.RTMode && wasConnecting)
                {
                    AlarmManager.OnSystemConditionTimed(ESysConditions.scDBConnectorDataDisconnect, _id, ConnectionErrorMessage, EventStatus.EventOff, DateTime.UtcNow);
                }
            }
        }

        public override bool ExistsActiveConnection
        {
            // A created but closed or broken connection counts as no active connection.
            get { return _activeConnection != null && _activeConnection.State == System.Data.ConnectionState.Open; }
        }

        #endregion

        #region Prepare DB

        private string ExternalConfigFilePath
        {
            get { return DBObjectManager.GetExternalConfigFilePath(_server.Project, @"DBScripts\DataArchive\MSSQL\DataMSSQLObjectsConfig.xml"); }
        }

        public override DBObjectManager ObjectManager
        {
            // Each access returns a new manager that gets CreateConnection itself as its
            // connection factory, unlike PrepareDb, which reuses ActiveConnection.
            get { return MSSQLObjectsManager.New(CreateConnection, "DataMSSQLObjectsConfig.xml", GetType(), ExternalConfigFilePath, true, _errorTracer); }
        }

        private MSSQLDriver Driver
        {
            // The cast throws InvalidCastException if the connector's driver is not an
            // MSSQLDriver.
            get { return (MSSQLDriver) _connector.Driver; }
        }

        public override void PrepareDb()
        {
            // The manager's connection factory returns the shared ActiveConnection, so the checks
            // below run on the provider's own connection.
            MSSQLObjectsManager objectManager = MSSQLObjectsManager.New(() => ActiveConnection, "DataMSSQLObjectsConfig.xml", GetType(), ExternalConfigFilePath, false, _errorTracer);
            // InitManager must run before the two checks, which use the same manager.
            InitManager(objectManager);

            objectManager.CheckGetProjectIDFunctionality();

            objectManager.CheckForDataArchivingFunctionality();
        }

        #endregion

        #region Parameters

        public override void PrepareParameters()
        {
            // Reads every item row for the project. A row with a positive ItemID is either queued
            // for deletion or used to seed its memory-cache entry.
            SqlCommand cmd = new SqlCommand(@"select ItemID, FirstTime, LastTime, ValuesCount, Name, VarType, IntervalID from SelbeLiaDataItems where ProjectID=@ProjectID", ActiveConnection)
                {
                    CommandTimeout = 180
                };
            cmd.Parameters.AddWithValue("@ProjectID", _projectID);
            using (SqlDataReader rdr = cmd.ExecuteReader())
            {
                // Iterates every result set the command returns, not just the first.
                do
                {
                    while (rdr.Read())
                    {
                        int id = DBConverter.ConvertDBValue<int>(rdr[0]);
                        // Rows whose ItemID converts to zero or less are skipped entirely.
                        if (id > 0)
                        {
                            int count = DBConverter.ConvertDBValue<int>(rdr[3]);
                            string name = DBConverter.ConvertDBValue<string>(rdr[4]);

                            IArchiveItemHandle archiveItem = null;
                            ITreePinHlp pinHlp;
                            // Any exception from the handle lookup or the cast to ITreePinHlp is
                            // treated as the item no longer existing.
                            try
                            {
                                archiveItem = _server.GetItemHandle(id);
                                pinHlp = (ITreePinHlp)archiveItem.HostItem;
                                if (!pinHlp.DoArchiving)
                                {
                                    TimedTrace.WriteTimed(string.Format("MSSQLArchive cleanup (count={2}) : Pin (id={0}) is not archiving : {1}", id, pinHlp.DisplayName, count));
                                    archiveItem = null;
                                }
                            }
                            catch (Exception)
                            {
                                TimedTrace.WriteTimed(string.Format("MSSQLArchive cleanup (count={2}) : Pin (id={0}) is not exists : {1}", id, name, count));
                                archiveItem = null;
                            }

                            // Items that are missing or not archiving go into the deletion queue,
                            // and their cache is not touched.
                            if (archiveItem == null)
                            {
                                lock (_parametersToDelete)
                                {
                                    _parametersToDelete.AddLast(id);
                                }
                                continue;
                            }

                            PinCache pin = _server.MemoryCache.TryGetValue(archiveItem);
                            // Without a cache entry the row is ignored: it is neither queued nor
                            // seeded.
                            if (pin != null)
                            {
                                if (rdr[1] != null && !(rdr[1] is DBNull))
                                {
                                    // SpecifyKind only labels the stored value as UTC; the time is
                                    // not converted.
                                    pin.FirstTime = DateTime.SpecifyKind((DateTime)rdr[1], DateTimeKind.Utc);
                                }
                                if (rdr[2] != null && !(rdr[2] is DBNull))
                                {
                                    pin.LastTime = DateTime.SpecifyKind((DateTime)rdr[2], DateTimeKind.Utc);
                                }

                                // The times were just loaded from the database, so no refresh is
                                // requested.
                                pin.RefreshLastTime = false;
                                pin.Statistic.ValuesCount = DBConverter.ConvertDBValue<int>(rdr[3]);

                                int varType = DBConverter.ConvertDBValue<int>(rdr[5]);
                                int intervalId = DBConverter.ConvertDBValue<int>(rdr[6]);
                                VarEnum varEnum = COM.GetVarTypeFromTypeWithNull(archiveItem.ValueType);
                                // Inited is set only when the stored name, variant type and
                                // interval all match the current item; otherwise it is left
                                // unchanged. For example, a renamed pin keeps Inited false, and
                                // InitParameter then rewrites its row.
                                if (name == archiveItem.ArchiveName && varType == (int)varEnum && intervalId == archiveItem.IntervalId)
                                {
                                    pin.Inited = true;
                                }
                            }
                        }

                    }
                }
                while (rdr.NextResult());
            }

            // Both arguments are the same snapshot, so progress starts with nothing removed.
            _initialParametersToDeleteCount = CountParametersToDelete;
            _server.Statistics.SetParametersToDeleteCount(_initialParametersToDeleteCount, _initialParametersToDeleteCount);
        }

        public int CountParametersToDelete
        {
            // Read under the same lock the writers use.
            get { lock (_parametersToDelete) return _parametersToDelete.Count; }
        }

        public override void InitParameter(PinCache pin)
        {
            // The item row is rewritten only when PrepareParameters did not find matching
            // metadata; base.InitParameter runs either way.
            if (!pin.Inited)
            {
                SqlCommand cmd = new SqlCommand(@"SelbeLiaDataUpdateItem", ActiveConnection)
                    {
                        CommandTimeout = 180,
                        CommandType = CommandType.StoredProcedure
                    };
                cmd.Parameters.Add("@ProjectID", SqlDbType.Int).Value = _projectID;
                cmd.Parameters.Add("@ItemID", SqlDbType.Int).Value = pin.ArchiveItemHandle.ItemID;
                cmd.Parameters.Add("@Name", SqlDbType.VarChar, 2000).Value = pin.ArchiveItemHandle.ArchiveName;
                VarEnum varType = COM.GetVarTypeFromTypeWithNull(pin.ArchiveItemHandle.ValueType);
                cmd.Parameters.Add("@VarType", SqlDbType.Int).Value = (int) varType;
                cmd.Parameters.Add("@IntervalID", SqlDbType.Int).Value = pin.ArchiveItemHandle.IntervalId;
                cmd.ExecuteNonQuery();
            }

            base.InitParameter(pin);
        }

        /// <summary>
        /// Asks the stored procedure for the item's first and last times through InputOutput
        /// parameters.
        /// </summary>
        protected override void ReadItemTimes(PinCache pin)
        {
            SqlCommand cmd = new SqlCommand(@"SelbeLiaDataGetItemFirstLastTimes", ActiveConnection)
                {
                    CommandTimeout = 180,
                    CommandType = CommandType.StoredProcedure
                };
            cmd.Parameters.Add("@ProjectID", SqlDbType.Int).Value = _projectID;
            cmd.Parameters.Add("@ItemID", SqlDbType.Int).Value = pin.ArchiveItemHandle.ItemID;
            SqlParameter firstTime = cmd.Parameters.Add("@FirstTime", SqlDbType.DateTime);
            firstTime.Direction = ParameterDirection.InputOutput;
            // The times are sent as null; an output that stays null leaves the matching pin time
            // unchanged.
            firstTime.Value = DBNull.Value;
            SqlParameter lastTime = cmd.Parameters.Add("@LastTime", SqlDbType.DateTime);
            lastTime.Direction = ParameterDirection.InputOutput;
            lastTime.Value = DBNull.Value;
            cmd.ExecuteNonQuery();

            if (firstTime.Value != null && !(firstTime.Value is DBNull))
            {
                pin.FirstTime = DateTime.SpecifyKind((DateTime)firstTime.Value, DateTimeKind.Utc);
            }
            if (lastTime.Value != null && !(lastTime.Value is DBNull))
            {
                pin.LastTime = DateTime.SpecifyKind((DateTime)lastTime.Value, DateTimeKind.Utc);
            }
            pin.RefreshLastTime = false;
        }

        /// <summary>
        /// Updates the base state first, then the item's row in the database.
        /// </summary>
        protected override void UpdateItemTimes(IArchiveItemHandle archiveItem, int addedCount, DateTime? firstTime, DateTime? lastTime)
        {
            base.UpdateItemTimes(archiveItem, addedCount, firstTime, lastTime);

            // While a local transaction is pending on the connection, SqlCommand requires it to be
            // assigned, or ExecuteNonQuery throws InvalidOperationException.
            SqlCommand cmd = _currentTransaction == null
                ? new SqlCommand(@"SelbeLiaDataUpdateItemTimes", ActiveConnection)
                : new SqlCommand(@"SelbeLiaDataUpdateItemTimes", ActiveConnection, _currentTransaction);

            cmd.CommandTimeout = TimeoutStoreData;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add("@ProjectID", SqlDbType.Int).Value = _projectID;
            cmd.Parameters.Add("@ItemID", SqlDbType.Int).Value = archiveItem.ItemID;
            cmd.Parameters.Add("@AddedCount", SqlDbType.Int).Value = addedCount;
            // Null times are passed as database nulls through ConvertNullableToDBType.
            cmd.Parameters.Add("@FirstTime", SqlDbType.DateTime).Value = DBConverter.ConvertNullableToDBType<DateTime>(firstTime);
            cmd.Parameters.Add("@LastTime", SqlDbType.DateTime).Value = DBConverter.ConvertNullableToDBType<DateTime>(lastTime);
            cmd.ExecuteNonQuery();
        }

        #endregion

        #region Projects

        public override int GetProjectID(string projectName)
        {
            return StoredProceduries.Instance.GetProjectID(projectName, ActiveConnection);
        }

        #endregion

        #region Storing

        protected override void StartTransaction()
        {
            // Starts a ReadCommitted transaction on the active connection. UpdateItemTimes and
            // StoreParameterValue pick it up through _currentTransaction.
            _currentTransaction = ActiveConnection.BeginTransaction(IsolationLevel.ReadCommitted);
        }

        protected override void EndTransaction()
        {
            // Does nothing when no transaction is open.
            if (_currentTransaction != null)
            {
                SqlTransaction tr = _currentTransaction;
                // The field is cleared before Commit, so if Commit throws, later commands are not
                // given the finished transaction.
                _currentTransaction = null;
                tr.Commit();
            }
        }

        /// <summary>
        /// Turns the value list into a DataTable, one row per value, and bulk-inserts it into the
        /// raw table.
        /// </summary>
        protected override void StoreParameterValue(IArchiveItemHandle archiveItem, int layer, List<PinValue> value)
        {
            // SqlBulkCopy without ColumnMappings maps columns by position, so this column order
            // must match the order of the SelbeLiaDataRaw columns.
            DataTable table = new DataTable();
            table.Columns.Add("ProjectID", typeof(int));
            table.Columns.Add("Layer", typeof(int));
            table.Columns.Add("ItemID", typeof(int));
            table.Columns.Add("Time", typeof(DateTime));
            table.Columns.Add("Value", typeof(double));
            table.Columns.Add("StringValue", typeof(string));
            table.Columns.Add("Quality", typeof(int));
            table.Columns.Add("Flags", typeof(int));
            for (int i = 0; i < value.Count; ++i)
            {
                PinValue pv = value[i];

                object forDoubleValue = null;
                object forStringValue = null;

                // String values go only into StringValue. Any other value goes into Value after
                // conversion to double, and DBConverter.ConvertDouble is applied only when the
                // conversion yields a double.
                if (pv.Value is string)
                {
                    forStringValue = pv.Value;
                }
                else
                {
                    forDoubleValue = ConversionUtils.Convert(pv.Value, typeof(double));
                    if (forDoubleValue is double)
                    {
                        forDoubleValue = DBConverter.ConvertDouble((double)forDoubleValue);
                    }
                }

                // Times are written as UTC, and the quality is split into its OPC bits and its MS
                // bits.
                table.LoadDataRow(new[]
                    {
                        _projectID, 
                        layer, 
                        archiveItem.ItemID, 
                        pv.Time.ToUniversalTime(), 
                        forDoubleValue,
                        forStringValue,
                        (int) pv.Quality.OpcQualityBits, (int) pv.Quality.MSQualityBits
                    }, false);
            }

            // A null _currentTransaction means the bulk copy runs without a transaction.
            using (SqlBulkCopy bulkCopy = new SqlBulkCopy(ActiveConnection, SqlBulkCopyOptions.Default, _currentTransaction))
            {
                bulkCopy.DestinationTableName = @"SelbeLiaDataRaw";
                bulkCopy.BulkCopyTimeout = TimeoutStoreData;
                bulkCopy.WriteToServer(table);
            }
        }

        #endregion

        #region Get Values

        /// <summary>
        /// Reads raw rows by time range, with or without bound values depending on the flag, across
        /// every result set.
        /// </summary>
        protected override List<PinValue> GetValues(IArchiveItemHandle archiveItem, bool bounds, int layer, Interval interval, int maxValues)
        {
            SqlCommand cmd = new SqlCommand(bounds ? @"SelbeLiaDataReadRawWithBounds" : @"SelbeLiaDataReadRaw", ActiveConnection)
            {
                CommandType = CommandType.StoredProcedure,
                CommandTimeout = 180,
            };
            cmd.Parameters.Add("@ProjectID", SqlDbType.Int).Value = _projectID;
            cmd.Parameters.Add("@Layer", SqlDbType.Int).Value = layer;
            cmd.Parameters.Add("@ItemID", SqlDbType.Int).Value = archiveItem.ItemID;
            // Both interval ends pass through DBConverter.CorrectTime before they are sent.
            cmd.Parameters.Add("@StartTime", SqlDbType.DateTime).Value = DBConverter.CorrectTime(interval.Start);
            cmd.Parameters.Add("@EndTime", SqlDbType.DateTime).Value = DBConverter.CorrectTime(interval.End);
            cmd.Parameters.Add("@MaxValues", SqlDbType.Int).Value = maxValues;

            List<PinValue> result = new List<PinValue>();
            using (SqlDataReader rdr = cmd.ExecuteReader())
            {
                do
                {
                    while (rdr.Read())
                    {
                        DateTime? time = DBConverter.ConvertDBTime(rdr[0]);

                        object value = DBConverter.ConvertDBValue<double>(rdr[1]);
                        string strValue = DBConverter.ConvertDBValue<string>(rdr[2]);

                        uint opcQuality = (uint)ConversionUtils.Convert<int>(rdr[3]);
                        uint msQuality = (uint)ConversionUtils.Convert<int>(rdr[4]);

                        // A non-null string column wins over the numeric one. When the item has a
                        // ValueType, the chosen value is converted to it.
                        object resultValue = strValue == null ? value : strValue;
                        if (archiveItem.ValueType != null)
                        {
                            resultValue = ConversionUtils.Convert(resultValue, archiveItem.ValueType);
                        }

                        // The two quality parts are recombined with OR. time.Value expects every
                        // row to carry a time.
                        PinValue itemValue = new PinValue(resultValue, opcQuality | msQuality, time.Value);
                        result.Add(itemValue);

                        // With maxValues at zero or below there is no limit here. With maxValues
                        // at 100, reading stops at the 100th row, even across result sets, and the
                        // using block still disposes the reader.
                        if (maxValues > 0 && result.Count >= maxValues)
                        {
                            return result;
                        }
                    }
                }
                while (rdr.NextResult());
            }
            return result;
        }

        #endregion

        #region Cleanup

        /// <summary>
        /// Errors from Close are only logged. The field is nulled either way, so ActiveConnection
        /// creates a fresh connection next time.
        /// </summary>
        protected override void ReleaseConnection(bool force)
        {
            if (_activeConnection != null)
            {
                try
                {
                    _activeConnection.Close();
                }
                catch (Exception e)
                {
                    TimedTrace.WriteException(false, e);
                }
                _activeConnection = null;
            }
        }

        /// <summary>
        /// Same as ReleaseConnection, but for the cleanup connection only.
        /// </summary>
        protected override void ReleaseConnectionForCleanup(bool force)
        {
            if (_connectionForCleanup != null)
            {
                try
                {
                    _connectionForCleanup.Close();
                }
                catch (Exception e)
                {
                    TimedTrace.WriteException(false, e);
                }
                _connectionForCleanup = null;
            }
        }

        protected override int CleanupParamData(IArchiveItemHandle item, int layer, DateTime minTime, int valuesCount, bool cleanupCycle)
        {
            // During a cleanup cycle the work runs on the cleanup connection; otherwise it runs on
            // the active one.
            SqlConnection cn = cleanupCycle ? ConnectionForCleanup : ActiveConnection;

            SqlCommand cmd = new SqlCommand(@"SelbeLiaDataRemoveRawByTime", cn)
                {CommandType = CommandType.StoredProcedure, CommandTimeout = TimeoutCleanupParamData};
            cmd.Parameters.AddWithValue("@ProjectID", _projectID);
            cmd.Parameters.AddWithValue("@Layer", layer);
            cmd.Parameters.AddWithValue("@ItemID", item.ItemID);
            // DateTime.MaxValue is sent as a database null, the same MinTime that
            // CleanupAllParamData passes. Any other time is corrected first.
            cmd.Parameters.AddWithValue("@MinTime", minTime == DateTime.MaxValue ? (object)DBNull.Value : DBConverter.CorrectTime(minTime));
            SqlParameter res = cmd.Parameters.Add("@Result", SqlDbType.Int);
            res.Direction = ParameterDirection.ReturnValue;

            cmd.ExecuteNonQuery();

            // The count comes from the procedure's return value. Anything other than an int yields
            // 0.
            if (res.Value is int)
            {
                return (int)res.Value;
            }

            return 0;
        }

        protected override void UpdateParamMinTimeAndCount(IArchiveItemHandle item, DateTime minTime, int removedCount)
        {
            SqlCommand cmd = new SqlCommand(@"SelbeLiaDataUpdateParamMinTimeAndCount", ConnectionForCleanup)
                {
                    CommandTimeout = TimeoutStoreData,
                    CommandType = CommandType.StoredProcedure
                };
            cmd.Parameters.Add("@ProjectID", SqlDbType.Int).Value = _projectID;
            cmd.Parameters.Add("@ItemID", SqlDbType.Int).Value = item.ItemID;
            // Unlike CleanupParamData, MinTime is sent as given, without CorrectTime.
            cmd.Parameters.Add("@MinTime", SqlDbType.DateTime).Value = minTime;
            cmd.Parameters.Add("@RemovedCount", SqlDbType.Int).Value = removedCount;
            cmd.ExecuteNonQuery();
        }

        protected override long UpdateItemStatistic(IArchiveItemHandle item)
        {
            SqlCommand cmd = new SqlCommand(@"SelbeLiaDataUpdateItemStatistics", ConnectionForCleanup)
                {CommandType = CommandType.StoredProcedure, CommandTimeout = TimeoutCleanupParamData};
            cmd.Parameters.AddWithValue("@ProjectID", _projectID);
            cmd.Parameters.AddWithValue("@ItemID", item.ItemID);
            // AddWithValue with 0L makes the parameter a bigint. Its InputOutput value carries the
            // count back.
            SqlParameter count = cmd.Parameters.AddWithValue("@Count", 0L);
            count.Direction = ParameterDirection.InputOutput;

            cmd.ExecuteNonQuery();

            // Only a long result is returned; anything else yields 0.
            if (count.Value is long)
            {
                return (long) count.Value;
            }

            return 0;
        }

        /// <summary>
        /// Removes all raw data of one item, layer by layer in repeated batches, then deletes the
        /// item row and reports progress.
        /// </summary>
        protected int CleanupAllParamData(int itemID)
        {
            int cleanedCount = 0;

            // Удаляем касающиеся параметра сырые данные
            for (int layer = 1; layer < _server.MemoryCache.CountAnalogLayers; ++layer)
            {
                // The loop covers layers 1 through CountAnalogLayers - 1. With CountAnalogLayers
                // at 3, for example, only layers 1 and 2 are cleaned.
                SqlCommand cmd = new SqlCommand(@"SelbeLiaDataRemoveRawByTime", ConnectionForCleanup) {CommandType = CommandType.StoredProcedure, CommandTimeout = TimeoutCleanupParamData};
                cmd.Parameters.AddWithValue("@ProjectID", _projectID);
                cmd.Parameters.AddWithValue("@Layer", layer);
                cmd.Parameters.AddWithValue("@ItemID", itemID);
                cmd.Parameters.AddWithValue("@MinTime", DBNull.Value);
                SqlParameter res = cmd.Parameters.Add("@Result", SqlDbType.Int);
                res.Direction = ParameterDirection.ReturnValue;

                int cleanupIterationCount;
                do
                {
                    // The return value is reset before each call, so a value left from the
                    // previous batch is not read again.
                    res.Value = DBNull.Value;
                    cmd.ExecuteNonQuery();

                    cleanupIterationCount = (int)res.Value;
                    _server.Statistics.OnCleanupNonExists(itemID, cleanupIterationCount);
                    cleanedCount += cleanupIterationCount;
                }
                while (cleanupIterationCount >= CleanupValuesCount);
            }

            // The item row is deleted only after all its layers have been cleaned.
            SqlCommand cmdItem = new SqlCommand(@"SelbeLiaDataRemoveItem", ConnectionForCleanup) { CommandTimeout = TimeoutCleanupParamData, CommandType = CommandType.StoredProcedure };
            cmdItem.Parameters.AddWithValue("@ProjectID", _projectID);
            cmdItem.Parameters.AddWithValue("@ItemID", itemID);
            cmdItem.ExecuteNonQuery();

            _server.Statistics.OnCleanupNonExistsItem(itemID, cleanedCount);

            TimedTrace.WriteTimed(string.Format("MSSQLArchive : Cleaned all values (count={0}) for id={1}", cleanedCount, itemID));
            // The item is still in the queue at this point, so the remaining count reported here
            // still includes it.
            _server.Statistics.SetParametersToDeleteCount(_initialParametersToDeleteCount, CountParametersToDelete);

            return cleanedCount;
        }

        /// <summary>
        /// Drains the deletion queue one ID at a time and returns true if at least one ID was
        /// taken.
        /// </summary>
        protected override bool CleanupUnusedParameters()
        {
            bool needCleanupMore = false;

            while (true)
            {
                int pinId;
                // The first ID is only peeked under the lock. The long database work runs outside
                // it, so other code can still lock the queue in the meantime.
                lock (_parametersToDelete)
                {
                    if (_parametersToDelete.Count == 0)
                    {
                        break;
                    }
                    pinId = _parametersToDelete.First.Value;
                }

                try
                {
                    needCleanupMore = true;
                    CleanupAllParamData(pinId);
                }
                catch (Exception e)
                {
                    TimedTrace.WriteException(false, e, pinId);
                    ReleaseConnectionForCleanup(false);
                }

                _server.Statistics.SetParametersToDeleteCount(_initialParametersToDeleteCount, CountParametersToDelete);

                // The ID is removed whether its cleanup succeeded or not, so a failing item is not
                // retried here.
                lock (_parametersToDelete)
                {
                    _parametersToDelete.Remove(pinId);
                }
            }


            return needCleanupMore;
        }

        protected override void CorrectValues(PinValue[] values)
        {
            // Each value's Time is replaced in place with its corrected form.
            foreach (PinValue value in values)
            {
                value.Time = DBConverter.CorrectTime(value.Time);
            }
        }


        #endregion

        #region Statitics

        protected override void UpdateStatistics()
        {
            // Reads the first row of the database statistics: the row count, plus data and index
            // sizes as KB text.
            SqlCommand cmd = new SqlCommand(@"SelbeLiaDataGetDbStatistic", ConnectionForCleanup)
                {CommandType = CommandType.StoredProcedure, CommandTimeout = TimeoutStoreData};
            cmd.Parameters.AddWithValue("@Flags", 0);

            using (SqlDataReader rdr = cmd.ExecuteReader())
            {
                if (rdr.Read())
                {
                    _statistics.AllValuesCount = DBConverter.ConvertDBValue<long>(rdr["rows"]);

                    long usedSpaceKb = StoredProceduries.ConvertKBTextToSize((string)rdr["data"]) + StoredProceduries.ConvertKBTextToSize((string)rdr["index_size"]);
                    // The KB figure is divided twice by 1024, so UsedSpace is in GB.
                    _statistics.UsedSpace = usedSpaceKb / 1024.0 /*KB => MB*/ / 1024.0 /*MB => GB*/;

                    // Alarm and cleanup targets are evaluated only in real-time mode, above 10 GB
                    // used, and when a positive maximum is set.
                    if (_server.RTMode && _statistics.UsedSpace > 10.0 && _statistics.MaxUsedSpace > 0)
                    {
                        double currentFilled = _statistics.UsedSpace / _statistics.MaxUsedSpace;
                        // The overflow alarm turns on above 105% of the maximum and off at 100% or
                        // below. Between the two it keeps its previous state.
                        if (currentFilled > 1.05)
                        {
                            AlarmManager.OnSystemConditionTimed(ESysConditions.scDBConnectorDataOverflow, _id, GetOverflowErrorMessage(_statistics.UsedSpace, _statistics.MaxUsedSpace), EventStatus.EventOn, DateTime.UtcNow);
                        }
                        if (currentFilled <= 1)
                        {
                            AlarmManager.OnSystemConditionTimed(ESysConditions.scDBConnectorDataOverflow, _id, "", EventStatus.EventOff, DateTime.UtcNow);
                        }

                        if (currentFilled > 1.05)
                        {
                            // Size per row, in the same GB unit as UsedSpace. The number to clean
                            // brings usage down to 90% of the maximum. For example, 22 GB used, a
                            // 20 GB maximum and 110M rows give 2e-7 per row and a target of 18 /
                            // 2e-7 = 90M rows, so 20M are to be cleaned.
                            double bytesPerRow = _statistics.UsedSpace / _statistics.AllValuesCount;
                            _statistics.CountValuesToClean = (long)(_statistics.AllValuesCount - _statistics.MaxUsedSpace * 0.9 / bytesPerRow);
                        }

                        // Between 90% and 105% the previous CountValuesToClean is kept.
                        if (currentFilled <= 0.9)
                        {
                            _statistics.CountValuesToClean = 0;
                        }
                    }
                }
            }
        }

        #endregion

        #region Size Management

        public override double GetRealSize(ITreeItemHlp item)
        {
            // Passes straight through to the base implementation.
            return base.GetRealSize(item);
        }

        public override int GetRealTime(ITreeItemHlp item)
        {
            // Passes straight through to the base implementation.
            return base.GetRealTime(item);
        }

        #endregion
    }
}
