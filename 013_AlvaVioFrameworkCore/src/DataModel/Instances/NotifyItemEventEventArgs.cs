using System;
using System.Collections.Generic;

namespace AlvaVio.Framework.Core.DataModel.Instances
{
	/// <summary>
	/// Базовый класс уведомлений об изменении элементов проекта
	/// </summary>
	public class NotifyItemEventEventArgs : EventArgs
	{
		/// <summary>
		/// Изменение записывается в историю действий (undo/redo)
		/// </summary>
		public bool IsRecordedAction { get; set; }

		/// <summary>
		/// Элемент, в контексте которого записывается действие
		/// </summary>
		public ItemInstance RecordedActionContext { get; set; }

		public ISet<ItemInstance> RecordedActionContextItems { get; set; }

		public NotifyItemEventFlags Flags { get; set; }

		/// <summary>
		/// Обработчик отменил изменение
		/// </summary>
		public bool Cancel { get; set; }

		/// <summary>
		/// Изменение записывается в историю, и item входит в область записываемого действия:
		/// в RecordedActionContextItems, а без них - в ветвь RecordedActionContext
		/// </summary>
		public bool IsRecordedActionInScope(ItemInstance item)
		{
			if (!IsRecordedAction)
				return false;
			if (RecordedActionContextItems != null)
				return RecordedActionContextItems.Contains(item);
			if (RecordedActionContext == null)
				return true;
			for (var current = item; current != null; current = current.Parent)
				if (current == RecordedActionContext)
					return true;
			return false;
		}
	}
}
