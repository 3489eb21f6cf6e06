using System;
using System.Collections.Generic;

namespace AlvaVio.Framework.Core.DataModel.Instances
{
	/// <summary>
	/// Список элементов проекта
	/// </summary>
	public class ItemInstanceCollection : List<ItemInstance>
	{
		public ItemInstanceCollection()
		{
		}

		public ItemInstanceCollection(IEnumerable<ItemInstance> items) : base(items)
		{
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
