/*
 * Stores, reads and prunes archived pin values for one project in a Firebird database, as the
 * Firebird implementation of DbDataProviderBase. It keeps two lazily created connections: the
 * active one for storing, reading and item bookkeeping, and a second one that cleanup work uses.
 * When a transaction or cleanup fails, the affected connection is disposed, so the next access
 * opens a fresh one. PrepareDb checks the database objects; PrepareParameters then reads the
 * project's item rows, restores times and counts into the memory cache, and queues the IDs of
 * items that are gone or no longer archived. CleanupUnusedParameters later drains that queue,
 * deleting each item's values and then its row, and statistics track how many IDs remain. Changes
 * in connection state switch the cycle period and raise or clear the disconnect alarm.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.ComponentModel;

using AlvaVio.Library;
using AlvaVio.Library.DB;
using AlvaVio.Library.Interop;
using AlvaVio.Library.Types;

using FirebirdSql.Data.FirebirdClient;
using System.Data.Common;
using System.Runtime.InteropServices;

using SelbeLia.Common.Events;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Archive;
using SelbeLia.Hlp.Pins;

using SelbeLia.Archive.Common;
using SelbeLia.Archive.Common.Firebird;
using SelbeLia.Archive.Data.Cache;
using SelbeLia.Archive.Data.Persistence;
using SelbeLia.Archive.Data.Statistics;
using SelbeLia.Archive.Common.ObjectManager;

using SelbeLia.DB.Drivers;

namespace SelbeLia.Archive.Data.Providers.Firebird
{
    /// <summary> Провайдер данных для Firebird */
    /// </summary>
    public class FirebirdDataProvider : DbDataProviderBase, IDisposable
    {
        /// <summary>
        /// Created on first use of ActiveConnection and disposed by ReleaseConnection; null means
        /// the next access opens a new connection.
        /// </summary>
        private FirebirdConnection _activeConnection;
        /// <summary>
        /// Separate connection for cleanup work (CleanupAllParamData, UpdateParamMinTimeAndCount,
        /// UpdateItemStatistic, and CleanupParamData during a cleanup cycle); it is opened and
        /// released independently of the active one.
        /// </summary>
        private FirebirdConnection _connectionForCleanup;
        /// <summary>
        /// Item IDs that PrepareParameters found should be removed. The list is always accessed
        /// under a lock on itself, because CountParametersToDelete reads it and
        /// CleanupUnusedParameters drains it.
        /// </summary>
        private readonly LinkedList<int> _parametersToDelete;
        /// <summary>
        /// Queue size right after PrepareParameters. It is passed as the total next to the current
        /// count to SetParametersToDeleteCount, e.g. 10 and 7 once three IDs are done.
        /// </summary>
        private int _initialParametersToDeleteCount;

        public FirebirdDataProvider(DataServer server, DBConnectorHlp connector)
            : base(server, connector)
        {
            _parametersToDelete = new LinkedList<int>();
            // The statistics object reads provider.Settings in its constructor, so it is built
            // here, after the base constructor has run.
            _statistics = new FirebirdDataStatistics(this);
        }

        /// <summary>
        /// Every command goes through this accessor, so a connection disposed after an error is
        /// replaced on the next use; any exception from CreateConnection reaches the caller.
        /// </summary>
        private FirebirdConnection ActiveConnection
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

        private FirebirdConnection ConnectionForCleanup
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
        /// Opens a persistent connection through the driver and records the result in
        /// ConnectionState. SetError sets errorOccured or errorSolved only when the state changes,
        /// so the finally block acts once per transition, not on every attempt. On failure, pending
        /// requests are cleared before the exception is rethrown.
        /// </summary>
        private FirebirdConnection CreateConnection()
        {
            bool errorOccured = false;
            bool errorSolved = false;
            try
            {
                FirebirdConnection connection = Driver.CreatePersistConnection(); ;
                TimedTrace.SetCategoryStatusForSource(this, ConnectionStateCategory, true);
                ConnectionState.SetError(false, out errorOccured, out errorSolved);
                return connection;
            }
            catch (Exception)
            {
                ConnectionState.SetError(true, out errorOccured, out errorSolved);
                TimedTrace.SetCategoryStatusForSource(this, ConnectionStateCategory, false);

                ClearRequests();

                // Выбрасываем исключение
                throw;
            }
            finally
            {
                // Выполняем действия только при смене состояния
                if (errorOccured)
                {
                    // Example: the first failure after a working connection sets errorOccured,
                    // which slows the cycle to CyclePeriodDisconnected and, in RT mode, raises the
                    // alarm. Further failures report no change and do nothing here. The next
                    // success sets errorSolved, which restores CyclePeriod and clears the alarm.
                    RTCycle.Period = CyclePeriodDisconnected;
                }
                if (errorSolved)
                {
                    RTCycle.Period = CyclePeriod;
                }
                if (_server.RTMode && errorOccured)
                {
                    AlarmManager.OnSystemConditionTimed(ESysConditions.scDBConnectorDataDisconnect, _id, ConnectionErrorMessage, EventStatus.EventOn, DateTime.UtcNow, 0);
                }
                if (_server.RTMode && errorSolved)
                {
                    AlarmManager.OnSystemConditionTimed(ESysConditions.scDBConnectorDataDisconnect, _id, ConnectionErrorMessage, EventStatus.EventOff, DateTime.UtcNow, 0);
                }
            }

        }

        /// <summary>
        /// Only checks and never opens a connection, unlike ActiveConnection; it is false when no
        /// connection exists or the existing one is not Alive.
        /// </summary>
        public override bool ExistsActiveConnection
        {
            get { return _activeConnection != null && _activeConnection.Alive; }
        }

        private string ExternalConfigFilePath
        {
            get { return DBObjectManager.GetExternalConfigFilePath(_server.Project, @"DBScripts\DataArchive\Firebird\DataFirebirdObjectsConfig.xml"); }
        }

        /// <summary>
        /// Each access builds a new manager whose connection factory is CreateConnection itself, so
        /// every connection it requests is new rather than the shared active one.
        /// </summary>
        public override DBObjectManager ObjectManager
        {
            get
            {
                return FirebirdObjectsManager.New(CreateConnection, "DataFirebirdObjectsConfig.xml", GetType(),
                                                 ExternalConfigFilePath, true, _errorTracer);
            }
        }

        /// <summary>
        /// The connector's driver must be a FirebirdDriver; any other driver makes this cast throw
        /// InvalidCastException.
        /// </summary>
        private FirebirdDriver Driver
        {
            get { return (FirebirdDriver)_connector.Driver; }
        }

        /// <summary> Подготовка базы */
        /// </summary>
        public override void PrepareDb()
        {
            // Unlike the ObjectManager property, this manager runs its checks on the lazily
            // created active connection.
            var objectManager = FirebirdObjectsManager.New(() => ActiveConnection, "DataFirebirdObjectsConfig.xml", GetType(),
                ExternalConfigFilePath, false, _errorTracer);

            // Инициализация менеджера
            InitManager(objectManager);

            // Проверка фиктивой функции, чтобы определить - есть ли готовые объекты в базе
            objectManager.CheckGetProjectIDFunctionality();

            // Проверка необходимых объектов
            objectManager.CheckForDataArchivingFunctionality();
        }

        /// <summary> Подготовка параметров из базы данных
        /// </summary>
        public override void PrepareParameters()
        {
            // The reads below use column positions: 0 ITEMID, 1 FIRSTTIME, 2 LASTTIME, 3
            // VALUESCOUNT, 4 NAME, 5 VARTYPE, 6 INTERVALID. Keep this select order in step with
            // those indexes.
            FbCommand command = ActiveConnection.CreateCommand("SELECT ITEMID, FIRSTTIME, LASTTIME, VALUESCOUNT, NAME, VARTYPE, INTERVALID FROM MASDATAITEMS WHERE PROJECTID=@PROJECTID");
            // ADO.NET command timeouts are in seconds, so this allows three minutes for a large
            // item table.
            command.CommandTimeout = 180;
            ActiveConnection.AddParameter(command, 0, "@PROJECTID", FbDbType.Integer, _projectID);

            // Проверяем параметры
            using (FbDataReader reader = command.ExecuteReader())
            {
                do
                {
                    while (reader.Read())
                    {
                        // Rows with an itemID of zero or below are skipped entirely: they are
                        // neither cached nor queued for deletion.
                        int itemID = DBConverter.ConvertDBValue<int>(reader[0]);
                        // Проверяем itemID
                        if (itemID > 0)
                        {
                            int count = DBConverter.ConvertDBValue<int>(reader[3]);
                            string dbName = DBConverter.ConvertDBValue<string>(reader[4]);
                            IArchiveItemHandle item = null;
                            ITreeObjectHlp treeItem;
                            // If GetItemHandle throws for an ID, the item is treated as removed.
                            // An item whose host has DoArchiving off is treated the same way; both
                            // cases end with item set to null.
                            try
                            {
                                item = _server.GetItemHandle(itemID);
                                treeItem = item.HostItem;
                                // Проверяем, а нужно ли данный параметр архивировать
                                if (!treeItem.DoArchiving)
                                {
                                    TimedTrace.WriteTimed(string.Format("FirebirdArchive cleanup (count={2}) : Pin (id={0}) is not archiving : {1}", itemID, treeItem.DisplayName, count));
                                    item = null;
                                }
                            }
                            catch (Exception)
                            {
                                TimedTrace.WriteTimed(string.Format("FirebirdArchive cleanup (count={2}) : Pin (id={0}) is not exists : {1}", itemID, dbName, count));
                                item = null;
                            }
                            // Проверяем удаление
                            if (item == null)
                            {
                                // A queued ID skips the cache update below through continue.
                                lock (_parametersToDelete)
                                {
                                    _parametersToDelete.AddLast(itemID);
                                }
                                continue;
                            }
                            // Читаем первое и последнее время
                            PinCache pin = _server.MemoryCache.TryGetValue(item);
                            // The cache is filled only when the memory cache holds a PinCache for
                            // this handle. Otherwise the row is neither applied nor queued.
                            if (pin != null)
                            {
                                // A null or DBNull time keeps the pin's current value. A stored
                                // time is tagged as UTC without being shifted.
                                if (reader[1] != null && !(reader[1] is DBNull))
                                {
                                    pin.FirstTime = DateTime.SpecifyKind((DateTime)reader[1], DateTimeKind.Utc);
                                }
                                if (reader[2] != null && !(reader[2] is DBNull))
                                {
                                    pin.LastTime = DateTime.SpecifyKind((DateTime)reader[2], DateTimeKind.Utc);
                                }
                                // Cleared the same way ReadItemTimes does after taking both times
                                // from the database.
                                pin.RefreshLastTime = false;
                                // Количество значений
                                pin.Statistic.ValuesCount = DBConverter.ConvertDBValue<int>(reader[3]);
                                // Проверяем имя
                                int dbVarType = DBConverter.ConvertDBValue<int>(reader[5]);
                                int dbInterval = DBConverter.ConvertDBValue<int>(reader[6]);
                                // Inited is set only when the name, COM variant type and interval
                                // all match the stored row. Any mismatch leaves it false, so
                                // InitParameter later rewrites the row through MASDATAUPDATEITEM.
                                VarEnum varType = COM.GetVarTypeFromTypeWithNull(item.ValueType);
                                if (dbName == item.ArchiveName && dbVarType == (int)varType && dbInterval == item.IntervalId)
                                {
                                    pin.Inited = true;
                                }
                            }
                        }
                    }
                }
                while (reader.NextResult());
            }

            // The snapshot is taken after the whole scan, so both arguments are equal here; later
            // calls pass the shrinking current count as the second argument.
            _initialParametersToDeleteCount = CountParametersToDelete;
            _server.Statistics.SetParametersToDeleteCount(_initialParametersToDeleteCount, _initialParametersToDeleteCount);
        }

        // Получить количество оставшихся параметров на удаление
        public int CountParametersToDelete
        {
            get
            {
                // Uses the same lock that guards adding and removing IDs.
                lock (_parametersToDelete)
                {
                    return _parametersToDelete.Count;
                }
            }
        }

        /// <summary> Инициализация параметра
        /// </summary>
        public override void InitParameter(PinCache pin)
        {
            // Проверяем
            if (!pin.Inited)
            {
                // Only pins that PrepareParameters did not confirm reach this procedure, which
                // writes the item's name, COM variant type and interval for this project.
                // base.InitParameter runs in both cases.
                FbCommand command = ActiveConnection.CreateCommand("MASDATAUPDATEITEM");
                command.CommandTimeout = 180;
                command.CommandType = CommandType.StoredProcedure;
                ActiveConnection.AddParameter(command, 0, "@PROJECTID", FbDbType.Integer, _projectID);
                ActiveConnection.AddParameter(command, 1, "@ITEMID", FbDbType.Integer, pin.ArchiveItemHandle.ItemID);
                ActiveConnection.AddParameter(command, 2, "@NAME", FbDbType.VarChar, 2000, pin.ArchiveItemHandle.ArchiveName);
                VarEnum varType = COM.GetVarTypeFromTypeWithNull(pin.ArchiveItemHandle.ValueType);
                ActiveConnection.AddParameter(command, 3, "@VARTYPE", FbDbType.Integer, (int)varType);
                ActiveConnection.AddParameter(command, 4, "@INTERVALID", FbDbType.Integer, pin.ArchiveItemHandle.IntervalId);
                command.ExecuteNonQuery();
            }
            base.InitParameter(pin);
        }

        /// <summary> Чтение первого и последнего времени
        /// </summary>
        protected override void ReadItemTimes(PinCache pin)
        {
            // Читаем первое и последнее время
            FbCommand command = ActiveConnection.CreateCommand("MASDATAGETITEMFIRSTLASTTIMES");
            command.CommandTimeout = 180;
            command.CommandType = CommandType.StoredProcedure;
            ActiveConnection.AddParameter(command, 0, "@PROJECTID", FbDbType.Integer, _projectID);
            ActiveConnection.AddParameter(command, 1, "@ITEMID", FbDbType.Integer, pin.ArchiveItemHandle.ItemID);
            // Both times come back as output parameters. A null or DBNull result leaves the pin's
            // existing time unchanged.
            FbParameter parameterFirst = ActiveConnection.AddParameter(command, 2, "@FIRSTTIME", FbDbType.TimeStamp, null, ParameterDirection.Output);
            FbParameter parameterLast = ActiveConnection.AddParameter(command, 3, "@LASTTIME", FbDbType.TimeStamp, null, ParameterDirection.Output);
            command.ExecuteNonQuery();
            if (parameterFirst.Value != null && !(parameterFirst.Value is DBNull))
            {
                pin.FirstTime = DateTime.SpecifyKind((DateTime)parameterFirst.Value, DateTimeKind.Utc);
            }
            if (parameterLast.Value != null && !(parameterLast.Value is DBNull))
            {
                pin.LastTime = DateTime.SpecifyKind((DateTime)parameterLast.Value, DateTimeKind.Utc);
            }
            pin.RefreshLastTime = false;
        }

        /// <summary> Обновление первого, последнего времени, увеличение счетчика значений
        /// </summary>
        protected override void UpdateItemTimes(IArchiveItemHandle archiveItem, int addedCount, DateTime? firstTime, DateTime? lastTime)
        {
            // Проверяем - не обновлялись ли уже
            base.UpdateItemTimes(archiveItem, addedCount, firstTime, lastTime);

            // Обновляем в базе
            FbCommand command = ActiveConnection.CreateCommand("MASDATAUPDATEITEMTIMES");
            // Таймаут больше из-за того, что может быть очистка данных
            command.CommandTimeout = TimeoutStoreData;
            command.CommandType = CommandType.StoredProcedure;
            ActiveConnection.AddParameter(command, 0, "@PROJECTID", FbDbType.Integer, _projectID);
            ActiveConnection.AddParameter(command, 1, "@ITEMID", FbDbType.Integer, archiveItem.ItemID);
            ActiveConnection.AddParameter(command, 2, "@ADDEDCOUNT", FbDbType.Integer, addedCount);
            // After the base update, the same added count and times are sent to the database;
            // ConvertNullableToDBType turns a missing first or last time into a database null.
            ActiveConnection.AddParameter(command, 3, "@FIRSTTIME", FbDbType.TimeStamp, DBConverter.ConvertNullableToDBType(firstTime));
            ActiveConnection.AddParameter(command, 4, "@LASTTIME", FbDbType.TimeStamp, DBConverter.ConvertNullableToDBType(lastTime));
            command.ExecuteNonQuery();
        }

        /// <summary> Получить ID проекта по имени (или создать, если нет)
        /// </summary>
        public override int GetProjectID(string projectName)
        {
            // Finding or creating the project ID is delegated to the shared stored-procedure
            // helper, using the active connection.
            return FirebirdStoredProcedures.Instance.GetProjectID(projectName, ActiveConnection);
        }

        /// <summary> Начало транзакции для множественной вставки значений
        /// </summary>
        protected override void StartTransaction()
        {
            try
            {
                // If the transaction cannot begin, the active connection is disposed so the next
                // ActiveConnection access opens a new one, and the error is rethrown.
                ActiveConnection.CreateTransaction();
            }
            catch (Exception)
            {
                ReleaseConnection(true);
                throw;
            }
        }

        /// <summary> Конец транзакции для множественной вставки значений
        /// </summary>
        protected override void EndTransaction()
        {
            try
            {
                // A failed commit is handled like a failed start: the connection is disposed and
                // the exception goes to the caller.
                ActiveConnection.CommitTransaction();
            }
            catch (Exception)
            {
                ReleaseConnection(true);
                throw;
            }
        }

        /// <summary> Сохранение сырых значений параметра (layer=0)
        /// </summary>
        protected override void StoreParameterValue(IArchiveItemHandle archiveItem, int layer, List<PinValue> value)
        {
            // Строковое значение или нет?
            bool isString = archiveItem.ValueType == typeof(String);
            // Определяем запрос
            string spName = isString ? "MASDATASTRRAW" : "MASDATARAW";
            // Создаем команду
            FbCommand command = ActiveConnection.CreateCommand(string.Format("INSERT INTO {0} VALUES (@PROJECTID, @LAYER, @ITEMID, @TIME, @VALUE, @QUALITY, @FLAGS)", spName));
            // Указываем таймаут на 30 минут
            command.CommandTimeout = TimeoutStoreData;

            // Определяем параметры
            ActiveConnection.AddParameter(command, 0, "@PROJECTID", FbDbType.Integer, _projectID);
            // One parameterized INSERT is built once and executed again for each value, changing
            // only the time, value, quality and flags parameters. Project, layer and item stay
            // fixed for the whole list.
            ActiveConnection.AddParameter(command, 1, "@LAYER", FbDbType.Integer, layer);
            ActiveConnection.AddParameter(command, 2, "@ITEMID", FbDbType.Integer, archiveItem.ItemID);
            FbParameter pTime = ActiveConnection.AddParameter(command, 3, "@TIME", FbDbType.TimeStamp, null, ParameterDirection.Input);
            FbParameter pValue;
            // Значение может быть строковым
            if (isString)
            {
                // String items bind a VarChar of size 2000 into MASDATASTRRAW; all other items
                // bind a Double into MASDATARAW.
                pValue = ActiveConnection.AddParameter(command, 4, "@VALUE", FbDbType.VarChar, 2000, null, ParameterDirection.Input);
            }
            else
            {
                pValue = ActiveConnection.AddParameter(command, 4, "@VALUE", FbDbType.Double, null, ParameterDirection.Input);
            }
            FbParameter pQuality = ActiveConnection.AddParameter(command, 5, "@QUALITY", FbDbType.Integer, null, ParameterDirection.Input);
            FbParameter pFlags = ActiveConnection.AddParameter(command, 6, "@FLAGS", FbDbType.Integer, null, ParameterDirection.Input);

            // Вставка
            for (int i = 0; i < value.Count; i++)
            {
                PinValue archValue = value[i];
                // Значение может быть строковым
                object val;
                // The choice depends on the runtime type of each value, not on the item's type: a
                // string is bound as it is, and anything else is converted to double first.
                if (archValue.Value is string)
                {
                    val = archValue.Value;
                }
                else
                {
                    // Значения приводим к double, так как все другие вызывают ошибку передачи параметра
                    val = ConversionUtils.Convert(archValue.Value, typeof(double));
                    // Может быть Inf или NaN
                    if (val is double)
                    {
                        val = DBConverter.ConvertDouble((double)val);
                    }
                }

                // Times are stored in UTC. The quality is split into its OPC bits and MS bits in
                // two columns, which GetValues joins again with a bitwise OR.
                pTime.Value = archValue.Time.ToUniversalTime();
                // A null value becomes a database null through ConvertNullableToDBType.
                pValue.Value = DBConverter.ConvertNullableToDBType(val);
                pQuality.Value = (int)archValue.Quality.OpcQualityBits;
                pFlags.Value = (int)archValue.Quality.MSQualityBits;
                // Each value costs one ExecuteNonQuery round trip; an empty list executes nothing.
                command.ExecuteNonQuery();
            }
        }

        /// <summary> Выделнение значений из базы
        /// </summary>
        protected override List<PinValue> GetValues(IArchiveItemHandle archiveItem, bool bounds, int layer, Interval interval, int maxValues)
        {
            // Строка или значения
            string spName;
            // The procedure is picked from two choices: string or numeric item, and bounds or not.
            // For example, a numeric item with bounds uses MASDATAREADRAWWITHBOUNDS.
            if (archiveItem.ValueType == typeof(String))
            {
                spName = bounds ? "MASDATAREADSTRRAWWITHBOUNDS" : "MASDATAREADSTRRAW";
            }
            else
            {
                spName = bounds ? "MASDATAREADRAWWITHBOUNDS" : "MASDATAREADRAW";
            }

            FbCommand command = ActiveConnection.CreateCommand(spName);
            command.CommandType = CommandType.StoredProcedure;
            // Увеличим тайм-аут по сравнению с умолчательным, так как при большом количество выводимых данных запрос может идти долго
            command.CommandTimeout = 180;

            ActiveConnection.AddParameter(command, 0, "@PROJECTID", FbDbType.Integer, _projectID);
            ActiveConnection.AddParameter(command, 1, "@LAYER", FbDbType.Integer, layer);
            ActiveConnection.AddParameter(command, 2, "@ITEMID", FbDbType.Integer, archiveItem.ItemID);
            // Both interval ends pass through CorrectTime, the same adjustment CorrectValues
            // applies to value times.
            ActiveConnection.AddParameter(command, 3, "@STARTTIME", FbDbType.TimeStamp, DBConverter.CorrectTime(interval.Start));
            ActiveConnection.AddParameter(command, 4, "@ENDTIME", FbDbType.TimeStamp, DBConverter.CorrectTime(interval.End));
            ActiveConnection.AddParameter(command, 5, "@MAXVALUES", FbDbType.Integer, maxValues);
            List<PinValue> result = new List<PinValue>();
            // Выполняем
            using (var cursor = command.ExecuteReader())
            {
                do
                {
                    while (cursor.Read())
                    {
                        // Columns by position: 0 time, 1 value, 2 OPC quality, 3 MS quality.
                        // ConvertDBTime returns a nullable, and .Value requires every row to carry
                        // a time.
                        DateTime time = DBConverter.ConvertDBTime(cursor[0]).Value;
                        object val = cursor[1] is DBNull ? null : cursor[1];
                        // Both quality columns are read as int, reinterpreted as uint and joined
                        // with OR into one quality word, e.g. 192 and 65536 give 65728.
                        uint opcQuality = (uint)ConversionUtils.Convert<int>(cursor[2]);
                        uint msQuality = (uint)ConversionUtils.Convert<int>(cursor[3]);
                        // Without a known ValueType, the raw database value is kept as it is.
                        if (archiveItem.ValueType != null)
                        {
                            val = ConversionUtils.Convert(val, archiveItem.ValueType);
                        }
                        PinValue archValue = new PinValue(val, opcQuality | msQuality, time);
                        // When maxValues is above zero, reading stops as soon as that many rows
                        // are collected; e.g. 100 returns right after the 100th row. Zero or less
                        // reads every row.
                        result.Add(archValue);
                        // Проверяем на максимальное количество
                        if (maxValues > 0 && result.Count >= maxValues)
                        {
                            // Достигли
                            return result;
                        }
                    }
                }
                while (cursor.NextResult());
            }
            return result;
        }

        /// <summary>
        /// The force flag does not change anything here: an existing connection is always disposed
        /// and cleared, and with none present the call does nothing.
        /// </summary>
        protected override void ReleaseConnection(bool force)
        {
            if (_activeConnection != null)
            {
                _activeConnection.Dispose();
                _activeConnection = null;
            }
        }

        /// <summary>
        /// Same pattern for the cleanup connection; the next ConnectionForCleanup access opens a
        /// new one.
        /// </summary>
        protected override void ReleaseConnectionForCleanup(bool force)
        {
            if (_connectionForCleanup != null)
            {
                // Отключаем соединение для очистки
                _connectionForCleanup.Dispose();
                _connectionForCleanup = null;
            }
        }

        protected override int CleanupParamData(IArchiveItemHandle item, int layer, DateTime minTime, int valuesCount, bool cleanupCycle)
        {
            // Обновляемся
            FirebirdConnection connection = cleanupCycle ? ConnectionForCleanup : ActiveConnection;
            // During a cleanup cycle the separate cleanup connection is used; otherwise the call
            // runs on the active connection.
            FbCommand command = connection.CreateCommand("MASDATAREMOVERAWBYTIME");
            command.CommandType = CommandType.StoredProcedure;
            // Увеличим тайм-аут по сравнению с умолчательным, так как при большом количество выводимых данных запрос может идти долго
            command.CommandTimeout = TimeoutCleanupParamData;
            connection.AddParameter(command, 0, "@PROJECTID", FbDbType.Integer, _projectID);
            connection.AddParameter(command, 1, "@LAYER", FbDbType.Integer, layer);
            connection.AddParameter(command, 2, "@ITEMID", FbDbType.Integer, item.ItemID);
            // DateTime.MaxValue is sent as a database null instead of a time; any other minTime
            // goes through CorrectTime first.
            connection.AddParameter(command, 3, "@MINTIME", FbDbType.TimeStamp, minTime == DateTime.MaxValue ? DBNull.Value : (object)DBConverter.CorrectTime(minTime));
            FbParameter result = connection.AddParameter(command, 4, "@RESULT", FbDbType.Integer, null, ParameterDirection.Output);
            command.ExecuteNonQuery();
            // Делаем перерасчет - вдруг что-то изменилось
            if (result.Value is int)
            {
                // The procedure reports the number removed through @RESULT; a missing or non-int
                // result counts as 0.
                return (int)result.Value;
            }
            return 0;
        }

        /// <summary>
        /// Sends the item's new minimum time and the number of values removed, always on the
        /// cleanup connection.
        /// </summary>
        protected override void UpdateParamMinTimeAndCount(IArchiveItemHandle item, DateTime minTime, int removedCount)
        {
            // Обновляемся
            FbCommand command = ConnectionForCleanup.CreateCommand("MASDATAUPDATEPARAMCOUNT");
            command.CommandTimeout = TimeoutStoreData;
            command.CommandType = CommandType.StoredProcedure;
            ConnectionForCleanup.AddParameter(command, 0, "@PROJECTID", FbDbType.Integer, _projectID);
            ConnectionForCleanup.AddParameter(command, 1, "@ITEMID", FbDbType.Integer, item.ItemID);
            ConnectionForCleanup.AddParameter(command, 2, "@MINTIME", FbDbType.TimeStamp, minTime);
            ConnectionForCleanup.AddParameter(command, 3, "@REMOVEDCOUNT", FbDbType.Integer, removedCount);
            command.ExecuteNonQuery();
        }

        protected override long UpdateItemStatistic(IArchiveItemHandle item)
        {
            FbCommand command = ConnectionForCleanup.CreateCommand("MASDATAUPDATEITEMSTATISTICS");
            command.CommandType = CommandType.StoredProcedure;
            // Увеличим тайм-аут по сравнению с умолчательным, так как при большом количество выводимых данных запрос может идти долго
            command.CommandTimeout = TimeoutCleanupParamData;
            ConnectionForCleanup.AddParameter(command, 0, "@PROJECTID", FbDbType.Integer, _projectID);
            ConnectionForCleanup.AddParameter(command, 1, "@ITEMID", FbDbType.Integer, item.ItemID);
            FbParameter result = ConnectionForCleanup.AddParameter(command, 2, "@COUNT", FbDbType.BigInt, null, ParameterDirection.Output);
            command.ExecuteNonQuery();
            // Returns the count from the BigInt @COUNT output, or 0 when that output is not an
            // Int64.
            if (result.Value is Int64)
            {
                return (long)result.Value;
            }
            return 0;
        }

        /// <summary> Очистка всех данных по параметру
        /// </summary>
        protected int CleanupAllParamData(int itemID)
        {
            // Очищаем сырые значения по всем аналоговым зонам
            int total = 0;
            // Clears layers 1 through CountAnalogLayers - 1, each with its own command. If
            // CountAnalogLayers is 1 or less, no layer is cleared and only the item row is
            // removed.
            for (int _layer = 1; _layer < _server.MemoryCache.CountAnalogLayers; _layer++)
            {
                // Увеличим кол-во "попыток" удаления данных, так как данные удаляются батчами по CleanupValuesCount
                FbCommand command = ConnectionForCleanup.CreateCommand("MASDATAREMOVERAWBYTIME");
                command.CommandType = CommandType.StoredProcedure;
                // Увеличим тайм-аут по сравнению с умолчательным, так как при большом количество выводимых данных запрос может идти долго
                command.CommandTimeout = TimeoutCleanupParamData;
                ConnectionForCleanup.AddParameter(command, 0, "@PROJECTID", FbDbType.Integer, _projectID);
                ConnectionForCleanup.AddParameter(command, 1, "@LAYER", FbDbType.Integer, _layer);
                ConnectionForCleanup.AddParameter(command, 2, "@ITEMID", FbDbType.Integer, itemID);
                // A null minimum time is passed, just as CleanupParamData does for
                // DateTime.MaxValue.
                ConnectionForCleanup.AddParameter(command, 3, "@MINTIME", FbDbType.TimeStamp, null);
                FbParameter result = ConnectionForCleanup.AddParameter(command, 4, "@RESULT", FbDbType.Integer, null, ParameterDirection.Output);
                int _removed;
                // Repeats the call while one call removes at least CleanupValuesCount values. For
                // example, with CleanupValuesCount 1000 and 2300 stored values, three calls return
                // 1000, 1000 and 300, so total grows by 2300.
                do
                {
                    // Чтобы нельзя было ввести в заблуждение при последней итерации
                    result.Value = null;
                    command.ExecuteNonQuery();
                    // Because @RESULT is reset before each call, a call that yields no int counts
                    // as 0 and ends the loop instead of reusing the previous count.
                    _removed = result.Value is int ? (int)result.Value : 0;
                    // Статистика для параметров, которые не существуют
                    _server.Statistics.OnCleanupNonExists(itemID, _removed);
                    total += _removed;
                }
                while (_removed >= CleanupValuesCount);
            }
            // Очищаем в конце сам параметр
            FbCommand commandRemove = ConnectionForCleanup.CreateCommand("MASDATAREMOVEITEM");
            // The item row is deleted only after every layer loop has finished; an exception in
            // any earlier call skips this and propagates to CleanupUnusedParameters.
            commandRemove.CommandTimeout = TimeoutCleanupParamData;
            commandRemove.CommandType = CommandType.StoredProcedure;
            ConnectionForCleanup.AddParameter(commandRemove, 0, "@PROJECTID", FbDbType.Integer, _projectID);
            ConnectionForCleanup.AddParameter(commandRemove, 1, "@ITEMID", FbDbType.Integer, itemID);
            commandRemove.ExecuteNonQuery();
            // Статистика для параметров, которые не существуют
            _server.Statistics.OnCleanupNonExistsItem(itemID, total);
            TimedTrace.WriteTimed(string.Format("FirebirdArchive : Cleaned all values (count={0}) for id={1}", total, itemID));
            // The ID is still in the queue at this point, so the remaining count reported here
            // still includes it.
            _server.Statistics.SetParametersToDeleteCount(_initialParametersToDeleteCount, CountParametersToDelete);
            return total;
        }

        /// <summary>
        /// Drains the deletion queue one ID at a time: it reads the first entry and removes it only
        /// after the cleanup attempt. Returns true when at least one ID was attempted and false
        /// when the queue was already empty.
        /// </summary>
        protected override bool CleanupUnusedParameters()
        {
            bool cleanupOccured = false;
            while (true)
            {
                // Выбираем первый из списка
                int itemIDToRemove;
                // The lock is held only while reading the first entry, never during the database
                // work.
                lock (_parametersToDelete)
                {
                    if (_parametersToDelete.Count == 0)
                    {
                        return cleanupOccured;
                    }
                    itemIDToRemove = _parametersToDelete.First.Value;
                }
                try
                {
                    cleanupOccured = true;
                    CleanupAllParamData(itemIDToRemove);
                }
                catch (Exception ex)
                {
                    // A failed item is logged and the cleanup connection is disposed, so the next
                    // item starts on a fresh one. The item is still removed from the queue below
                    // and is not retried.
                    TimedTrace.WriteException(false, ex, itemIDToRemove);
                    ReleaseConnectionForCleanup(true);
                }
                _server.Statistics.SetParametersToDeleteCount(_initialParametersToDeleteCount, CountParametersToDelete);
                // Удаляем из списка
                lock (_parametersToDelete)
                {
                    _parametersToDelete.Remove(itemIDToRemove);
                }
            }
        }

        protected override void CorrectValues(PinValue[] values)
        {
            foreach (PinValue value in values)
            {
                // Each value's Time is changed in place through CorrectTime; the array itself is
                // not replaced.
                value.Time = DBConverter.CorrectTime(value.Time);
            }
        }

        protected override void UpdateStatistics()
        {
            return;
        }

        public override double GetRealSize(ITreeItemHlp item)
        {
            return base.GetRealSize(item);
        }

        public override int GetRealTime(ITreeItemHlp item)
        {
            return base.GetRealTime(item);
        }

        #region IDisposable Members

        // Отключение
        public void Dispose()
        {
            // Соединения
            ReleaseConnection(true);
            // Releases both connections. Each release skips a connection that was never opened, so
            // Dispose works whether or not either connection exists.
            ReleaseConnectionForCleanup(true);
        }

        #endregion
    }
}
