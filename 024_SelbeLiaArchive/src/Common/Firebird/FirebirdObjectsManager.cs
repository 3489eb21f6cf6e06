using System.Collections.Generic;

using FirebirdSql.Data.FirebirdClient;

using AlvaVio.Library.DB;

using SelbeLia.Archive.Common.ObjectManager;

using SelbeLia.DB.Drivers;

using SelbeLia.Hlp;



namespace SelbeLia.Archive.Common.Firebird

{

    /// <summary>
    /// Метод, вызываемый при необходимости создания соединения с БД.
    /// </summary>
    /// <returns>Возвращает соединение.</returns>
    public delegate FirebirdConnection GetConnectionHandler();



    /// <summary>
    /// Класс, описывающий управление объектами БД архивов.
    /// </summary>
    public class FirebirdObjectsManager : DBObjectManager

    {

        // Методы, вызываемые при необходимости создания соединения с БД.

        private GetConnectionHandler _getConnectionHandler;

        // Признак указывающий, что после работы с объектом БД необходимо вызвать метод Dispose() у соединения

        private bool _disposeConnection;

        // Класс, описывающий действия при ошибках

        private ErrorTracerHlp _errorTracer;



        /// <summary>
        /// Метод создает новый экземпляр класса FirebirdObjectsManager и возвращает его.
        /// </summary>
        /// <param name="connectionHandler">методы, вызываемые при необходимости создания соединения с БД;</param>
        /// <param name="configFile">путь к внутреннему xml-файлу, описывающему объекты БД для архива;</param>
        /// <param name="typeForResource">тип, необходимый для извлечения внутреннего ресурса;</param>
        /// <param name="externalConfigFile">путь к внешнему файлу (может быть равен null);</param>
        /// <param name="disposeConnection">признак указывающий вызывать ли после метода GetConnectionHandler() метод Dispose() у соединения;</param>
        /// <param name="errorTracer">обработчик ошибок.</param>
        /// <returns>Созданный объект FirebirdObjectsManager.</returns>
        public static FirebirdObjectsManager New(GetConnectionHandler connectionHandler, string configFile,
            System.Type typeForResource, string externalConfigFile, bool disposeConnection, ErrorTracerHlp errorTracer)

        {

            var result = new FirebirdObjectsManager();

            result.Init(connectionHandler, configFile, typeForResource, externalConfigFile, disposeConnection, errorTracer);

            return result;

        }



        /// <summary>
        /// Метод, инициализирующий экземпляр класса FirebirdObjectsManager.
        /// </summary>
        /// <param name="connectionHandler">методы, вызываемые при необходимости создания соединения с БД</param>
        /// <param name="configFile">путь к внутреннему xml-файлу, описывающему объекты БД для архива;</param>
        /// <param name="typeForResource">тип, необходимый для извлечения внутреннего ресурса;</param>
        /// <param name="externalConfigFile">путь к внешнему файлу (может быть равен null);</param>
        /// <param name="disposeConnection">признак, указывающий вызывать ли после метода GetConnectionHandler() метод Dispose() у соединения;</param>
        /// <param name="errorTracer">обработчик ошибок</param>
        protected void Init(GetConnectionHandler connectionHandler, string configFile, System.Type typeForResource,
            string externalConfigFile, bool disposeConnection, ErrorTracerHlp errorTracer)

        {

            _errorTracer = errorTracer;

            _getConnectionHandler = connectionHandler;

            _disposeConnection = disposeConnection;

            _configFile = configFile;

            _typeForResource = typeForResource;

            _externalConfigFile = externalConfigFile;

            Init();

        }



        /// <summary>
        /// Метод, возвращающий информацию из БД об объекте с таким именем, если он содержится в БД.
        /// </summary>
        /// <param name="name">Имя объекта</param>
        /// <returns>Информация об объекте</returns>
        protected override ObjectInDBInfo GetInfoFromDBBy(string name)

