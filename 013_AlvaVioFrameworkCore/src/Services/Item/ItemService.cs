using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Base;

namespace AlvaVio.Framework.Core.Services.Item
{
	/// <summary>
	/// Базовый класс сервиса элемента проекта
	/// </summary>
	[ServiceDefinition(typeof(ItemServiceConfig))]
	public class ItemService : ServiceBase
	{
		protected internal ItemInstance _itemInstance;

		protected override void OnSetInstance(InstanceBase value)
		{
			_itemInstance = value as ItemInstance;
		}

		/// <summary>
		/// Элемент, которому принадлежит сервис
		/// </summary>
		public ItemInstance ItemInstance
		{
			get { return (ItemInstance)Instance; }
		}

		/// <summary>
		/// Проект элемента
		/// </summary>
		public ProjectInstance ProjectInstance
		{
			get { return ItemInstance == null ? null : ItemInstance.ProjectInstance; }
		}

		public ItemServiceConfig Config
		{
			get { return (ItemServiceConfig)ServiceConfig; }
		}
	}
}
