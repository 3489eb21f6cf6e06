/*
 * Wraps two SQL Server stored procedure calls on a connection supplied by the caller: one gets a
 * project's ID by name, and the other measures a table's row count and size. A single shared
 * instance is exposed, so its lock serialises project ID requests within the process.
 */
using System.Data;
using System.Data.SqlClient;

namespace SelbeLia.Archive.Common.MSSQL
{
    public class StoredProceduries
    {
        private static readonly StoredProceduries _instance = new StoredProceduries();

        public static StoredProceduries Instance { get { return _instance; } }

        private const int TimeoutUpdateProject = 60;
        private const int TimeoutSpaceUsed = 1200;

        private object LockUpdateProject = new object();

        public int GetProjectID(string projectName, SqlConnection connection)
        {
            // Calls from different threads through Instance wait here, so only one project ID
            // request runs at a time in this process.
            lock (LockUpdateProject)
            {
                SqlCommand command = new SqlCommand("SelbeLiaUpdateProject", connection);
                command.CommandType = CommandType.StoredProcedure;
                command.CommandTimeout = TimeoutUpdateProject;

                SqlParameter pProjectID = command.Parameters.Add("@ProjectID", SqlDbType.Int);
                pProjectID.Direction = ParameterDirection.Output;
                pProjectID.Value = System.DBNull.Value;
                command.Parameters.Add("@Name", SqlDbType.VarChar, 2000).Value = projectName;
                command.ExecuteNonQuery();
                // The procedure must set @ProjectID. If it is left as DBNull, the cast to int
                // throws.
                return (int)pProjectID.Value;
            }
        }

        /// <summary>
        /// Takes the number before the first space and scales kilobytes to bytes; for example, "128
        /// KB" gives 131072. Text that does not start with a number makes long.Parse throw.
        /// </summary>
        public static long ConvertKBTextToSize(string s)
        {
            return long.Parse(s.Split(new[] { ' ' })[0]) * 1024L;
        }

        public TableInfo GetTableSpaceUsed(string tableName, SqlConnection connection)
        {
            SqlCommand command = new SqlCommand("[sys].[sp_spaceused]", connection);
            command.CommandType = CommandType.StoredProcedure;
            command.CommandTimeout = TimeoutSpaceUsed; // для больших таблиц необходимо увеличивать таймаут
            command.Parameters.Add("@objname", SqlDbType.NVarChar, 776).Value = tableName;
            // Passing "true" asks sp_spaceused to correct its usage counters before reporting.
            command.Parameters.Add("@updateusage", SqlDbType.VarChar, 5).Value = "true";

            using (SqlDataReader reader = command.ExecuteReader())
            {
                if (reader.Read())
                {
                    long rows = AlvaVio.Library.DB.DBConverter.ConvertDBValue<long>(reader["rows"]);
                    // Size is data space plus index space. For example, data "800 KB" and
                    // index_size "200 KB" give 1024000 bytes. Null is returned when no row comes
                    // back.
                    long size = ConvertKBTextToSize((string)reader["data"]) + ConvertKBTextToSize((string)reader["index_size"]);

                    return new TableInfo(rows, size);
                }
            }

            return null;
        }
    }
}
