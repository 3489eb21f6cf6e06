using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Designer.UI.Services.Persistance;
using AlvaVio.Library.Persistence;
using System.Windows;
using System.Windows.Media.Effects;

namespace AlvaVio.Framework.Designer.UI.Services
{
	/// <summary>
	/// Клас настроек сервиса применения эффектов к элементам
	/// </summary>
	[SerializationType(SerializationType.Xml, typeof(PersistBaseItemEffectServiceConfig))]
	public class BaseItemEffectServiceConfig : ItemServiceConfig
	{
		/// <summary>
		/// Коллекция эффектов
		/// </summary>
		public PersistEffect[] Effects;
	}
}
