using global::System.Collections.Generic;
using AlvaVio.Framework.Core.DataModel.Instances;

namespace AlvaVio.Framework.Core.Services.System
{
	/// <summary>
	/// Учет живых экземпляров (проектов, элементов, свойств, визуальных представлений) для поиска утечек памяти.
	/// Работает, когда добавлен в системные сервисы.
	/// </summary>
	public class MemoryService
	{
		/// <summary>
		/// Учитывать все элементы проекта (RegisterAllItemInstance)
		/// </summary>
		public static bool EnableCheckLeaks;

		public static bool EnableMemoryLog;

		private readonly HashSet<InstanceBase> _instances = new HashSet<InstanceBase>();
		private readonly HashSet<ItemInstance> _allItems = new HashSet<ItemInstance>();

		/// <summary>
		/// Проект, в котором ведется учет
		/// </summary>
		public ProjectInstance Project { get; set; }

		/// <summary>
		/// Зарегистрированные и не освобожденные экземпляры
		/// </summary>
		public InstanceBase[] LiveInstances
		{
			get { lock (_instances) return new List<InstanceBase>(_instances).ToArray(); }
		}

		public ItemInstance[] AllItems
		{
			get { lock (_allItems) return new List<ItemInstance>(_allItems).ToArray(); }
		}

		private void Register(InstanceBase instance)
		{
			lock (_instances)
				_instances.Add(instance);
		}

		private void Unregister(InstanceBase instance)
		{
			lock (_instances)
				_instances.Remove(instance);
		}

		public void RegisterProjectInstance(ProjectInstance instance) { Register(instance); }

		public void UnregisterProjectInstance(ProjectInstance instance) { Unregister(instance); }

		public void RegisterItemInstance(ItemInstance instance) { Register(instance); }

		public void UnregisterItemInstance(ItemInstance instance) { Unregister(instance); }

		public void RegisterPropertyInstance(PropertyInstance instance) { Register(instance); }

		public void UnregisterPropertyInstance(PropertyInstance instance) { Unregister(instance); }

		public void RegisterVisualInstance(VisualInstance instance) { Register(instance); }

		public void UnregisterVisualInstance(VisualInstance instance) { Unregister(instance); }

		public void RegisterAllItemInstance(ItemInstance instance)
		{
			lock (_allItems)
				_allItems.Add(instance);
		}

		public void UnregisterAllItemInstance(ItemInstance instance)
		{
			lock (_allItems)
				_allItems.Remove(instance);
		}
	}
}
