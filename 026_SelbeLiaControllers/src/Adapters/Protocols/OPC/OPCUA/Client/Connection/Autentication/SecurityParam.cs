namespace SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.Connection.Autentication
{
   /// <summary>
   /// Режим аутентификации
   /// </summary>
    public enum OpcUaAutenticationMode
    {
		/// <summary>
		/// Анонимный вход
		/// </summary>
		Anonymous = 0,
		/// <summary>
		/// Аутентификация по имени пользователя и паролю
		/// </summary>
		UserName = 1,
		/// <summary>
		/// Аутентификация по сертификату
		/// </summary>
		Certificate = 2,
		/// <summary>
		/// Аутентификация по токену
		/// </summary>
		IssuedToken = 3
	}
	/// <summary>
	/// Режим безопасности сообщения
	/// </summary>
	public enum OpcUaMessageSecurityMode
	{
		/// <summary>
		/// Без обеспечения безопасности
		/// </summary>
		None = 0,
		/// <summary>
		/// Только подпись сообщения
		/// </summary>
		Sign = 1,
		/// <summary>
		/// Подпись и шифрование сообщения
		/// </summary>
		SignAndEncrypt = 2
	}
	/// <summary>
	/// Политика безопасности
	/// </summary>
	public enum OpcUaSecutityPolicy
	{
		/// <summary>
		/// Без обеспечения безопасности
		/// </summary>
		None = 0,
		/// <summary>
		/// Базовый набор алгоритмов
		/// </summary>
		Basic128Rsa15 = 1,
		/// <summary>
		/// Расширенный набор алгоритмов
		/// </summary>
		Basic256 = 2,
		/// <summary>
		/// Расширенный набор алгоритмов
		/// </summary>
		Basic256Sha256 = 3
	}
}
