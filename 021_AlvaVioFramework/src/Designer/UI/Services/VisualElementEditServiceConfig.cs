using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Designer.UI.Services.Persistance;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.Designer.UI.Services
{
	/// <summary>
	/// Конфигурация сервиса редактирования визуального элемента
	/// </summary>
	[SerializationType(SerializationType.Xml, typeof(PersistVisualElementEditServiceConfig))]
	public class VisualElementEditServiceConfig : ItemServiceConfig
	{
	}
}
