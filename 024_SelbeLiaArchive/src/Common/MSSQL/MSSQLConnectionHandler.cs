using System.Data.SqlClient;



namespace SelbeLia.Archive.Common.MSSQL

{

    /// <summary>
    /// Метод, вызываемый при необходимости создания соединения с БД.
    /// </summary>
    /// <returns>Возвращает соединение.</returns>
    public delegate SqlConnection GetConnectionHandler();

}
