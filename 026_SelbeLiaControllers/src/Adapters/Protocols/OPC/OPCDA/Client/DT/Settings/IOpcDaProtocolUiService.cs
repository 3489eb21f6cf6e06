using System;


namespace SelbeLia.Controllers.Adapters.Protocols.OPC.OPCDA.Client.DT.Settings
{
	/// <summary>
	/// Интерфейс UI сервиса для протокола OPC Da
	/// </summary>
	public interface IOpcDaProtocolUiService
	{
		/// <summary>
		/// Расширенное выделение учисла серверов
		/// </summary>
		/// <param name="opcDaProtocol">Объект с которым должна работать стандартная форма выбора</param>
		void SelectServer(Common.OpcDaProtocol opcDaProtocol);
		/// <summary>
		/// Gets the editor.
		/// </summary>
		/// <param name="opcDaProtocol">The opc da protocol.</param>
		/// <returns></returns>
		IDisposable GetEditor(Common.OpcDaProtocol opcDaProtocol);
	}
}
