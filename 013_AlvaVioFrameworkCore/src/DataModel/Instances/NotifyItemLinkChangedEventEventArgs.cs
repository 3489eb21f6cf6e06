using AlvaVio.Framework.Core.DataModel.Types;

namespace AlvaVio.Framework.Core.DataModel.Instances
{
	/// <summary>
	/// Уведомление об изменении отношения элемента
	/// </summary>
	public class NotifyItemLinkChangedEventEventArgs : NotifyItemEventEventArgs
	{
		public NotifyItemLinkChangedEventEventArgs(ItemInstance item, NotifyItemLinkChangedAction action, LinkType linkType, LinkDirection direction, ItemInstance otherItem)
		{
			Item = item;
			Action = action;
			LinkType = linkType;
			Direction = direction;
			OtherItem = otherItem;
		}

		public ItemInstance Item { get; private set; }

		public NotifyItemLinkChangedAction Action { get; set; }

		public LinkType LinkType { get; private set; }

		public LinkDirection Direction { get; private set; }

		public ItemInstance OtherItem { get; private set; }

		/// <summary>
		/// Элемент, изменивший отношение
		/// </summary>
		public ItemInstance ChangedItem { get; set; }

		public ItemInstance ChangedOtherItem { get; set; }

		public bool IgnoreContextPanelNotification { get; set; }

		public override string ToString()
		{
			return Action + " " + Item + " " + LinkType + " " + Direction + " " + OtherItem;
		}
	}
}
