using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Designer.UI.Services.Persistance;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.Designer.UI.Services
{
	/// <summary>
	/// Клас настроек сервиса применения эффекто выбора\наведения к элементам
	/// </summary>
	 [SerializationType(SerializationType.Xml, typeof(PersistItemSelectEffectServiceConfig))]
	public class ItemSelectEffectServiceConfig : BaseItemEffectServiceConfig
	{
		/// <summary>
		/// Эффект выделения
		/// </summary>
		public PersistEffect SelectionEffect;

		/// <summary>
		/// Эффект наследования для выделения
		/// </summary>
		public PersistEffect InheritParentSelectionEffect;

		/// <summary>
		/// Эффект ссылки для выделения
		/// </summary>
		public PersistEffect LinkParentSelectionEffect;

		/// <summary>
		/// Эффект логической связи для выделения
		/// </summary>
		public PersistEffect LogicParentSelectionEffect;

		/// <summary>
		/// Эффект наследования для индикации мыши
		/// </summary>
		public PersistEffect InheritParentHoverEffect;

		/// <summary>
		/// Эффект ссылки для индикации мыши
		/// </summary>
		public PersistEffect LinkParentHoverEffect;

		/// <summary>
		/// Эффект для индикации мыши
		/// </summary>
		public PersistEffect MouseHoverEffect;

		/// <summary>
		/// Эффект логической связи для индикации мыши
		/// </summary>
		public PersistEffect LogicParentHoverEffect;

		/// <summary>
		/// Эффект наследования для дочерних элементов выделения
		/// </summary>
		public PersistEffect InheritChildSelectionEffect;

		/// <summary>
		/// Эффект ссылки для дочерних элементов выделения
		/// </summary>
		public PersistEffect LinkChildSelectionEffect;

		/// <summary>
		/// Эффект логической связи для дочерних элементов выделения
		/// </summary>
		public PersistEffect LogicChildSelectionEffect;

		/// <summary>
		/// Эффект наследования для индикации мыщи в дочерних элементах
		/// </summary>
		public PersistEffect InheritChildHoverEffect;

		/// <summary>
		/// Эффект ссылки для индикации мыщи в дочерних элементах
		/// </summary>
		public PersistEffect LinkChildHoverEffect;

		/// <summary>
		/// Эффект логической связи для индикации мыщи в дочерних элементах
		/// </summary>
		public PersistEffect LogicChildHoverEffect;
	}
}
