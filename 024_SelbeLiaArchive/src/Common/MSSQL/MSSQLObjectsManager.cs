/*
 * Implements the database side of the object manager for SQL Server. It reads the object names and
 * versions recorded in the database, runs creation scripts, and checks groups of named objects.
 * Every database operation gets a connection from the supplied handler, runs the configured
 * initialisation script, and then runs its query or scripts. When disposeConnection is true the
 * connection is disposed after each operation; otherwise it is left to its owner. The Check
 * methods call the base VersionIsCorrectOrCreateBy, which may run scripts through RunScripts, and
 * a false result is passed to the error tracer.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using AlvaVio.Library.DB;
using SelbeLia.Archive.Common.ObjectManager;
using SelbeLia.Hlp;

namespace SelbeLia.Archive.Common.MSSQL
{
    public class MSSQLObjectsManager : DBObjectManager
    {
        /// <summary>
        /// Called once per operation. The commands here never call Open, so the handler must return
        /// a connection that is already open.
        /// </summary>
        private GetConnectionHandler _getConnectionHandler;
        private bool _disposeConnection;
        private ErrorTracerHlp _errorTracer;

        /// <summary>
        /// Builds the manager and loads its configuration. A manager created with new alone keeps
        /// null fields and a null config, so its database calls fail.
        /// </summary>
        public static MSSQLObjectsManager New(GetConnectionHandler connectionHandler, string configFile, Type typeForResource, string externalConfigFile, bool disposeConnection, ErrorTracerHlp errorTracer)
        {
            MSSQLObjectsManager result = new MSSQLObjectsManager();
            result.Init(connectionHandler, configFile, typeForResource, externalConfigFile, disposeConnection, errorTracer);
            
            return result;
        }

        protected void Init(GetConnectionHandler connectionHandler,
                            string configFile, Type typeForResource,
                            string externalConfigFile, bool disposeConnection, ErrorTracerHlp errorTracer)
        {
            _errorTracer = errorTracer;
            _getConnectionHandler = connectionHandler;
            _disposeConnection = disposeConnection;
            _configFile = configFile;
            _typeForResource = typeForResource;
            _externalConfigFile = externalConfigFile;

            // The fields above must be set before the base Init runs, because Init reads Config
            // and TypeForResource, and those depend on _configFile, _typeForResource and
            // _externalConfigFile.
            Init();
        }

        protected override ObjectInDBInfo GetInfoFromDBBy(string name)
        {
            SqlConnection connection = _getConnectionHandler();

            // When the connection belongs to the caller, it is used as is and left open. Only with
            // disposeConnection does the using block below dispose it after the lookup.
            if (!_disposeConnection)
            {
                return GetInfoFromDBByInternal(connection, name);
            }

            using (connection)
            {
                return GetInfoFromDBByInternal(connection, name);
            }
        }

        private ObjectInDBInfo GetInfoFromDBByInternal(SqlConnection connection, string name)
        {
            // The initialisation script runs before every lookup, not once per manager.
            InitDBIfNeed(connection);
            SqlCommand command = new SqlCommand(GetInfoFromDBScript(name), connection);
            using (SqlDataReader reader = command.ExecuteReader())
            {
                // Walks the result sets in order and returns the first row of the first set that
                // has one; later rows and sets are ignored. Null means no set had a row, so the
                // object is not recorded in the database.
                do
                {
                    if (reader.Read())
                    {
                        return ReadOneInfo(reader);
                    }
                }
                while (reader.NextResult());

                return null;
            }
        }

        /// <summary>
        /// Always executes the configured script. Any check of whether initialisation is actually
        /// needed lives inside that script.
        /// </summary>
        private void InitDBIfNeed(SqlConnection connection)
        {
            SqlCommand command = new SqlCommand(InitDBScript, connection);
            command.ExecuteNonQuery();
        }

        protected override List<ObjectInDBInfo> GetAllInfoFromDB()
        {
            SqlConnection connection = _getConnectionHandler();

            if (!_disposeConnection)
            {
                return GetAllInfoFromDBInternal(connection);
            }

            using (connection)
            {
                return GetAllInfoFromDBInternal(connection);
            }
        }

        private List<ObjectInDBInfo> GetAllInfoFromDBInternal(SqlConnection connection)
        {
            List<ObjectInDBInfo> result = new List<ObjectInDBInfo>();
            InitDBIfNeed(connection);
            SqlCommand command = new SqlCommand(AllInfoFromDBScript, connection);
            using (SqlDataReader reader = command.ExecuteReader())
            {
                do
                {
                    // Collects every row of every result set in order. A script that returns
                    // several SELECTs yields their rows concatenated, and a database with nothing
                    // recorded gives an empty list, never null.
                    while (reader.Read())
                    {
                        result.Add(ReadOneInfo(reader));
                    }
                }
                while (reader.NextResult());
            }

            return result;
        }

        /// <summary>
        /// Expects columns named Name and Value; the Value column becomes the object's version.
        /// </summary>
        private ObjectInDBInfo ReadOneInfo(SqlDataReader reader)
        {
            string name    = DBConverter.ConvertDBValue<string>(reader["Name"]);
            string version = DBConverter.ConvertDBValue<string>(reader["Value"]);

            return ObjectInDBInfo.New(name, version);
        }

        public override void RunScripts(DifferenceInfo difference)
        {
            SqlConnection connection = _getConnectionHandler();

            if (!_disposeConnection)
            {
                RunScriptsInternal(connection, difference);
                return;
            }

            using (connection)
            {
                RunScriptsInternal(connection, difference);
            }
        }

        private void RunScriptsInternal(SqlConnection connection, DifferenceInfo difference)
        {
            InitDBIfNeed(connection);
            // Scripts run one after another on the same connection, with no transaction around
            // them. If one throws, the remaining scripts and the version update are skipped, so
            // the stored version stays old and the object still shows as different on the next
            // check.
            foreach (string script in difference.Scripts)
            {
                new SqlCommand(script, connection).ExecuteNonQuery();
            }
            // Recording the new version comes last, so it is written only after every script has
            // succeeded.
            new SqlCommand(UpdateInfoInDBScript(difference), connection).ExecuteNonQuery();
        }

        #region Check methods

        /// <summary>
        /// Each Check method passes one group of object names to VersionIsCorrectOrCreateBy.
        /// Depending on RecreateObjectsMode, that call may create or recreate the objects, and a
        /// false result is handed to the error tracer rather than thrown.
        /// </summary>
        public void CheckGetProjectIDFunctionality()
        {
            if (!VersionIsCorrectOrCreateBy(
                "SelbeLiaUpdateProject",
                 "SelbeLiaProjects"))
            {
                _errorTracer.ReportError("Структура базы не соответствует текущей версии SelbeLia (Получение идентификатора проекта)");
            }
        }

        public void CheckWriteEventFunctionality()
        {
            if (!VersionIsCorrectOrCreateBy("SelbeLiaEventUpdate"))
            {
                _errorTracer.ReportError("Структура базы не соответствует текущей версии SelbeLia (Запись сообщений)");
            }
        }

        public void CheckReadEventFunctionality()
        {
            if (!VersionIsCorrectOrCreateBy("SelbeLiaEventReadRaw"))
            {
                _errorTracer.ReportError("Структура базы не соответствует текущей версии SelbeLia (Чтение сообщений)");
            }
        }

        public void CheckTracingFunctionality()
        {
            if (!VersionIsCorrectOrCreateBy(
                "SelbeLiaEventGetAllActiveEvents",
                "SelbeLiaEventGetNewEvents"))
            {
                _errorTracer.ReportError("Структура базы не соответствует текущей версии SelbeLia (Отслеживание сообщений)");
            }
        }

        public void CheckForDataArchivingFunctionality()
        {
            if (!VersionIsCorrectOrCreateBy(
                "SelbeLiaDataArchivingTables",
                "SelbeLiaDataArchivingProceduries"))
            {
                _errorTracer.ReportError("Структура базы не соответствует текущей версии SelbeLia (Архивирование данных)");
            }
        }

        public void CheckForRemoveChangesByTimeFunctionality()
        {
            if (!VersionIsCorrectOrCreateBy(
                "SelbeLiaEventRemoveChangesByTime",
                "SelbeLiaEventRemoveChangesByCount"))
            {
                _errorTracer.ReportError("Структура базы не соответствует текущей версии SelbeLia (Очистка кеша изменений сообщеий)");
            }
        }

        public void CheckForRemoveDataByTimeFunctionality()
        {
            if (!VersionIsCorrectOrCreateBy(
                "SelbeLiaEventRemoveDataByTime",
                "SelbeLiaEventRemoveDataByCount"))
            {
                _errorTracer.ReportError("Структура базы не соответствует текущей версии SelbeLia (Очистка сообщеий)");
            }
        }

        public void CheckForEventTablesFunctionality()
        {
            // The four names are processed in configuration Index order, not in the order listed
            // here, so objects that come earlier in the configuration are created first.
            if (!VersionIsCorrectOrCreateBy(
                "SelbeLiaEventChanges",
                "SelbeLiaEventData",
                "SelbeLiaEventChangesIndex",
                "SelbeLiaEventDataIndex"))
            {
                _errorTracer.ReportError("Структура базы не соответствует текущей версии SelbeLia (Таблицы сообщений)");
            }
        }

        public void CheckAckEventFunctionality()
        {
            if (!VersionIsCorrectOrCreateBy("SelbeLiaEventAck"))
            {
                _errorTracer.ReportError("Структура базы не соответствует текущей версии SelbeLia (Квитирование сообщений)");
            }
        }
        #endregion
    }
}
