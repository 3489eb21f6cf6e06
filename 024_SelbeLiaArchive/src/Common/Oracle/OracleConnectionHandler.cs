using System.Data.OracleClient;



namespace SelbeLia.Archive.Common.Oracle

{

    /// <summary>
    /// Метод, вызываемый при необходимости создания соединения с БД.
    /// </summary>
    /// <returns>Возвращает соединение.</returns>
    public delegate OracleConnection GetConnectionHandler();

}
