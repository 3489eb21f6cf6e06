namespace SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.Connection
{
	/// <summary>
	/// Тип вычитывания архивов 
	/// </summary>
	public enum ArhiveSubscribeMode
	{
		/// <summary>
		/// Только чтение 
		/// </summary>
		Read = 0,
		/// <summary>
		/// Чтение и подписка
		/// </summary>
		Subscribe = 1,
	}
}
