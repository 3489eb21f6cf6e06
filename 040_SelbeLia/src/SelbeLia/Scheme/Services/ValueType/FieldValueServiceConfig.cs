using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Library.Persistence;
using SelbeLia.Scheme.Services.ValueType.Persistance;

namespace SelbeLia.Scheme.Services.ValueType
{
	/// <summary>
	/// Конфигурация сервиса для проектирования поведения параметра, 
	/// с задачей присвоения его значения полю класса
	/// </summary>
    [SerializationTypeAttribute(SerializationType.Xml, typeof(PersistFieldValueServiceConfig))]
	public class FieldValueServiceConfig : ItemServiceConfig
	{
		/// <summary>
		/// Filled from the persisted attribute only when that attribute is present, and otherwise
		/// keeps its current value.
		/// </summary>
		public bool ShowStandartTypes;
	}
}
