/*
 * Event data naming the visual instance that re-raised an item change, together with the change
 * action taken from that item.
 */
namespace AlvaVio.Framework.Core.DataModel.Instances
{
	public class NotifyVisualItemChangedEventEventArgs : NotifyItemEventEventArgs
	{
		public VisualInstance VisualItem { get; protected set; }

		public NotifyVisualItemChangedEventEventArgs(VisualInstance item, NotifyItemChangedAction action)
		{
			VisualItem = item;
			Action = action;
		}

		public NotifyItemChangedAction Action { get; protected set; }
	}
}
