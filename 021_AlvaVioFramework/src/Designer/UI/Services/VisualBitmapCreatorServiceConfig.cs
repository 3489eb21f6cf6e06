using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Designer.UI.Services.Persistance;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.Designer.UI.Services
{
	/// <summary>
	/// Сервис конфигурации создания превью визуального элемента
	/// </summary>
	[SerializationType(SerializationType.Xml, typeof(PersistVisualBitmapCreatorServiceConfig))]
	public class VisualBitmapCreatorServiceConfig : ItemServiceConfig
	{
	}
}
