using AlvaVio.Library;

namespace FB.TreeStruct
{
	/// <summary>
	/// Структура типа, определяющая правила задания параметра <see cref="IItem.Kind" /> 
	/// </summary>
	[System.Serializable]
	public enum ItemKind
	{
		/// <summary>
		/// Computer
		/// </summary>
		Computer,
		/// <summary>
		/// Controller
		/// </summary>
		[MyDisplayName("узел")]
		Controller,
		/// <summary>
		/// Module I/O
		/// </summary>
		[MyDisplayName("модуль ввода/вывода")]
		Module,
		/// <summary>
		/// Port I/O
		/// </summary>
		[MyDisplayName("порт")]
		Port,
		/// <summary>
		/// Internal module
		/// </summary>
		[MyDisplayName("модуль ввода/вывода")]
		InternalModule,
		/// <summary>
		/// HDA OPC Connector
		/// </summary>
		[MyDisplayName("HDA OPC сервер")]
		HDAClient,
		/// <summary>
		/// Resources
		/// </summary>
		[MyDisplayName("Ресурсы")]
		ResourceFB,
		/// <summary>
		/// Protocol
		/// </summary>
		[MyDisplayName("Протокол")]
		Protocol,
		/// <summary>
		/// DB Connector 
		/// </summary>
		[MyDisplayName("БД-коннектор")]
		DbConnector
	}
}
