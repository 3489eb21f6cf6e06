using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Library.Persistence;
using SelbeLia.Scheme.Services.ValueType.Persistance;

namespace SelbeLia.Scheme.Services.ValueType
{
	/// <summary>
	/// Конфигурация сервиса для проектирования поведения параметра, 
	/// с задачей вызова метода скрипта
	/// </summary>
    [SerializationTypeAttribute(SerializationType.Xml, typeof(PersistCallMethodServiceConfig))]
	public class CallMethodServiceConfig : ItemServiceConfig
	{
		/// <summary>
		/// Defaults to false whenever nothing sets it.
		/// </summary>
		public bool ShowStandartTypes;
	}
}
