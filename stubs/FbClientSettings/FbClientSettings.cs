// Stand-in for FirebirdSql.FbClientSettings, the Firebird client's process-wide settings that the
// editor's settings switch (SQL tracing); the served FirebirdSql.Data.FirebirdClient has no such class.
namespace FirebirdSql
{
    public static class FbClientSettings
    {
        /// <summary>
        /// Trace the SQL sent to the server
        /// </summary>
        public static bool TraceSql { get; set; }
    }
}
