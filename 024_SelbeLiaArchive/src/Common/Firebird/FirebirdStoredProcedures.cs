using System;

using System.Data;

using FirebirdSql.Data.FirebirdClient;

using AlvaVio.Library.DB;

using SelbeLia.DB.Drivers;



namespace SelbeLia.Archive.Common.Firebird

{

    /// <summary>
    /// Класс, описывающий вызов хранимых процедур.
    /// </summary>
    public class FirebirdStoredProcedures

    {

        /// <summary>
        /// Экземпляр данного класса
        /// </summary>
        public static FirebirdStoredProcedures Instance => _instance;



        // Время ожидания завершения выполнения процедур UpdateProject
        private const int TimeoutUpdateProject = 60;

        // Время ожидания завершения выполнения процедур SpaceUsed
        private const int TimeoutSpaceUsed = 1200;



        // Экземпляр данного класса
        private static readonly FirebirdStoredProcedures _instance = new FirebirdStoredProcedures();

        // Объект для синхронизации при обращениях к процедурам MASUpdateProject
        private object LockUpdateProject = new object();



        /// <summary>
        /// Метод, возвращающий идентификатор проекта по имени проекта.
        /// </summary>
        /// <param name="projectName">Имя проекта</param>
        /// <param name="connection">Соединение</param>
        /// <returns>Идентификатор проекта</returns>
        public int GetProjectID(string projectName, FirebirdConnection connection)

        {

            // The lock is per instance, and the class is used through its single static instance,
            // so every caller in the process is serialized through this one procedure call,
            // whatever connection it passes.
            lock(LockUpdateProject)

            {

                // Создаем команду для хранимой процедуры MASUpdateProject
                var command = connection.CreateCommand(FirebirdConsts.Common.MASUpdateProject.Name);

                // Сделаем только что созданную команду хранимой процедурой
                command.CommandType = CommandType.StoredProcedure;

                // Установим таймаута больше
                command.CommandTimeout = TimeoutUpdateProject;

                // Добавим параметры в команду
                // Параметры добавляются в том порядке и с тем типом данных, как указано в процедуре

                // Входной параметр с именем проекта
                connection.AddParameter(command, 0, FirebirdConsts.Common.MASUpdateProject.Parameters.Name,
                    FbDbType.VarChar, FirebirdConsts.Common.MASUpdateProject.Parameters.NameSize, projectName);

                // Выходной параметр с идентификатором проекта
                var projectIDParam = connection.AddParameter(command, 1,

                    FirebirdConsts.Common.MASUpdateProject.Parameters.ProjectID, FbDbType.Integer, null,

                    ParameterDirection.Output);



                // Выполним хранимую процедуру
                command.ExecuteNonQuery();



                // Считаем идентификатор проекта из параметра
                return (int) projectIDParam.Value;

            }

        }



        /// <summary>
        /// Метод, конвертирующий строковое представление размера объекта в размер в байтах.
        /// </summary>
        /// <param name="s">Расмер</param>
        /// <returns>Размер в байтах</returns>
        public static long ConvertKBTextToSize(string s)

        {

            // Берем число до первого пробела и умножаем на 1 024 (Kb)

            return long.Parse(s.Split(' ')[0])*1024;

        }


        /// <summary>
        ///  Метод, возвращающий кол-во места, занятые заданным объектом БД.
        /// </summary>
        /// <param name="tableName">Имя таблицы</param>
        /// <param name="connection">Соединение</param>
        /// <returns>Информация о занятом в БД месте</returns>
        public TableInfo GetTableSpaceUsed(string tableName, FirebirdConnection connection)

        {

            // Firebird не сообщает размер таблицы: место оценивается как число строк, умноженное на
            // объявленный размер строки (сумма размеров полей таблицы)
            var command = connection.CreateCommand("SELECT COUNT(*) FROM " + tableName);

            command.CommandTimeout = TimeoutSpaceUsed;

            long rows = System.Convert.ToInt64(command.ExecuteScalar());



            var rowSizeCommand = connection.CreateCommand("SELECT SUM(f.RDB$FIELD_LENGTH) FROM RDB$RELATION_FIELDS rf " +

                "JOIN RDB$FIELDS f ON f.RDB$FIELD_NAME = rf.RDB$FIELD_SOURCE WHERE rf.RDB$RELATION_NAME = @NAME");

            connection.AddParameter(rowSizeCommand, 0, "@NAME", FbDbType.VarChar, 63, tableName.ToUpperInvariant());

            long rowSize = DBConverter.ConvertDBValue<long>(rowSizeCommand.ExecuteScalar());



            return new TableInfo(rows, (double) rows*rowSize);

        }

    }

}
