using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Designer.UI.Services.Persistance;
using AlvaVio.Framework.UI.Services;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.Designer.UI.Services
{
	/// <summary>
	/// Конфигурация сервиса контекстного меню
	/// </summary>
	[SerializationType( SerializationType.Xml, typeof( PersistContextMenuServiceConfig ) )]
	public class ContextMenuServiceConfig : ItemServiceConfig
	{
		/// <summary>
		/// Положение сервиса в инстансе
		/// </summary>
		public MenuSource MenuSource = MenuSource.VisualAndData;

		/// <summary>
		/// Положение сервиса в инстансе для контекстного меню редактора
		/// </summary>
		public MenuSource EditorMenuSource = MenuSource.VisualAndData;

		/// <summary>
		/// Показывать команды выделения, когда выделен только сам редактируемый элемент
		/// </summary>
		public bool ShowEditorSelectionMenu;

		/// <summary>
		/// Отключить контекстное меню
		/// </summary>
		public bool Disable;

		/// <summary>
		/// Не добавлять команды проекта в меню выделения
		/// </summary>
		public bool DisableProjectForSelection;
	}
}
