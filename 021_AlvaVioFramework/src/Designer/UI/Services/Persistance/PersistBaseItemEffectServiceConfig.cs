/*
 * Persisted XML form of the item-effect service settings. The Effects list is read from Effect
 * elements, and RestoreObject copies it onto a BaseItemEffectServiceConfig.
 */
using AlvaVio.Framework.Core.Services.Base.Persistance;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media.Effects;
using System.Xml.Serialization;
using System.ComponentModel;

namespace AlvaVio.Framework.Designer.UI.Services.Persistance
{
	/// <summary>
	/// Клас настроек сервиса применения эффектов к элементам
	/// </summary>
	[XmlRoot("ItemEffectService")]
	public class PersistBaseItemEffectServiceConfig : PersistServiceBaseConfig
	{
		/// <summary>
		/// Коллекция эффектов
		/// </summary>
		[XmlArray]
		[XmlArrayItem("Effect")]
		[DisplayName("Эффекты")]
		public List<PersistEffect> Effects { get; set; }

		public override void RestoreObject(object obj, object context)
		{
			// Base fields are restored first. obj must be a BaseItemEffectServiceConfig, or the
			// cast throws; the list is copied into a new array.
			base.RestoreObject(obj, context);
			var config = (BaseItemEffectServiceConfig)obj;
			config.Effects = this.Effects.ToArray();
		}
	}
}
