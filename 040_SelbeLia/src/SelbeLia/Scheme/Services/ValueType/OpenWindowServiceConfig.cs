using AlvaVio.Framework.Core.Services.Item;
using SelbeLia.Scheme.Services.ValueType.Persistance;
using AlvaVio.Library.Persistence;

namespace SelbeLia.Scheme.Services.ValueType
{
	/// <summary>
	/// Конфигурация сервиса для проектирования поведения параметра, 
	/// с задачей открытия указанного окна
	/// </summary>
    [SerializationTypeAttribute(SerializationType.Xml, typeof(PersistOpenWindowServiceConfig))]
	public class OpenWindowServiceConfig: ItemServiceConfig
	{
	}
}
