using AlvaVio.Framework.Core.Services.Item.ItemsManagement;
using AlvaVio.Framework.Designer.UI.Services.Persistance;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.Designer.UI.Services
{
	/// <summary>
	/// Конфигурация сервиса для создания презентера элеменов, выстроенных в список (не подразумевает расширение)
	/// </summary>
	[SerializationType( SerializationType.Xml, typeof( PersistListPresenterServiceConfig ) )]
	public class ListPresenterServiceConfig : ConditionsConfig
	{
	}
}
