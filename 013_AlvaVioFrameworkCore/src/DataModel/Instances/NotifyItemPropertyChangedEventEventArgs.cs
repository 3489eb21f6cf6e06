using AlvaVio.Framework.Core.DataModel.Types;

namespace AlvaVio.Framework.Core.DataModel.Instances
{
	/// <summary>
	/// Уведомление об изменении свойства элемента
	/// </summary>
	public class NotifyItemPropertyChangedEventEventArgs : NotifyItemEventEventArgs
	{
		public NotifyItemPropertyChangedEventEventArgs(ItemInstance item, NotifyItemPropertyChangedAction action, PropertyType propertyType, object oldValue, object newValue)
		{
			Item = item;
			Action = action;
			PropertyType = propertyType;
			OldValue = oldValue;
			NewValue = newValue;
		}

		public ItemInstance Item { get; private set; }

		public NotifyItemPropertyChangedAction Action { get; private set; }

		public PropertyType PropertyType { get; private set; }

		public object OldValue { get; private set; }

		public object NewValue { get; private set; }

		public override string ToString()
		{
			return Item + "." + PropertyType + " = " + NewValue;
		}
	}
}