        {

            // The handler is called anew on every lookup, so each call may get its own connection;
            // ownership depends on _disposeConnection.
            var connection = _getConnectionHandler();

            // Проверяем как создавать соединение
            if(_disposeConnection)

            {

                // When the manager owns the connection it is disposed right after the lookup, even
                // if the query throws; otherwise the caller keeps it open and must close it.
                using(connection)

                    return GetInfoFromDBByInternal(connection, name);

            }

            // The connection is left open here because the caller supplied it and still owns it.
            return GetInfoFromDBByInternal(connection, name);

        }

        /// <summary>
        /// Внутренний метод, возвращающий информацию из БД об объекте с таким именем, если он содержится в БД.
        /// </summary>
        /// <param name="connection">Соединение</param>
        /// <param name="name">Имя объекта</param>
        /// <returns>Информация об объекте</returns>
        private ObjectInDBInfo GetInfoFromDBByInternal(FirebirdConnection connection, string name)

        {

            // Проверим, есть ли объекты БД нужного нам архива
            // Если их нет- просто создадим эти объекты
            InitDBIfNeed(connection);

            // Выполняем запрос
            var command = connection.CreateCommand(GetInfoFromDBScript(name));

            // The reader is disposed on every path, including the early return from inside the
            // loop below.
            using(var reader = command.ExecuteReader())

            {

                // Проходим по всем результатам и их строкам, и если находим нужный объект, возвращаем информацию о нем
                do

                {

                    // Only the first row of the first non-empty result set is used; any further
                    // rows or result sets are ignored, so the script is expected to return at most
                    // one match.
                    while(reader.Read())

                        return ReadOneInfo(reader);

                }

                while(reader.NextResult());

                // Объекта в базе нет
                return null;

            }

        }



        /// <summary>
        /// Метод, проверяющий и создающий нужные объекты БД архива, если их нет.
        /// </summary>
        /// <param name="connection">Соединение, в котором выполняется проверка</param>
        private void InitDBIfNeed(FirebirdConnection connection)

        {

            // This runs before every query and script batch, so the init script must be safe to
            // execute repeatedly against a database that already has its objects.
            connection.ExecuteNewCommandNonQuery(InitDBScript);

        }

        
        
        /// <summary>
        /// Метод, возвращающий информацию из БД об всех объектах, относящихся к данному архиву.
        /// </summary>
        /// <returns>Список объектов, описывающих объекты БД из архива</returns>
        protected override List<ObjectInDBInfo> GetAllInfoFromDB()

        {

            // Same ownership rule as the single-object lookup: the handler's connection is
            // disposed here only when _disposeConnection is set.
            var connection = _getConnectionHandler();

            // Проверяем как создавать соединение
            if(_disposeConnection)

            {

                using(connection)

                    return GetAllInfoFromDBInternal(connection);

            }

            return GetAllInfoFromDBInternal(connection);

        }

        /// <summary>
        /// Метод, возвращающий информацию из БД об всех объектах, относящихся к данному архиву.
        /// </summary>
        /// <param name="connection">Соединение</param>
        /// <returns>Список объектов, описывающих объекты БД из архива</returns>
        private List<ObjectInDBInfo> GetAllInfoFromDBInternal(FirebirdConnection connection)

        {

            // Инициализируем объекты, которые будут возвращены
            var result = new List<ObjectInDBInfo>();

            // Проверим, есть ли объекты БД нужного нам архива
            // Если их нет- просто создадим эти объекты
            InitDBIfNeed(connection);

            // Выполним запрос
            var command = connection.CreateCommand(AllInfoFromDBScript);

            // Читаем все строчки результата и добавляем их в результирующий список
            using(var reader = command.ExecuteReader())

                // Проходим по всем результатам и их строкам
                do

                {

                    // Rows from every result set are collected; an empty result yields an empty
                    // list, never null.
                    while(reader.Read())

                        result.Add(ReadOneInfo(reader));

                }

                while(reader.NextResult());

            return result;

        }

