using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace AlvaVio.Framework.Core.DataModel.Instances
{
	/// <summary>
	/// Список элементов проекта
	/// </summary>
	public class ItemInstanceCollection : List<ItemInstance>, INotifyCollectionChanged
	{
		/// <summary>
		/// Изменение списка дочерних элементов (его поднимает ItemsManagementService)
		/// </summary>
		public event NotifyCollectionChangedEventHandler CollectionChanged;

		internal void RaiseCollectionChanged(NotifyCollectionChangedEventArgs e)
		{
			CollectionChanged?.Invoke(this, e);
		}

		/// <summary>
		/// Оповестить о полном обновлении списка
		/// </summary>
		public void ResetCollection()
		{
			RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
		}

		public ItemInstanceCollection()
		{
		}

		public ItemInstanceCollection(IEnumerable<ItemInstance> items) : base(items)
		{
		}

		/// <summary>
		/// Элементы типа type (strictCompare - только этого типа, иначе и его наследников)
		/// </summary>
		public ItemInstanceCollection OfType(Types.ItemType type, bool strictCompare)
		{
			return new ItemInstanceCollection(FindAll(item => strictCompare ? item.ItemType == type : item.ItemType.Is(type)));
		}

		/// <summary>
		/// Сортировка по ключу
		/// </summary>
		public void Sort<TKey>(Func<ItemInstance, TKey> keySelector)
		{
			var comparer = Comparer<TKey>.Default;
			Sort((a, b) => comparer.Compare(keySelector(a), keySelector(b)));
		}
	}
}
