using AlvaVio.Framework.Core.Services.Base.Persistance;
using System.ComponentModel;
using System.Xml.Serialization;

namespace AlvaVio.Framework.Designer.UI.Services.Persistance
{
	/// <summary>
	/// Клас настроек сервиса применения эффектов выбора\наведения к элементам
	/// </summary>
	[XmlRoot("ItemSelectEffectService")]
	public class PersistItemSelectEffectServiceConfig : PersistBaseItemEffectServiceConfig
	{
		/// <summary>
		/// Эффект выделения
		/// </summary>
		[DisplayName("Эффект выделения")]
		public PersistEffect SelectionEffect { get; set; }

		/// <summary>
		/// Эффект наследования для выделения
		/// </summary>
		[DisplayName("Эффект наследования для выделения")]
		public PersistEffect InheritParentSelectionEffect { get; set; }

		/// <summary>
		/// Эффект ссылки для выделения
		/// </summary>
		[DisplayName("Эффект ссылки для выделения")]
		public PersistEffect LinkParentSelectionEffect { get; set; }

		/// <summary>
		/// Эффект логической связи для выделения
		/// </summary>
		[DisplayName("Эффект логической связи для выделения")]
		public PersistEffect LogicParentSelectionEffect { get; set; }

		/// <summary>
		/// Эффект наследования для индикации мыши
		/// </summary>
		[DisplayName("Эффект наследования для мыши")]
		public PersistEffect InheritParentHoverEffect { get; set; }

		/// <summary>
		/// Эффект ссылки для индикации мыши
		/// </summary>
		[DisplayName("Эффект ссылки для мыши")]
		public PersistEffect LinkParentHoverEffect { get; set; }

		/// <summary>
		/// Эффект логической связи для индикации мыши
		/// </summary>
		[DisplayName("Эффект логической связи для мыши")]
		public PersistEffect LogicParentHoverEffect { get; set; }

		/// <summary>
		/// Эффект для индикации мыши
		/// </summary>
		[DisplayName("Эффект мыши")]
		public PersistEffect MouseHoverEffect { get; set; }

		/// <summary>
		/// Эффект наследования для дочерних элементов выделения
		/// </summary>
		[DisplayName("Эффект наследования для выделения")]
		public PersistEffect InheritChildSelectionEffect { get; set; }

		/// <summary>
		/// Эффект ссылки для дочерних элементов выделения
		/// </summary>
		[DisplayName("Эффект ссылки для выделения")]
		public PersistEffect LinkChildSelectionEffect { get; set; }

		/// <summary>
		/// Эффект логической связи для дочерних элементов
		/// </summary>
		[DisplayName("Эффект логической связи для выделения")]
		public PersistEffect LogicChildSelectionEffect { get; set; }

		/// <summary>
		/// Эффект наследования для индикации мыщи в дочерних элементах
		/// </summary>
		[DisplayName("Эффект наследования для мыши")]
		public PersistEffect InheritChildHoverEffect { get; set; }

		/// <summary>
		/// Эффект ссылки для индикации мыщи в дочерних элементах
		/// </summary>
		[DisplayName("Эффект ссылки для мыши")]
		public PersistEffect LinkChildHoverEffect { get; set; }

		/// <summary>
		/// Эффект логической связи для индикации мыщи в дочерних элементах
		/// </summary>
		[DisplayName("Эффект логической связи для мыши")]
		public PersistEffect LogicChildHoverEffect { get; set; }

		/// <summary>
		/// Copies every effect, including the inherited Effects list, onto the runtime config. Each
		/// new property needs a line here or it will be lost on load.
		/// </summary>
		public override void RestoreObject(object obj, object context)
		{
			// The base call has to run first, because it fills the Effects array that both config
			// types share.
			base.RestoreObject(obj, context);
			// The cast throws if this persisted type is bound to any class other than
			// ItemSelectEffectServiceConfig.
			var config = (ItemSelectEffectServiceConfig)obj;
			// Only the PersistEffect references are copied and shared. The actual effects resolve
			// later, when each Effect is first read.
			config.SelectionEffect = this.SelectionEffect;
			config.InheritParentSelectionEffect = this.InheritParentSelectionEffect;
			config.LinkParentSelectionEffect = this.LinkParentSelectionEffect;
			config.LogicParentSelectionEffect = this.LogicParentSelectionEffect;
			config.InheritParentHoverEffect = this.InheritParentHoverEffect;
			config.LogicParentHoverEffect = this.LogicParentHoverEffect;
			config.LinkParentHoverEffect = this.LinkParentHoverEffect;
			config.InheritChildSelectionEffect = this.InheritChildSelectionEffect;
			config.LinkChildSelectionEffect = this.LinkChildSelectionEffect;
			config.LogicChildSelectionEffect = this.LogicChildSelectionEffect;
			config.InheritChildHoverEffect = this.InheritChildHoverEffect;
			config.LogicChildHoverEffect = this.LogicChildHoverEffect;
			config.LinkChildHoverEffect = this.LinkChildHoverEffect;
			// Properties that are missing from the XML arrive here as null, and each one stays
			// null on the runtime config.
			config.MouseHoverEffect = this.MouseHoverEffect;
		}
	}
}
