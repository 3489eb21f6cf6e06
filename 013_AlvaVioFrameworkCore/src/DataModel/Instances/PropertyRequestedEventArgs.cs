/*
 * Event data for a request for one property of an item. Handlers receive the item, the property
 * type and which attribute of its definition is asked for. They answer through SetValue, which
 * records a value with a weight, a source item, tags, a service name and a stop flag.
 * PropertyValueWeights holds a top weight constant. DenyCacheTag is a shared marker object, and
 * DenyCacheTagArr is a one-element array holding it, ready to pass as the tags argument.
 */
using System;
using AlvaVio.Framework.Core.DataModel.Types;

namespace AlvaVio.Framework.Core.DataModel.Instances
{
	public class PropertyValueWeights
	{
		public const int Max = 150;
	}

	public class PropertyRequestedEventArgs : EventArgs
	{
		public static readonly object DenyCacheTag = new object();
		public static readonly object[] DenyCacheTagArr = new object[] { DenyCacheTag };

		public readonly PropertyType PropertyType;
		public readonly PropertyDefAttribute PropertyDefAttribute;

		private readonly ItemInstance _item;
		private object _value;
		private int _valueWeight;
		private object[] _tags;
		private ItemInstance _sourceItem;
		private string _serviceName;
		private bool _stopProcessing;

		public PropertyRequestedEventArgs(ItemInstance item, PropertyType propertyType,
			PropertyDefAttribute propertyDefAttribute = PropertyDefAttribute.Value)
		{
			_item = item;
			PropertyType = propertyType;
			PropertyDefAttribute = propertyDefAttribute;
		}

		public ItemInstance Item { get { return _item; } }
		public object Value { get { return _value; } }
		public int ValueWeight { get { return _valueWeight; } }
		public object[] Tags { get { return _tags; } }
		public ItemInstance SourceItem { get { return _sourceItem; } }
		public string ServiceName { get { return _serviceName; } }
		public bool StopProcessing { get { return _stopProcessing; } }

		/// <summary>
		/// Each call overwrites every field, so an optional argument left out is reset to null or
		/// false rather than kept from an earlier call. A later call replaces an earlier answer
		/// whatever the weights are.
		/// </summary>
		public void SetValue(object value, int valueWeight, ItemInstance sourceItem = null,
			object[] tags = null, string serviceName = null, bool stopProcessing = false)
		{
			_value = value;
			_valueWeight = valueWeight;
			_sourceItem = sourceItem;
			_tags = tags;
			_serviceName = serviceName;
			_stopProcessing = stopProcessing;
		}
	}
}
