namespace AlvaVio.Framework.Core.DataModel.Instances
{
	/// <summary>
	/// Уведомление об изменении состояния элемента (создание, удаление, загрузка ...)
	/// </summary>
	public class NotifyItemChangedEventEventArgs : NotifyItemEventEventArgs
	{
		public NotifyItemChangedEventEventArgs(ItemInstance item, NotifyItemChangedAction action)
		{
			Item = item;
			Action = action;
		}

		public ItemInstance Item { get; protected set; }

		public NotifyItemChangedAction Action { get; protected set; }

		/// <summary>
		/// Дополнительный параметр уведомления
		/// </summary>
		public object Parameter { get; set; }

		public override string ToString()
		{
			return Action + " " + Item;
		}
	}

	/// <summary>
	/// Уведомление о смене типа элемента
	/// </summary>
	public class NotifyItemTypeChangedEventEventArgs : NotifyItemChangedEventEventArgs
	{
		public NotifyItemTypeChangedEventEventArgs(ItemInstance item, Types.ItemType oldType)
			: base(item, NotifyItemChangedAction.TypeChanged)
		{
			OldType = oldType;
		}

		public Types.ItemType OldType { get; private set; }
	}
}

namespace AlvaVio.Framework.Core.DataModel.Instances
{
	/// <summary>
	/// Уведомление о загрузке элемента (Action = Load) с причиной загрузки
	/// </summary>
	public class NotifyLoadItemChangedEventEventArgs : NotifyItemChangedEventEventArgs
	{
		public NotifyLoadItemChangedEventEventArgs(ItemInstance item, NotifyLoadItemReason reason)
			: base(item, NotifyItemChangedAction.Load)
		{
			Reason = reason;
		}

		public NotifyLoadItemReason Reason { get; private set; }

		/// <summary>
		/// Элемент, в контексте которого загружен элемент (источник копии, предок)
		/// </summary>
		public ItemInstance ContextItem { get; set; }
	}
}
