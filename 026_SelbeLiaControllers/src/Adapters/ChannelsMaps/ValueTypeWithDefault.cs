using System;
using System.ComponentModel;
using System.Security.Cryptography;
using System.ComponentModel.DataAnnotations;
using global::Controllers.Properties;
using SelbeLia.Resources.Localization;


namespace SelbeLia.Controllers.Adapters.ChannelsMaps
{
	using Resources = global::Controllers.Properties.Resources;

	/// <summary>
	/// Тип данных Modbus
	/// </summary>
	[TypeConverter(typeof(SelbeLiaLocalizedResourcesEnumConverter))]
	public enum ValueTypeWithDefault: Byte
	{
		/// <summary>
		/// Целый
		/// </summary>
		[Display(ResourceType = typeof(Resources), Name = "ModbusValueType_Целый")]
		Int16 = 0,
		/// <summary>
		/// Логический
		/// </summary>
		[Display(ResourceType = typeof(Resources), Name = "ModbusValueType_Логический")]
		Bool = 1,
		/// <summary>
		/// Вещественный
		/// </summary>
		[Display(ResourceType = typeof(Resources), Name = "ModbusValueType_Вещественный")]
		Float = 2,
		/// <summary>
		/// Беззнаковый целый
		/// </summary>
		[Display(ResourceType = typeof(Resources), Name = "ModbusValueType_БеззнаковыйЦелый")]
		UInt16 = 3,
		/// <summary>
		/// Целый 4 байта
		/// </summary>
		[Display(ResourceType = typeof(Resources), Name = "ModbusValueType_Целый4Байта")]
		Int32 = 4,
		/// <summary>
		/// Беззнаковый целый 4 байта
		/// </summary>
		[Display(ResourceType = typeof(Resources), Name = "ModbusValueType_БеззнаковыйЦелый4Байта")]
		UInt32 = 5,
		/// <summary>
		/// Вещественный 8 байт
		/// </summary>
		[Display(ResourceType = typeof(Resources), Name = "ModbusValueType_Вещественный8Байт")]
		Double = 6,
		/// <summary>
		/// По умолчанию
		/// </summary>
		[Display(ResourceType = typeof(Resources), Name = "ModbusValueType_ПоУмолчанию")]
		Default = 7,
	}
}
