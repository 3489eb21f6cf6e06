using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item.Persistance;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.Core.Services.Item
{
	/// <summary>
	/// Базовый класс конфигурации сервиса элемента
	/// </summary>
	[SerializationType(SerializationType.Xml, typeof(PersistItemServiceConfig))]
	public class ItemServiceConfig : ServiceBaseConfig
	{
	}
}
