/*
 * Oracle counterpart of the SQL Server procedure helpers: it gets a project's ID by name and
 * estimates a table's rows and size on a connection supplied by the caller. The lock in the single
 * shared instance serialises project ID requests within the process.
 */
using System.Data;
using System.Data.OracleClient;

namespace SelbeLia.Archive.Common.Oracle
{
    public class OracleStoredProcedures
    {
        private static readonly OracleStoredProcedures _instance = new OracleStoredProcedures();

        public static OracleStoredProcedures Instance { get { return _instance; } }
        
        private const int TimeoutUpdateProject = 60;
        private const int TimeoutSpaceUsed = 1200;

        private object LockUpdateProject = new object();

        public int GetProjectID(string projectName, OracleConnection connection)
        {
            lock (LockUpdateProject)
            {
                OracleCommand command = new OracleCommand("SelbeLiaUpdateProject", connection);
                command.CommandType = CommandType.StoredProcedure;
                command.CommandTimeout = TimeoutUpdateProject;

                // The output parameter has no initial value, and the cast below throws if the
                // procedure does not set it.
                OracleParameter pProjectID = command.Parameters.Add("a_ProjectID", OracleType.Int32);
                pProjectID.Direction = ParameterDirection.Output;
                command.Parameters.Add("a_Name", OracleType.VarChar, 2000).Value = projectName;
                
                command.ExecuteNonQuery();

                return (int)pProjectID.Value;
            }
        }

        /// <summary>
        /// Same conversion as the SQL Server helper: "64 KB" gives 65536.
        /// </summary>
        public static long ConvertKBTextToSize(string s)
        {
            return long.Parse(s.Split(new[] { ' ' })[0]) * 1024L;
        }

        public TableInfo GetTableSpaceUsed(string tableName, OracleConnection connection)
        {
            // Refreshes the table statistics so that the NUM_ROWS and AVG_ROW_LEN values read
            // below are current; without this they may be stale or empty.
            OracleCommand analyzeTable = new OracleCommand("analyze table " + tableName + " compute statistics", connection);
            analyzeTable.CommandTimeout = TimeoutSpaceUsed;
            analyzeTable.ExecuteNonQuery();

            // Compares table_name exactly, and Oracle stores unquoted names in upper case, so the
            // caller's name must match that case. When nothing matches, the method returns null.
            OracleCommand command = new OracleCommand("select * from user_all_tables where table_name = :tableName", connection);
            command.Parameters.AddWithValue("tableName", tableName);
            command.CommandTimeout = TimeoutSpaceUsed;

            using (OracleDataReader reader = command.ExecuteReader())
            {
                if (reader.Read())
                {
                    long rows = AlvaVio.Library.DB.DBConverter.ConvertDBValue<long>(reader["NUM_ROWS"]);
                    long rowLen = AlvaVio.Library.DB.DBConverter.ConvertDBValue<long>(reader["AVG_ROW_LEN"]);
                    // Size is an estimate from the average row length; for example, 1000 rows of
                    // 120 bytes give 120000. Unlike the SQL Server version, it leaves out index
                    // space.
                    long size = rows * rowLen;

                    return new TableInfo(rows, size);
                }
            }

            return null;
        }
    }
}
