using AlvaVio.Framework.Core.Services.Item.ItemsManagement;
using AlvaVio.Framework.Designer.UI.Services.Persistance;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.Designer.UI.Services
{
	/// <summary>
	/// Конфигурация сервиса для создания презентера элеменов, выстроенных в дерево (подразумевает расширение)
	/// </summary>
	[SerializationType( SerializationType.Xml, typeof( PersistTreeViewPresenterServiceConfig ) )]
	public class TreeViewPresenterServiceConfig : ConditionsConfig
	{
		/// <summary>
		/// Имя панели фильтрации
		/// </summary>
		public string FilterPanelType { get; set; }

		/// <summary>
		/// Признак использования простого представления дерева
		/// </summary>
		public bool UseSimpleMode { get; set; }
	}
}