        /// <summary>
        /// Метод, возвращающий один объект, с информацией о объекте БД.
        /// </summary>
        /// <param name="reader">Средство доступа к данным о текущей строке результата</param>
        /// <returns>Объект, описывающий объект БД из архива</returns>
        private ObjectInDBInfo ReadOneInfo(FbDataReader reader)

        {

            // Columns are read by the names "Name" and "Value", so the info scripts must alias
            // their output to exactly these names.
            var name = DBConverter.ConvertDBValue<string>(reader["Name"]);

            // The "Value" column is passed on as the object type string.
            var type = DBConverter.ConvertDBValue<string>(reader["Value"]);

            return ObjectInDBInfo.New(name, type);

        }



        /// <summary>
        /// Метод, выполняющий скрипты.
        /// </summary>
        /// <param name="difference">Информация о различиях созданных объектов БД и тех, что должны быть</param>
        public override void RunScripts(DifferenceInfo difference)

        {

            // Scripts and the record of their execution both run on this one connection, which is
            // disposed afterwards only when the manager owns it.
            var connection = _getConnectionHandler();

            // Проверяем как создавать соединение
            if(_disposeConnection)

            {

                using(connection)

                    RunScriptsInternal(connection, difference);

            }

            else

                RunScriptsInternal(connection, difference);

        }

        /// <summary>
        /// Внутренний метод, выполняющий скрипты.
        /// </summary>
        /// <param name="connection">Соединение</param>
        /// <param name="difference">Информация о различиях созданных объектов БД и тех, что должны быть</param>
        private void RunScriptsInternal(FirebirdConnection connection, DifferenceInfo difference)

        {

            // Проверим, есть ли объекты БД нужного нам архива
            // Если их нет- просто создадим эти объекты
            InitDBIfNeed(connection);

            // Выполняем все скрипты
            foreach(var script in difference.Scripts) connection.ExecuteNewCommandNonQuery(script);

            // Если мы все выполнили, то добавим запись в общую таблицу о выполнении
            connection.ExecuteNewCommandNonQuery(UpdateInfoInDBScript(difference));

        }



        /// <summary>
        /// Метод проверяет функциональность сервера, связанную с получением идентификатора проекта.
        /// </summary>
        public void CheckGetProjectIDFunctionality()

        {

            // Each check reports through the error tracer instead of throwing, so the caller keeps
            // running against a schema that failed verification.
            if(!VersionIsCorrectOrCreateBy(new[] {FirebirdConsts.Common.MASUpdateProject.Name,

                 FirebirdConsts.Common.MASProjects.Name}))

                _errorTracer.ReportError("Структура базы не соответствует текущей версии SelbeLia " +

                                                "(Получение идентификатора проекта)");

        }

        /// <summary>
        /// Метод выполняет проверку поддержки функциональности записи сообщений в бд
        /// </summary>
        public void CheckWriteEventFunctionality()

        {

            // Only the update procedure is checked; writing events also relies on the event
            // tables, which have their own check.
            if(!VersionIsCorrectOrCreateBy(new[] {FirebirdConsts.Events.MASEventUpdate.Name}))

                _errorTracer.ReportError(
                    "Структура базы не соответствует текущей версии SelbeLia (Запись сообщений)");

        }

        /// <summary>
        /// Метод выполняет проверку поддержки функциональности чтения сообщений из бд
        /// </summary>

        public void CheckReadEventFunctionality()

        {

            if(!VersionIsCorrectOrCreateBy(new[] {FirebirdConsts.Events.MASEventReadRaw.Name}))

                _errorTracer.ReportError(
                    "Структура базы не соответствует текущей версии SelbeLia (Чтение сообщений)");

        }

        /// <summary>
        /// Метод выполняет проверку поддержки функциональности нового слежения
        /// </summary>

        public void CheckTracingFunctionality()

