using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.UI.Services.Visual.Document.Persistance;
using AlvaVio.Library.Persistence;

namespace SelbeLia.Scheme.Services
{
	/// <summary>
	/// Конфигурация сервиса перемещения элемента мышью (TransformService)
	/// </summary>
	[SerializationType(SerializationType.Xml, typeof(PersistTransformServiceConfig))]
	public class TransformServiceConfig : ItemServiceConfig
	{
		/// <summary>
		/// Сервис отключен: обработчики мыши не подключаются
		/// </summary>
		public bool Disabled;
	}

	/// <summary>
	/// Конфигурация сервиса перетаскивания за тело (SelfDragService)
	/// </summary>
	[SerializationType(SerializationType.Xml, typeof(PersistSelfDragServiceConfig))]
	public class SelfDragServiceConfig : ItemServiceConfig
	{
	}

	/// <summary>
	/// Конфигурация сервиса привязки элементов к сетке (SnapToGridService)
	/// </summary>
	[SerializationType(SerializationType.Xml, typeof(PersistSnapToGridServiceConfig))]
	public class SnapToGridServiceConfig : ItemServiceConfig
	{
	}
}
