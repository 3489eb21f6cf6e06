/*
 * Checks and updates the Oracle schema objects the archive needs, on top of a base object manager
 * that compares versions. New builds the manager and calls Init, which stores the connection
 * handler, config file names and error tracer before the base initialisation runs. Each Check
 * method passes one or more object names from OracleConsts to VersionIsCorrectOrCreateBy and
 * reports a fixed message through the error tracer when that returns false. The overrides give the
 * base class its database access. Each one takes a connection from the handler, runs InitDBScript,
 * and then reads name/version rows or runs the difference scripts.
 */
namespace SelbeLia.Archive.Common.Oracle
{
    using AlvaVio.Library.DB;
    using SelbeLia.Archive.Common.ObjectManager;
    using SelbeLia.Hlp;
    using System;
    using System.Collections.Generic;
    using System.Data.OracleClient;

    public class OracleObjectsManager : DBObjectManager
    {
        private GetConnectionHandler _getConnectionHandler;
        private bool _disposeConnection;
        private ErrorTracerHlp _errorTracer;

        /// <summary>
        /// Creates the manager and runs Init before returning, so callers never receive one whose
        /// handler and file names are unset.
        /// </summary>
        public static OracleObjectsManager New(GetConnectionHandler connectionHandler, string configFile, Type typeForResource, string externalConfigFile, bool disposeConnection, ErrorTracerHlp errorTracer)
        {
            OracleObjectsManager manager = new OracleObjectsManager();
            manager.Init(connectionHandler, configFile, typeForResource, externalConfigFile, disposeConnection, errorTracer);
            return manager;
        }

        /// <summary>
        /// All fields are assigned before base.Init() so they are already set when the base
        /// initialisation runs.
        /// </summary>
        protected void Init(GetConnectionHandler connectionHandler, string configFile, Type typeForResource, string externalConfigFile, bool disposeConnection, ErrorTracerHlp errorTracer)
        {
            this._externalConfigFile = externalConfigFile;
            _errorTracer = errorTracer;
            this._getConnectionHandler = connectionHandler;
            this._disposeConnection = disposeConnection;
            this._configFile = configFile;
            this._typeForResource = typeForResource;
            base.Init();
        }

        /// <summary>
        /// Checks the project update procedure and the project table together; a false result only
        /// produces the tracer report here.
        /// </summary>
        public void CheckGetProjectIDFunctionality()
        {
            if (!VersionIsCorrectOrCreateBy(OracleConsts.Common.SelbeLiaUpdateProject.Name, OracleConsts.Common.SelbeLiaProjects.Name))
            {
                _errorTracer.ReportError("Структура базы не соответствует текущей версии SelbeLia (Получение идентификатора проекта)");
            }
        }

        public void CheckWriteEventFunctionality()
        {
            if (!VersionIsCorrectOrCreateBy(OracleConsts.Events.SelbeLiaEventUpdate.Name))
            {
                _errorTracer.ReportError("Структура базы не соответствует текущей версии SelbeLia (Запись сообщений)");
            }
        }

        public void CheckReadEventFunctionality()
        {
            if (!VersionIsCorrectOrCreateBy(OracleConsts.Common.SelbeLiaCommon.Name, OracleConsts.Events.SelbeLiaEventReadRaw.Name))
            {
                _errorTracer.ReportError("Структура базы не соответствует текущей версии SelbeLia (Чтение сообщений)");
            }
        }

        public void CheckTracingFunctionality()
        {
            if (!VersionIsCorrectOrCreateBy(OracleConsts.Common.SelbeLiaCommon.Name, OracleConsts.Events.SelbeLiaEventGetAllActiveEvents.Name, OracleConsts.Events.SelbeLiaEventGetNewEvents.Name))
            {
                _errorTracer.ReportError("Структура базы не соответствует текущей версии SelbeLia (Отслеживание сообщений)");
            }
        }

        public void CheckForDataArchivingFunctionality()
        {
            if (!VersionIsCorrectOrCreateBy(OracleConsts.Data.SelbeLiaDataArchivingTables, OracleConsts.Data.SelbeLiaDataArchivingPackage, OracleConsts.Data.SelbeLiaDataArchivingPackageBody))
            {
                _errorTracer.ReportError("Структура базы не соответствует текущей версии SelbeLia (Архивирование данных)");
            }
        }

        public void CheckForRemoveChangesByTimeFunctionality()
        {
            if (!VersionIsCorrectOrCreateBy(OracleConsts.Events.SelbeLiaEventRemoveChangesByTime.Name, OracleConsts.Events.SelbeLiaEventRemoveChangesByCount.Name))
            {
                _errorTracer.ReportError("Структура базы не соответствует текущей версии SelbeLia (Очистка кеша изменений сообщеий)");
            }
        }

        public void CheckForRemoveDataByTimeFunctionality()
        {
            if (!VersionIsCorrectOrCreateBy(OracleConsts.Events.SelbeLiaEventRemoveDataByTime.Name, OracleConsts.Events.SelbeLiaEventRemoveDataByCount.Name))
            {
                _errorTracer.ReportError("Структура базы не соответствует текущей версии SelbeLia (Очистка сообщеий)");
            }
        }

