using System;

namespace SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.Common.Data
{
	/// <summary>
	/// Тип пина
	/// </summary>
	[Serializable]
	public enum PinType
	{
		/// <summary>
		/// Пин записи значения
		/// </summary>
		Pout = 1,
		/// <summary>
		/// Пин чтения значения
		/// </summary>
		Pin = 2,
		/// <summary>
		/// Пин чтения и записи значения
		/// </summary>
		PinPout = 3,
		/// <summary>
		/// Пин чтения Истории
		/// </summary>
		HistoryRead = 4,
		/// <summary>
		/// Пин записи значения и Пин чтения Истории
		/// </summary>
		CurrentWriteHistoryRead = 5,
		/// <summary>
		/// Пин чтения значения и Пин чтения Истории
		/// </summary>
		CurrentReadHistoryRead = 6,
		/// <summary>
		/// Пин чтения значения, записи значения и Пин чтения Истории
		/// </summary>
		CurrentReadCurrentWriteHistoryRead = 7
	}
	/// <summary>
	/// Класс ноды сервера
	/// </summary>
	[Serializable]
	public enum ServerNodeClass
	{
		/// <summary>
		/// Не указан
		/// </summary>
		Unspecified = 0,
		/// <summary>
		/// Тип object
		/// </summary>
		Object = 1,
		/// <summary>
		/// Тип variable
		/// </summary>
		Variable = 2,
		/// <summary>
		/// Тип method
		/// </summary>
		Method = 4,
		/// <summary>
		/// Тип ObjectType
		/// </summary>
		ObjectType = 8,
		/// <summary>
		/// Тип VariableType
		/// </summary>
		VariableType = 16,
		/// <summary>
		/// Тип ReferenceType
		/// </summary>
		ReferenceType = 32,
		/// <summary>
		/// Тип DataType
		/// </summary>
		DataType = 64,
		/// <summary>
		/// Тип View
		/// </summary>
		View = 128
	}
}
