using System;
using AlvaVio.Framework.Core.DataModel.Types;
using SelbeLia.Resources.Localization;

namespace AlvaVio.Framework.Core.DataModel.Instances
{
	/// <summary>
	/// Уведомление об изменении содержимого проекта (записывается в историю действий)
	/// </summary>
	public class NotifyProjectChangeEventArgs : EventArgs
	{
		public NotifyProjectChangeEventArgs(NotifyProjectChangeAction action)
		{
			Action = action;
		}

		public NotifyProjectChangeAction Action { get; private set; }

		public override string ToString()
		{
			return SelbeLiaLocalizedResourcesEnumConverter.GetDisplayValue(Action);
		}
	}

	/// <summary>
	/// Элемент добавлен или удален
	/// </summary>
	public class NotifyProjectItemChangeEventArgs : NotifyProjectChangeEventArgs
	{
		public NotifyProjectItemChangeEventArgs(NotifyProjectChangeAction action, ItemInstance item) : base(action)
		{
			Item = item;
		}

		public ItemInstance Item { get; private set; }

		public override string ToString()
		{
			return base.ToString() + " : " + Item;
		}
	}

	/// <summary>
	/// Изменен тип элемента
	/// </summary>
	public class NotifyProjectItemTypeChangeEventArgs : NotifyProjectItemChangeEventArgs
	{
		public NotifyProjectItemTypeChangeEventArgs(NotifyProjectChangeAction action, ItemInstance item, ItemType oldItemType) : base(action, item)
		{
			OldItemType = oldItemType;
		}

		public ItemType OldItemType { get; private set; }
	}

	/// <summary>
	/// Изменено значение свойства элемента
	/// </summary>
	public class NotifyProjectItemPropertyChangeEventArgs : NotifyProjectChangeEventArgs
	{
		public NotifyProjectItemPropertyChangeEventArgs(NotifyProjectChangeAction action, PropertyInstance property, object oldValue) : base(action)
		{
			Property = property;
			OldValue = oldValue;
		}

		public PropertyInstance Property { get; private set; }

		public object OldValue { get; private set; }

		public override string ToString()
		{
			return base.ToString() + " : " + Property;
		}
	}

	/// <summary>
	/// Установлено или разорвано отношение
	/// </summary>
	public class NotifyProjectLinkChangeEventArgs : NotifyProjectChangeEventArgs
	{
		public NotifyProjectLinkChangeEventArgs(NotifyProjectChangeAction action, LinkType linkType, ItemInstance source, ItemInstance target) : base(action)
		{
			LinkType = linkType;
			Source = source;
			Target = target;
		}

		public LinkType LinkType { get; private set; }

		public ItemInstance Source { get; private set; }

		public ItemInstance Target { get; private set; }

		public override string ToString()
		{
			return base.ToString() + " : " + Source + " " + LinkType + " " + Target;
		}
	}

	/// <summary>
	/// Уведомление о событии проекта (создание, загрузка, сохранение ...)
	/// </summary>
	public class NotifyProjectEventEventArgs : EventArgs
	{
		public NotifyProjectEventEventArgs(NotifyProjectAction action)
		{
			Action = action;
		}

		public NotifyProjectEventEventArgs(ItemInstance item, NotifyProjectAction action) : this(action)
		{
			Item = item;
		}

		public NotifyProjectAction Action { get; private set; }

		/// <summary>
		/// Элемент, к которому относится событие
		/// </summary>
		public ItemInstance Item { get; private set; }

		public override string ToString()
		{
			return Action.ToString();
		}
	}
}
