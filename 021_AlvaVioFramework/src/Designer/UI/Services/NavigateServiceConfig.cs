/*
 * Declares the navigation service settings, stored as XML through the PersistNavigateServiceConfig
 * mapping, which add one flag to the common item service settings.
 */
using AlvaVio.Framework.Designer.UI.Services.Persistance;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.Designer.UI.Services
{
	/// <summary>
	/// Навигационный сервис для Диздок-Окна
	/// </summary>
	[SerializationType(SerializationType.Xml, typeof(PersistNavigateServiceConfig))]
	public class NavigateServiceConfig : ItemServiceConfig
	{
		/// <summary>
		/// A plain public field, not a property, so it defaults to false until something sets it.
		/// </summary>
		public bool LeftScroll;
	}
}