        public void CheckForEventTablesFunctionality()
        {
            if (!VersionIsCorrectOrCreateBy(OracleConsts.Events.SelbeLiaEventChanges.Name, OracleConsts.Events.SelbeLiaEventData.Name))
            {
                _errorTracer.ReportError("Структура базы не соответствует текущей версии SelbeLia (Таблицы сообщений)");
            }
        }

        public void CheckAckEventFunctionality()
        {
            if (!VersionIsCorrectOrCreateBy(OracleConsts.Events.SelbeLiaEventAck.Name))
            {
                _errorTracer.ReportError("Структура базы не соответствует текущей версии SelbeLia (Квитирование сообщений)");
            }
        }

        /// <summary>
        /// With disposeConnection true the connection is disposed after the read; with false it is
        /// left to whoever supplied it.
        /// </summary>
        protected override List<ObjectInDBInfo> GetAllInfoFromDB()
        {
            OracleConnection connection = _getConnectionHandler();
            if (_disposeConnection)
            {
                using (connection)
                {
                    return GetAllInfoFromDBInternal(connection);
                }
            }
            return GetAllInfoFromDBInternal(connection);
        }

        private List<ObjectInDBInfo> GetAllInfoFromDBInternal(OracleConnection connection)
        {
            List<ObjectInDBInfo> list = new List<ObjectInDBInfo>();
            InitDBIfNeed(connection);
            OracleCommand command = new OracleCommand(AllInfoFromDBScript, connection);
            using (OracleDataReader reader = command.ExecuteReader())
            {
                // Reads every row of every result set: when Read fails it moves on with NextResult
                // and stops only when no set remains. For example, sets of 2 and 3 rows give a
                // list of 5.
                while (true)
                {
                    if (!reader.Read())
                    {
                        if (!reader.NextResult())
                        {
                            break;
                        }
                        continue;
                    }
                    list.Add(ReadOneInfo(reader));
                }
            }
            return list;
        }

        protected override ObjectInDBInfo GetInfoFromDBBy(string name)
        {
            OracleConnection connection = _getConnectionHandler();
            if (_disposeConnection)
            {
                using (connection)
                {
                    return GetInfoFromDBByInternal(connection, name);
                }
            }
            return GetInfoFromDBByInternal(connection, name);
        }

        /// <summary>
        /// Returns the first row found in any result set, or null when no set has a row.
        /// </summary>
        private ObjectInDBInfo GetInfoFromDBByInternal(OracleConnection connection, string name)
        {
            InitDBIfNeed(connection);
            OracleCommand command = new OracleCommand(GetInfoFromDBScript(name), connection);
            using (OracleDataReader reader = command.ExecuteReader())
            {
                while (true)
                {
                    if (!reader.Read())
                    {
                        if (!reader.NextResult())
                        {
                            break;
                        }
                        continue;
                    }
                    return ReadOneInfo(reader);
                }
            }
            return null;
        }

        /// <summary>
        /// InitDBScript is executed on every call, before each read and each script run, not just
        /// once per manager.
        /// </summary>
        private void InitDBIfNeed(OracleConnection connection)
        {
            OracleCommand command = new OracleCommand(InitDBScript, connection);
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// The Name column becomes the object name and the Value column its version, both converted
        /// to string through DBConverter.
        /// </summary>
        private ObjectInDBInfo ReadOneInfo(OracleDataReader reader)
        {
            string name = DBConverter.ConvertDBValue<string>(reader[OracleConsts.Common.SelbeLiaProperties.Columns.Name]);
            string version = DBConverter.ConvertDBValue<string>(reader[OracleConsts.Common.SelbeLiaProperties.Columns.Value]);
            return ObjectInDBInfo.New(name, version);
        }

        /// <summary>
        /// Same connection ownership as GetAllInfoFromDB.
        /// </summary>
        public override void RunScripts(DifferenceInfo difference)
        {
            OracleConnection connection = _getConnectionHandler();
            if (_disposeConnection)
            {
                using (connection)
                {
                    RunScriptsInternal(connection, difference);
                }
            }
            else
            {
                RunScriptsInternal(connection, difference);
            }
        }
        /// <summary>
        /// Scripts run in the order difference.Scripts gives them, and only then is the stored
        /// version info updated. If a script throws, command2 is never reached, so the recorded
        /// versions stay as they were.
        /// </summary>
        private void RunScriptsInternal(OracleConnection connection, DifferenceInfo difference)
        {
            InitDBIfNeed(connection);
            foreach (string scriptToRun in difference.Scripts)
            {
                OracleCommand command = new OracleCommand(scriptToRun, connection);
                command.ExecuteNonQuery();
            }
            OracleCommand command2 = new OracleCommand(UpdateInfoInDBScript(difference), connection);
            command2.ExecuteNonQuery();
        }
    }
}