        {

            // Both tracing procedures must pass; one missing name fails the whole group with a
            // single report.
            if(
                !VersionIsCorrectOrCreateBy(new[]
                {FirebirdConsts.Events.MASEventGetAllActiveEvents.Name,
                  FirebirdConsts.Events.MASEventGetNewEvents.Name}))

                _errorTracer.ReportError(
                    "Структура базы не соответствует текущей версии SelbeLia (Отслеживание сообщений)");

        }

        /// <summary>
        /// Метод выполняет проверку поддержки функциональности архива данных
        /// </summary>
        public void CheckForDataArchivingFunctionality()

        {

            // Tables and procedures of the data archive are checked together in one call, so one
            // report covers either failure.
            if(!VersionIsCorrectOrCreateBy(new[]

            {

                FirebirdConsts.Data.MASDataArchivingTables,

                FirebirdConsts.Data.MASDataArchivingProceduries

            }))

                _errorTracer.ReportError(
                    "Структура базы не соответствует текущей версии SelbeLia (Архивирование данных)");

        }

        /// <summary>
        /// Метод выполняет проверку поддержки нового метода удаления изменений сообщений
        /// </summary>
        public void CheckForRemoveChangesByTimeFunctionality()

        {

            if(!VersionIsCorrectOrCreateBy(new[]
            {

                FirebirdConsts.Events.MASEventRemoveChangesByTime.Name,

                FirebirdConsts.Events.MASEventRemoveChangesByCount.Name

            }))

                _errorTracer.ReportError(
                    "Структура базы не соответствует текущей версии SelbeLia " +
                    "(Очистка кеша изменений сообщеий)");

        }

        /// <summary>
        /// Метод выполняет проверку поддержки нового метода удаления сообщений
        /// </summary>
        public void CheckForRemoveDataByTimeFunctionality()

        {

            if(!VersionIsCorrectOrCreateBy(new[]
            {

                FirebirdConsts.Events.MASEventRemoveDataByTime.Name,

                FirebirdConsts.Events.MASEventRemoveDataByCount.Name

            }))

                _errorTracer.ReportError("Структура базы не соответствует текущей версии SelbeLia " +

                                                "(Очистка сообщеий)");

        }

        /// <summary>
        /// Метод выполняет проверку наличия таблиц для сообщений
        /// </summary>
        public void CheckForEventTablesFunctionality()

        {

            // The two tables and the two index views are checked as one group.
            if(!VersionIsCorrectOrCreateBy(new[]

            {

                FirebirdConsts.Events.MASEventChanges.Name,

                FirebirdConsts.Events.MASEventData.Name,

                FirebirdConsts.Events.MASEventChangesIndex.Name,

                FirebirdConsts.Events.MASEventDataIndex.Name

            }))

                _errorTracer.ReportError(
                    "Структура базы не соответствует текущей версии SelbeLia (Таблицы сообщений)");

        }

        /// <summary>
        /// Метод выполняет проверку наличия функции квитирования сообщений
        /// </summary>
        public void CheckAckEventFunctionality()

        {

            if(!VersionIsCorrectOrCreateBy(new[] {FirebirdConsts.Events.MASEventAck.Name}))

                _errorTracer.ReportError(
                    "Структура базы не соответствует текущей версии SelbeLia (Квитирование сообщений)");

        }

        /// <summary>
        /// Метод выполняет проверку наличия таблиц и процедур для функционала, связанного с данным модулем
        /// </summary>
        /// <param name="tablesName">Имя таблицы</param>
        /// <param name="proceduriesName">Имя процедуры</param>
        /// <param name="functionalityName">Имя функционала</param>
        public void CheckForOtherFunctionality(string tablesName, string proceduriesName, string functionalityName)

        {

            // The procedures name comes first in the array, ahead of the tables name, which is the
            // reverse of the parameter order.
            if(!VersionIsCorrectOrCreateBy(new[]

            {

                proceduriesName,

                tablesName

            }))

                _errorTracer.ReportError($"Структура базы не соответствует текущей версии SelbeLia ({functionalityName})");

        }

    }

}
