using AlvaVio.Framework.Designer.UI.Services.Persistance;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.Designer.UI.Services
{
	/// <summary>
	/// Конфигурация сервиса фокусировки элемента
	/// </summary>
	[SerializationType(SerializationType.Xml, typeof(PersistItemFocusServiceConfig))]
	public class ItemFocusServiceConfig : ItemServiceConfig
	{
	}
}
