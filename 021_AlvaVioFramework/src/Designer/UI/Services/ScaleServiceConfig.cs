using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Designer.UI.Services.Persistance;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.Designer.UI.Services
{
	/// <summary>
	/// Конфигурация сервиса, позволяющего панели приближения перемещаться в режиме свободного скроллинга
	/// </summary>
	[SerializationType( SerializationType.Xml, typeof( PersistScaleServiceConfig ) )]
	public class ScaleServiceConfig : ItemServiceConfig
	{
		/// <summary>
		/// Запрет масштабирования
		/// </summary>
		public bool DenyScale;
	}
}
