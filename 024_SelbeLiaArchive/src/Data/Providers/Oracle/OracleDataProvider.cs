/*
 * Keeps archived pin values in Oracle by calling stored procedures of SELBELIA_DATA_PACK through
 * overrides of DbDataProviderBase. Reads, writes and item setup use one lazily created connection,
 * and the cleanup and statistics methods use a second one. PrepareParameters loads the stored item
 * rows, marks matching cache entries as initialised and queues the ids of items the project no
 * longer archives into _parametersToDelete. CleanupUnusedParameters drains that queue by removing
 * every layer's data and then the item row. Writes can join _currentTransaction, which
 * StartTransaction opens and EndTransaction commits. UpdateStatistics estimates table size and
 * drives the overflow alarm and the count of values to clean.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using System.Linq;
using System.Runtime.InteropServices;
using SelbeLia.Archive.Common;
using SelbeLia.Archive.Common.ObjectManager;
using SelbeLia.Archive.Common.Oracle;
using SelbeLia.Archive.Data.Cache;
using SelbeLia.Archive.Data.Persistence;
using SelbeLia.Archive.Data.Statistics;
using SelbeLia.Common.Events;
using SelbeLia.DB.Drivers;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Archive;
using SelbeLia.Hlp.Pins;
using AlvaVio.Library;
using AlvaVio.Library.DB;
using AlvaVio.Library.Interop;
using AlvaVio.Library.Types;

namespace SelbeLia.Archive.Data.Providers.Oracle
{
    /// <summary>
    /// Поставщик данных Oracle.
    /// </summary>
    public class OracleDataProvider : DbDataProviderBase
    {
        /// <summary>
        /// Main connection for reads, writes, item setup and transactions. Null means it is not
        /// created yet or has been released, and the ActiveConnection getter creates it on the next
        /// access.
        /// </summary>
        private OracleConnection _activeConnection;
        /// <summary>
        /// Second connection, used by the cleanup and statistics procedures. It can be released and
        /// recreated on its own without touching _activeConnection.
        /// </summary>
        private OracleConnection _connectionForCleanup;
        /// <summary>
        /// Transaction opened by StartTransaction. While it is non-null, StoreParameterValue and
        /// UpdateItemTimes attach their commands to it.
        /// </summary>
        private OracleTransaction _currentTransaction;
        /// <summary>
        /// Ids of stored items that have no archiving pin in the project. PrepareParameters fills
        /// it and CleanupUnusedParameters drains it. Every access takes a lock on the list itself.
        /// </summary>
        private readonly LinkedList<int> _parametersToDelete;
        /// <summary>
        /// Queue length right after PrepareParameters. It is the fixed total in the progress
        /// reported to SetParametersToDeleteCount, while CountParametersToDelete gives the
        /// remaining part.
        /// </summary>
        private int _initialParametersToDeleteCount;

        public OracleDataProvider(DataServer server, DBConnectorHlp connector)
            : base(server, connector)
        {
            _parametersToDelete = new LinkedList<int>();
            // The statistics object reads provider.Settings in its constructor, so Settings must
            // already be usable when base(server, connector) returns.
            _statistics = new OracleDataStatistics(this);
        }
        
        /// <summary>
        /// Подключение к БД.
        /// </summary>
        private OracleConnection ActiveConnection
        {
            // Lazy creation. The first access after construction or after ReleaseConnection goes
            // through CreateConnection, with its alarm and cycle-period side effects.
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
        /// Подключение для потока очистки.
        /// </summary>
        private OracleConnection ConnectionForCleanup
        {
            // Same lazy pattern as ActiveConnection, but it fills _connectionForCleanup, so the
            // cleanup methods never use the main connection.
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
        /// Создает подключение к БД.
        /// </summary>
        private OracleConnection CreateConnection()
        {
            // These flags are written by ConnectionState.SetError in either branch. The finally
            // block reads them to decide the cycle period and the alarm.
            bool error = false;
            bool correct = false;
            try
            {
                var connection = Driver.OracleConnection;
                TimedTrace.SetCategoryStatusForSource(this, ConnectionStateCategory, true);
                // A successful fetch of the driver connection also marks the trace category as
                // healthy.
                ConnectionState.SetError(false, out error, out correct);
                return connection;
            }
            catch (Exception)
            {
                ConnectionState.SetError(true, out error, out correct);
                TimedTrace.SetCategoryStatusForSource(this, ConnectionStateCategory, false);
                // On failure, pending requests are dropped and the exception is rethrown. The
                // caller sees the error, and the field that asked for the connection stays null.
                ClearRequests();
                throw;
            }
            finally
            {
                // сменим период при ошибке и при его исправлении
                if (error)
                    RTCycle.Period = CyclePeriodDisconnected;
                // When SetError reports an error, the real-time cycle switches to
                // CyclePeriodDisconnected. When it reports a correction, the cycle returns to the
                // normal CyclePeriod.
                if (correct)
                    RTCycle.Period = CyclePeriod;

                // выдаем системные сообщения
                if (_server.RTMode)
                {
                    // The disconnect system condition is raised or cleared only in real-time mode.
                    // It uses the same flags as the period switch above.
                    if (error)
                        AlarmManager.OnSystemConditionTimed(
                            ESysConditions.scDBConnectorDataDisconnect,
                            _id,
                            ConnectionErrorMessage,
                            EventStatus.EventOn, DateTime.UtcNow, 0);
                    if (correct)
                        AlarmManager.OnSystemConditionTimed(
                            ESysConditions.scDBConnectorDataDisconnect,
                            _id,
                            ConnectionErrorMessage, EventStatus.EventOff, DateTime.UtcNow, 0);
                }
            }
        }
        
        /// <summary>
        /// Признак наличия подключения к БД.
        /// </summary>
        public override bool ExistsActiveConnection
        {
            // False before the first connection is created, after a release, and whenever the
            // driver reports any state other than Open.
            get { return _activeConnection != null && _activeConnection.State == System.Data.ConnectionState.Open; }
        }

        private string ExternalConfigFilePath
        {
            get { return DBObjectManager.GetExternalConfigFilePath(_server.Project, @"DBScripts\DataArchive\Oracle\DataOracleObjectsConfig.xml"); }
        }
        
        /// <summary>
        /// Менеджер объектов БД.
        /// </summary>
        public override DBObjectManager ObjectManager
        {
            get
            {
                // A new manager is built on every get. It receives CreateConnection as its
                // connection factory, not the cached ActiveConnection getter, and passes true as
                // its flag, where PrepareDb passes false.
                return OracleObjectsManager.New(CreateConnection, "DataOracleObjectsConfig.xml",
                    GetType(), ExternalConfigFilePath, true, _errorTracer);
            }
        }

        private OracleDriver Driver
        {
            get { return (OracleDriver) _connector.Driver; }
        }

        /// <summary>
        /// Подготавливает БД.
        /// </summary>
        public override void PrepareDb()
        {
            // Unlike ObjectManager, this manager works on the shared ActiveConnection. The two
            // checks run only after InitManager.
            var manager = OracleObjectsManager.New(() => ActiveConnection, "DataOracleObjectsConfig.xml",
                GetType(), ExternalConfigFilePath, false, _errorTracer);
            InitManager(manager);
            manager.CheckGetProjectIDFunctionality();
            manager.CheckForDataArchivingFunctionality();
        }
        
        /// <summary>
        /// Подготавливает сущестующие параметры.
        /// </summary>
        public override void PrepareParameters()
        {
            // The procedure returns one cursor row per stored item. Columns are read by position:
            // 0 id, 1 first time, 2 last time, 3 value count, 4 archive name, 5 variant type, 6
            // interval id.
            OracleCommand cmd = new OracleCommand("SELBELIA_DATA_PACK.GetAllItems", ActiveConnection);
            cmd.CommandTimeout = 180;
            cmd.CommandType = CommandType.StoredProcedure;
            
            cmd.Parameters.AddWithValue("a_ProjectID", _projectID);
            OracleParameter param = cmd.Parameters.Add("a_OutCursor", OracleType.Cursor);
            param.Direction = ParameterDirection.Output;
            // The do/while over NextResult reads every result set the reader exposes, not only the
            // first one.
            using (var reader = cmd.ExecuteReader())
            {
                do
                {
                    while (reader.Read())
                    {
                        int itemId = reader.GetValue(0).ConvertDBValue<int>();
                        // Rows with id 0 or a negative id are skipped entirely. They are never
                        // queued for deletion and never touch the cache.
                        if (itemId <= 0)
                            continue;
                        int valuesCount = reader.GetValue(3).ConvertDBValue<int>();
                        string archiveName = reader.GetValue(4).ConvertDBValue<string>();
                        IArchiveItemHandle archiveItem = null;
                        try
                        {
                            // Any exception from looking up the handle is treated as "the item
                            // does not exist". A pin with archiving switched off is treated the
                            // same way, and both cases end with archiveItem set to null.
                            archiveItem = _server.GetItemHandle(itemId);
                            if (!((ITreePinHlp) archiveItem.HostItem).DoArchiving)
                            {
                                TimedTrace.WriteTimed(
                                    String.Format(
                                        "OracleArchive cleanup (count={2}) : Pin (id={0}) is not archiving : {1}",
                                        itemId,
                                        ((ITreePinHlp) archiveItem.HostItem).DisplayName,
                                        valuesCount));
                                archiveItem = null;
                            }
                        }
                        catch (Exception)
                        {
                            TimedTrace.WriteTimed(
                                String.Format("OracleArchive cleanup (count={2}) : Pin (id={0}) is not exists : {1}",
                                    itemId, archiveName, valuesCount));
                            archiveItem = null;
                        }
                        if (archiveItem == null)
                        {
                            // Items with no archiving pin go into the delete queue under its lock,
                            // and the loop moves on to the next row. The continue inside the lock
                            // still releases it when the block is left.
                            lock (_parametersToDelete)
                            {
                                _parametersToDelete.AddLast(itemId);
                                continue;
                            }
                        }
                        // A handle that exists but has no PinCache entry is neither queued nor
                        // updated.
                        var pin = _server.MemoryCache.TryGetValue(archiveItem);
                        // Такое было. Установки из БД сохранились на PinCache.
                        if (pin == null)
                        {
                            continue;
                        }
                        // Null or DBNull times leave the cached FirstTime and LastTime unchanged.
                        // Non-null times are tagged as UTC without shifting the clock value.
                        if (reader[1] != null && !(reader[1] is DBNull))
                            pin.FirstTime = DateTime.SpecifyKind((DateTime) reader[1], DateTimeKind.Utc);
                        if (reader[2] != null && !(reader[2] is DBNull))
                            pin.LastTime = DateTime.SpecifyKind((DateTime) reader[2], DateTimeKind.Utc);
                        // The times now come from the database, so they do not need to be read
                        // again.
                        pin.RefreshLastTime = false;
                        pin.Statistic.ValuesCount = reader.GetValue(3).ConvertDBValue<long>();
                        
                        int valueType = reader.GetValue(5).ConvertDBValue<int>();
                        int intervalId = reader.GetValue(6).ConvertDBValue<int>();
                        // The stored type is compared as a COM variant code, matching what
                        // InitParameter writes into a_VarType.
                        VarEnum varType = COM.GetVarTypeFromTypeWithNull(archiveItem.ValueType);
                        // Inited becomes true only when the stored name, variant type and interval
                        // all equal the current handle. For example, a changed interval id leaves
                        // Inited false, so InitParameter later rewrites the item through
                        // UpdateItem.
                        if (archiveName == archiveItem.ArchiveName && valueType == (int) varType &&
                            intervalId == archiveItem.IntervalId)
                        {
                            pin.Inited = true;
                        }
                    }
                } while (reader.NextResult());
            }
            // The queue size is taken as both the total and the remaining count. At this point
            // nothing has been cleaned, so progress starts at zero.
            _initialParametersToDeleteCount = CountParametersToDelete;
            _server.Statistics.SetParametersToDeleteCount(_initialParametersToDeleteCount,
                _initialParametersToDeleteCount);
        }

        public int CountParametersToDelete
        {
            get
            {
                lock (_parametersToDelete)
                {
                    return _parametersToDelete.Count;
                }
            }
        }

        /// <summary>
        /// Инициализирует параметр для архива.
        /// </summary>
        /// <param name="pin"></param>
        public override void InitParameter(PinCache pin)
        {
            // Items already matched in PrepareParameters skip the database call. Other items are
            // created or updated through UpdateItem before the base class continues.
            if (!pin.Inited)
            {
                OracleCommand cmd = new OracleCommand("SELBELIA_DATA_PACK.UpdateItem", ActiveConnection);
                cmd.CommandTimeout = 180;
                cmd.CommandType = CommandType.StoredProcedure;
                
                cmd.Parameters.Add("a_ProjectID", OracleType.Int32).Value = _projectID;
                cmd.Parameters.Add("a_ItemID", OracleType.Int32).Value = pin.ArchiveItemHandle.ItemID;
                // The archive name is bound as VarChar with a declared size of 2000.
                cmd.Parameters.Add("a_Name", OracleType.VarChar, 2000).Value = pin.ArchiveItemHandle.ArchiveName;
                VarEnum varType = COM.GetVarTypeFromTypeWithNull(pin.ArchiveItemHandle.ValueType);
                cmd.Parameters.Add("a_VarType", OracleType.Int32).Value = (int) varType;
                cmd.Parameters.Add("a_IntervalID", OracleType.Int32).Value = pin.ArchiveItemHandle.IntervalId;
                cmd.ExecuteNonQuery();
            }
            // The base step runs whether or not UpdateItem was called, and it runs after it.
            base.InitParameter(pin);
        }

        /// <summary>
        /// Чтение FirstTime и LastTime в БД.
        /// </summary>
        protected override void ReadItemTimes(PinCache pin)
        {
            OracleCommand cmd = new OracleCommand("SELBELIA_DATA_PACK.GetItemFirstLastTimes", ActiveConnection);
            cmd.CommandTimeout = 180;
            cmd.CommandType = CommandType.StoredProcedure;
            
            cmd.Parameters.Add("a_ProjectID", OracleType.Int32).Value = _projectID;
            cmd.Parameters.Add("a_ItemID", OracleType.Int32).Value = pin.ArchiveItemHandle.ItemID;
            var pFirstTime = cmd.Parameters.Add("a_FirstTime", OracleType.Timestamp);
            pFirstTime.Direction = ParameterDirection.Output;
            var pLastTime = cmd.Parameters.Add("a_LastTime", OracleType.Timestamp);
            pLastTime.Direction = ParameterDirection.Output;
            // Both times come back as output parameters. A DBNull result keeps the cached value,
            // and RefreshLastTime is cleared either way.
            cmd.ExecuteNonQuery();
            if (pFirstTime.Value != null && !(pFirstTime.Value is DBNull))
            {
                pin.FirstTime = DateTime.SpecifyKind((DateTime) pFirstTime.Value, DateTimeKind.Utc);
            }
            if (pLastTime.Value != null && !(pLastTime.Value is DBNull))
            {
                pin.LastTime = DateTime.SpecifyKind((DateTime) pLastTime.Value, DateTimeKind.Utc);
            }
            pin.RefreshLastTime = false;
        }

        /// <summary>
        /// Чтение FirstTime и LastTime в интервале архива.
        /// </summary>
        protected override void UpdateItemTimes(IArchiveItemHandle archiveItem, int addedCount,
            DateTime? firstTime, DateTime? lastTime)
        {
            // The cached state is updated first through the base method, then the same counts and
            // times are sent to the database.
            base.UpdateItemTimes(archiveItem, addedCount, firstTime, lastTime);
            
            // The command joins the open transaction when there is one, so the time update commits
            // or rolls back together with the values written in that transaction.
            OracleCommand cmd = _currentTransaction != null
                ? new OracleCommand("SELBELIA_DATA_PACK.UpdateItemTimes", ActiveConnection, _currentTransaction)
                : new OracleCommand("SELBELIA_DATA_PACK.UpdateItemTimes", ActiveConnection);
            cmd.CommandTimeout = TimeoutStoreData;
            cmd.CommandType = CommandType.StoredProcedure;
            
            cmd.Parameters.Add("a_ProjectID", OracleType.Int32).Value = _projectID;
            cmd.Parameters.Add("a_ItemID", OracleType.Int32).Value = archiveItem.ItemID;
            cmd.Parameters.Add("a_AddedCount", OracleType.Int32).Value = addedCount;
            // A null firstTime or lastTime is converted to a database null before binding.
            cmd.Parameters.Add("a_FirstTime", OracleType.Timestamp).Value = firstTime.ConvertNullableToDBType();
            cmd.Parameters.Add("a_LastTime", OracleType.Timestamp).Value = lastTime.ConvertNullableToDBType();
            cmd.ExecuteNonQuery();
        }

        #region Вспомогательные операции

        /// <summary>
        /// Возвращает ID проекта.
        /// </summary>
        /// <param name="projectName">Имя проекта.</param>
        /// <returns>Возвращает ID проекта в БД для архивных данных, или -1, если проекта не существует.</returns>
        public override int GetProjectID(string projectName)
        {
            // Lookup is delegated to the shared OracleStoredProcedures instance on the main
            // connection.
            return OracleStoredProcedures.Instance.GetProjectID(projectName, ActiveConnection);
        }
        #endregion
        #region Работа с БД

        /// <summary>
        /// Начинает транзакцию.
        /// </summary>
        protected override void StartTransaction()
        {
            // ReadCommitted on the main connection. Commands created without this transaction run
            // outside it.
            _currentTransaction = ActiveConnection.BeginTransaction(IsolationLevel.ReadCommitted);
        }

        /// <summary>
        /// Завершает транзакцию и сохраняет изменения.
        /// </summary>
        protected override void EndTransaction()
        {
            if (_currentTransaction != null)
            {
                // The field is cleared before Commit, so a Commit that throws still leaves no
                // transaction attached to later commands.
                OracleTransaction transaction = _currentTransaction;
                _currentTransaction = null;
                transaction.Commit();
            }
        }

        /// <summary>
        /// Сохраняет значение переменной в БД.
        /// </summary>
        /// <param name="archiveItem">Хэндлер архивого параметра.</param>
        /// <param name="layer">Слой.</param>
        /// <param name="value">Записываемое значение.</param>
        protected override void StoreParameterValue(IArchiveItemHandle archiveItem, int layer, List<PinValue> value)
        {
            // A single string anywhere in the batch sends the whole batch to WriteRawString.
            // Otherwise WriteRaw is used, and the a_Value parameter is typed to match.
            bool isString = value.Any(pinValue => pinValue.Value is string);

            // One command and one parameter set serve the whole batch. Each loop pass overwrites
            // the parameter values and executes once, so N values cost N round trips.
            var cmd = new OracleCommand(isString ? "SELBELIA_DATA_PACK.WriteRawString" : "SELBELIA_DATA_PACK.WriteRaw", ActiveConnection, _currentTransaction);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandTimeout = TimeoutStoreData;
            cmd.Parameters.Add("a_ProjectID", OracleType.Int32).Value = _projectID;
            cmd.Parameters.Add("a_Layer", OracleType.Int32).Value = layer;
            cmd.Parameters.Add("a_ItemID", OracleType.Int32).Value = archiveItem.ItemID;
            var pTime = cmd.Parameters.Add("a_Time", OracleType.Timestamp);
            var pValue = cmd.Parameters.Add("a_Value", isString ? OracleType.VarChar : OracleType.Double);
            var pQuality = cmd.Parameters.Add("a_Quality", OracleType.Int32);
            var pFlags = cmd.Parameters.Add("a_Flags", OracleType.Int32);
            for (int i = 0; i < value.Count; i++)
            {
                PinValue item = value[i];
                object pinValue;
                if (item.Value is string)
                    pinValue = item.Value;
                else
                {
                    // Non-string values are converted to double and then passed through
                    // ConvertDouble. In a string batch those double values are bound to the
                    // VarChar parameter.
                    pinValue = item.Value.Convert(typeof (double));
                    if (pinValue is double) pinValue = ((double) pinValue).ConvertDouble();
                }
                // Times are stored in UTC. GetValues later tags the values it reads back as UTC.
                pTime.Value = item.Time.ToUniversalTime();
                pValue.Value = pinValue.ConvertNullableToDBType();
                // Quality is split into its OPC bits and its other bits in two columns. GetValues
                // combines them again with a bitwise OR.
                pQuality.Value = (int) item.Quality.OpcQualityBits;
                pFlags.Value = (int) item.Quality.MSQualityBits;

                cmd.ExecuteNonQuery();
            }
        }
        
        protected override List<PinValue> GetValues(IArchiveItemHandle archiveItem, bool bounds, int layer, Interval interval, int maxValues)
        {
            // With bounds, the procedure returns three output cursors instead of one. The reader
            // walks all of them in order and appends their rows to one list.
            var cmd = new OracleCommand(bounds ? "SELBELIA_DATA_PACK.ReadRawWithBounds" : "SELBELIA_DATA_PACK.ReadRaw", ActiveConnection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandTimeout = 180;

            cmd.Parameters.Add("a_ProjectID", OracleType.Int32).Value = _projectID;
            cmd.Parameters.Add("a_Layer", OracleType.Int32).Value = layer;
            cmd.Parameters.Add("a_ItemID", OracleType.Int32).Value = archiveItem.ItemID;
            // Both interval ends pass through CorrectTime, the same adjustment CorrectValues
            // applies to values before they are written.
            cmd.Parameters.Add("a_StartTime", OracleType.Timestamp).Value = interval.Start.CorrectTime();
            cmd.Parameters.Add("a_EndTime", OracleType.Timestamp).Value = interval.End.CorrectTime();
            cmd.Parameters.Add("a_MaxValues", OracleType.Int32).Value = maxValues;
            if (bounds)
            {
                OracleParameter param = cmd.Parameters.Add("a_OutCursor1", OracleType.Cursor);
                param.Direction = ParameterDirection.Output;
                param = cmd.Parameters.Add("a_OutCursor2", OracleType.Cursor);
                param.Direction = ParameterDirection.Output;
                param = cmd.Parameters.Add("a_OutCursor3", OracleType.Cursor);
                param.Direction = ParameterDirection.Output;
            }
            else
            {
                OracleParameter param = cmd.Parameters.Add("a_OutCursor", OracleType.Cursor);
                param.Direction = ParameterDirection.Output;
            }
            List<PinValue> retvalue = new List<PinValue>();
            // Rows are taken by position: 0 time, 1 numeric value, 2 string value, 3 and 4 quality
            // parts. A null quality column counts as 0.
            using (var reader = cmd.ExecuteReader())
            {
                do
                {
                    while (reader.Read())
                    {
                        DateTime time = DateTime.SpecifyKind(reader.GetDateTime(0), DateTimeKind.Utc);
                        object fvalue = reader.IsDBNull(1) ? null : (object)reader.GetDouble(1);
                        object svalue = !reader.IsDBNull(2) ? reader.GetString(2) : null;
                        uint fquality = 0;
                        uint squality = 0;
                        fquality = (uint) (reader.IsDBNull(3) ? 0 : reader.GetInt32(3));
                        squality = (uint) (reader.IsDBNull(4) ? 0 : reader.GetInt32(4));
                        
                        // A non-null string column takes precedence. Otherwise the numeric value
                        // is used, which may itself be null.
                        if (svalue == null)
                            svalue = fvalue;
                        object value = svalue;

                        // The value is converted to the handle's type only when ValueType is set.
                        // Otherwise it stays a double, a string or null.
                        if (archiveItem.ValueType != null)
                            value = value.Convert(archiveItem.ValueType);
                        PinValue pinValue = new PinValue(value, fquality | squality, time);
                        retvalue.Add(pinValue);

                        // A positive maxValues caps the total across all cursors, so reading can
                        // stop partway through the first cursor. Zero or a negative value reads
                        // everything.
                        if (maxValues > 0 && retvalue.Count >= maxValues)
                            return retvalue;
                    }
                } while (reader.NextResult());
            }
            return retvalue;
        }

        /// <summary>
        /// Закрывает подключение к БД.
        /// </summary>
        /// <param name="force">Признак принудительного закрытия</param>
        protected override void ReleaseConnection(bool force)
        {
            // A failed Close is only traced. The field is still cleared, so the next use of
            // ActiveConnection builds a new connection.
            if (_activeConnection != null)
            {
                try
                {
                    _activeConnection.Close();
                }
                catch (Exception exp)
                {
                    TimedTrace.WriteException(false, exp);
                }
                _activeConnection = null;
            }
        }

        /// <summary>
        /// Закрывает подключение к БД для потока-очистителя.
        /// </summary>
        /// <param name="force">Признак принудительного закрытия</param>
        protected override void ReleaseConnectionForCleanup(bool force)
        {
            if (_connectionForCleanup != null)
            {
                try
                {
                    _connectionForCleanup.Close();
                }
                catch (Exception exp)
                {
                    TimedTrace.WriteException(false, exp);
                }
                _connectionForCleanup = null;
            }
        }

        /// <summary>
        /// Очищает данные архива.
        /// </summary>
        /// <param name="item">Хэндлер архивный параметр.</param> 
        /// <param name="layer">Слой.</param> 
        /// <param name="minTime">Граница очистки.</param>
        /// <param name="valuesCount">Текущее количество значений в БД.</param>
        /// <returns>Количество удаленных записей.</returns>
        protected override int CleanupParamData(IArchiveItemHandle item, int layer, DateTime minTime, int valuesCount, bool cleanupCycle)
        {
            // cleanupCycle chooses between the cleanup connection and the main one. The procedure
            // and its parameters are the same either way.
            var connection = cleanupCycle ? ConnectionForCleanup : ActiveConnection;
            OracleCommand cmd = new OracleCommand("SELBELIA_DATA_PACK.RemoveRawByTime", connection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandTimeout = TimeoutCleanupParamData;
            cmd.Parameters.AddWithValue("a_ProjectID", _projectID);
            cmd.Parameters.AddWithValue("a_Layer", layer);
            cmd.Parameters.AddWithValue("a_ItemID", item.ItemID);
            // DateTime.MaxValue is sent as a database null. CleanupAllParamData sends the same
            // null when it removes all data of an item.
            cmd.Parameters.AddWithValue("a_MinTime",
                minTime == DateTime.MaxValue ? (object)DBNull.Value : minTime.CorrectTime());
            // CleanupValuesCount is sent as the per-call limit. The method returns the removed
            // count that the procedure reports as its return value.
            cmd.Parameters.AddWithValue("a_ValuesCount", CleanupValuesCount);
            var pResult = cmd.Parameters.Add("a_Result", OracleType.Int32);
            pResult.Direction = ParameterDirection.ReturnValue;
            
            cmd.ExecuteNonQuery();
            // Any result that is not an int, such as DBNull, is reported as 0 removed rows.
            if (pResult.Value is int)
            {
                return (int) pResult.Value;
            }
            return 0;
        }

        /// <summary>
        /// Обновляет минимальное время параметра в БД.
        /// </summary>
        /// <param name="item">Хэндлер архивный параметр.</param>
        /// <param name="minTime">Минимальное время.</param>
        /// <param name="removedCount">Количество удаленных значений.</param>
        protected override void UpdateParamMinTimeAndCount(IArchiveItemHandle item, DateTime minTime,
            int removedCount)
        {
            // This runs on the cleanup connection with no transaction.
            OracleCommand cmd = new OracleCommand("SELBELIA_DATA_PACK.UpdateParamMinTimeAndCount", ConnectionForCleanup);
            
            cmd.CommandTimeout = TimeoutStoreData;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add("a_ProjectID", OracleType.Int32).Value = _projectID;
            cmd.Parameters.Add("a_ItemID", OracleType.Int32).Value = item.ItemID;
            cmd.Parameters.Add("a_MinTime", OracleType.Timestamp).Value = minTime;
            cmd.Parameters.Add("a_RemovedCount", OracleType.Int32).Value = removedCount;
            cmd.ExecuteNonQuery();
        }

        protected override long UpdateItemStatistic(IArchiveItemHandle item)
        {
            OracleCommand cmd = new OracleCommand("SELBELIA_DATA_PACK.UpdateItemStatistics",
                ConnectionForCleanup);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandTimeout = TimeoutCleanupParamData;
            cmd.Parameters.AddWithValue("a_ProjectID", _projectID);
            cmd.Parameters.AddWithValue("a_ItemID", item.ItemID);
            // The count is an in/out parameter that starts at 0L. The method returns it only if
            // the procedure leaves a long there, and returns 0 otherwise.
            var paramTimeInterval = cmd.Parameters.AddWithValue("a_Count", (long) 0);
            paramTimeInterval.Direction = ParameterDirection.InputOutput;
            cmd.ExecuteNonQuery();
            if (paramTimeInterval.Value is long)
            {
                return (long) paramTimeInterval.Value;
            }
            return 0;
        }

        /// <summary>
        /// Removes every stored value of one item and then the item row itself, on the cleanup
        /// connection. Exceptions propagate to CleanupUnusedParameters.
        /// </summary>
        protected int CleanupAllParamData(int itemID)
        {
            int cleanCount = 0;
            // Layers start at 1 and stop before CountAnalogLayers. For example, CountAnalogLayers
            // = 3 cleans layers 1 and 2.
            for (int layer = 1; layer < _server.MemoryCache.CountAnalogLayers; layer++)
            {
                var cmd = new OracleCommand("SELBELIA_DATA_PACK.RemoveRawByTime", ConnectionForCleanup);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandTimeout = TimeoutCleanupParamData;
                cmd.Parameters.AddWithValue("a_ProjectID", _projectID);
                cmd.Parameters.AddWithValue("a_Layer", layer);
                cmd.Parameters.AddWithValue("a_ItemID", itemID);
                cmd.Parameters.AddWithValue("a_MinTime", DBNull.Value);
                cmd.Parameters.AddWithValue("a_ValuesCount", CleanupValuesCount);
                var pResult = cmd.Parameters.Add("a_Result", OracleType.Int32);
                pResult.Direction = ParameterDirection.ReturnValue;
                int itemCleanCount;
                // Repeats while a call removes at least CleanupValuesCount rows, treating a full
                // batch as a sign that more may remain. With a limit of 1000, removals of 1000,
                // 1000 and then 37 take three calls.
                do
                {
                    // The return slot is reset before each call. The unchecked int cast below
                    // throws if the procedure leaves it null.
                    pResult.Value = DBNull.Value;
                    cmd.ExecuteNonQuery();
                    itemCleanCount = (int) pResult.Value;
                    _server.Statistics.OnCleanupNonExists(itemID, itemCleanCount);
                    cleanCount += itemCleanCount;
                } while (itemCleanCount >= CleanupValuesCount);
            }
            // The item row is removed only after every layer has been emptied.
            var cmdDelete = new OracleCommand("SELBELIA_DATA_PACK.RemoveItem", ConnectionForCleanup);
            cmdDelete.CommandTimeout = TimeoutCleanupParamData;
            cmdDelete.CommandType = CommandType.StoredProcedure;
            cmdDelete.Parameters.AddWithValue("a_ProjectID", _projectID);
            cmdDelete.Parameters.AddWithValue("a_ItemID", itemID);
            cmdDelete.ExecuteNonQuery();
            _server.Statistics.OnCleanupNonExistsItem(itemID, cleanCount);
            TimedTrace.WriteTimed(String.Format("OracleArchive : Cleaned all values (count={0}) for id={1}",
                cleanCount, itemID));
            // The item is still in the queue at this point. CleanupUnusedParameters removes it
            // only after this method returns.
            _server.Statistics.SetParametersToDeleteCount(_initialParametersToDeleteCount, CountParametersToDelete);
            return cleanCount;
        }
        
        /// <summary>
        /// Чистит параметер, которые не существует в проекте.
        /// </summary>
        protected override bool CleanupUnusedParameters()
        {
            // Processes queued ids one at a time until the queue is empty, including ids that
            // PrepareParameters adds while this loop runs.
            bool wasError = false;
            while (true)
            {
                int id;
                lock (_parametersToDelete)
                {
                    if (_parametersToDelete.Count == 0)
                        break;
                    // The id is read but left in the queue, so the lock is held only briefly and
                    // not during the long database work.
                    id = _parametersToDelete.First.Value;
                }
                try
                {
                    wasError = true;
                    CleanupAllParamData(id);
                }
                catch (Exception exp)
                {
                    TimedTrace.WriteException(false, exp, id);
                    // A failure is traced with its id and the cleanup connection is dropped, so
                    // the next id starts on a new connection. The failed id is still removed from
                    // the queue and is not retried.
                    ReleaseConnectionForCleanup(true);
                }
                _server.Statistics.SetParametersToDeleteCount(_initialParametersToDeleteCount,
                    CountParametersToDelete);
                lock (_parametersToDelete)
                {
                    _parametersToDelete.Remove(id);
                }
            }
            // True once any id has been taken from the queue, whether or not its cleanup threw.
            // False if the queue was empty on entry.
            return wasError;
        }

        /// <summary>
        /// Корректирует время записи для правильной сортировки.
        /// </summary>
        /// <param name="values">Массив значений.</param>
        protected override void CorrectValues(PinValue[] values)
        {
            // Each element's Time is replaced in place with the CorrectTime form also used for the
            // read bounds.
            foreach (PinValue value in values)
            {
                value.Time = value.Time.CorrectTime();
            }
        }

        /// <summary>
        /// Обновляет статистику провайдера.
        /// </summary>
        protected override void UpdateStatistics()
        {
            // Runs on the cleanup connection and reads at most one statistics row.
            var cmd = new OracleCommand("SELBELIA_DATA_PACK.GetDbStatistic", ConnectionForCleanup);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandTimeout = TimeoutStoreData;
    
            cmd.Parameters.AddWithValue("a_Flags", 0);
            OracleParameter param = cmd.Parameters.Add("a_OutCursor", OracleType.Cursor);
            param.Direction = ParameterDirection.Output;
            using (var reader = cmd.ExecuteReader())
            {
                if (reader.Read())
                {
                    _statistics.AllValuesCount = reader["NUM_ROWS"].ConvertDBValue<long>();
                    var usedSpace = reader["AVG_ROW_LEN"].ConvertDBValue<long>();
                    // UsedSpace is the row count times the average row length, divided by 1024
                    // twice. For example, 2,000,000 × 100 gives about 190.7.
                    _statistics.UsedSpace = (_statistics.AllValuesCount*usedSpace)/1024.0/1024.0;

                    // Alarms and cleanup targets are evaluated only in real-time mode, only above
                    // 10 units of usage, and only with a positive limit, which also rules out
                    // division by zero.
                    if (_server.RTMode && _statistics.UsedSpace > 10 && _statistics.MaxUsedSpace > 0)
                    {
                        double loadValue = _statistics.UsedSpace/_statistics.MaxUsedSpace;
                        // The thresholds form a hysteresis. Above 1.05 the overflow alarm is
                        // raised, at 1.0 or below it is cleared, and between the two it stays as
                        // it was.
                        if (loadValue > 1.05)
                        {
                            AlarmManager.OnSystemConditionTimed(
                                ESysConditions.scDBConnectorDataOverflow,
                                _id,
                                GetOverflowErrorMessage(_statistics.UsedSpace, _statistics.MaxUsedSpace),
                                EventStatus.EventOn, DateTime.UtcNow, 0);
                        }
                        if (loadValue <= 1.0)
                        {
                            AlarmManager.OnSystemConditionTimed(
                                ESysConditions.scDBConnectorDataOverflow,
                                _id,
                                "", EventStatus.EventOff, DateTime.UtcNow, 0);
                        }
                        if (loadValue > 1.05)
                        {
                            // The target brings usage down to 90% of the limit. For example,
                            // UsedSpace 1100, MaxUsedSpace 1000 and 1,000,000 rows give an
                            // itemSize of 0.0011, so 1,000,000 − 900/0.0011 ≈ 181,818 values to
                            // clean.
                            double itemSize = _statistics.UsedSpace/_statistics.AllValuesCount;
                            _statistics.CountValuesToClean = (long)
                                                             ((_statistics.AllValuesCount -
                                                               _statistics.MaxUsedSpace*0.9/itemSize));
                        }
                        // Between 0.9 and 1.05 the previous cleanup target is kept, so cleaning
                        // continues until usage falls to 90%.
                        if (loadValue <= 0.9)
                        {
                            _statistics.CountValuesToClean = 0;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
