/*
 * Exposes one property type of an item as a descriptor that reads through the item's property API
 * and writes and resets inside undo/redo transactions. The component can be the merged properties
 * object, which resolves to its service's item, or an ItemInstance directly. In explicit mode,
 * used for the localized copies, a read returns the value of the property found on the item or
 * null, and the flag is also passed on to SetProperty. The converter and editor are created from
 * the property type's services, falling back to the base implementation when none is available.
 */
using System;
using System.ComponentModel;

using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using AlvaVio.Library;
using AlvaVio.Library.Types;

namespace AlvaVio.Framework.Core.Services.Item.PropertiesSet
{
	class ItemPropertiesSetPropertyDescriptor : BasePropertyDescriptor
	{
		private readonly PropertyType _propType;
		private readonly bool _explicitProperty;
        private readonly bool _readOnly;

		public event EventHandler OnChanged;

        private void InvokeOnChanged()
        {
            EventHandler eh = OnChanged;
            if (eh != null) eh(this, EventArgs.Empty);
        }

        /// <summary>
        /// Handlers are kept on one event no matter which component is passed, so a change raised
        /// for any component reaches all of them.
        /// </summary>
        public override void AddValueChanged(object component, EventHandler handler)
        {
            OnChanged += handler;
        }

        public override void RemoveValueChanged(object component, EventHandler handler)
        {
            OnChanged -= handler;
        }

        protected override void OnValueChanged(object component, EventArgs e)
        {
            InvokeOnChanged();
        }

        public override bool SupportsChangeEvents
        {
            get
            {
                return true;
            }
        }

        public ItemPropertiesSetPropertyDescriptor(PropertyType propType, bool? readOnly)
			: base(typeof(ItemPropertiesSetPropertiesObject), propType.TypeName, propType.ValueType, string.IsNullOrEmpty(propType.CategoryName) ? new Attribute[0] : new Attribute[] { new CategoryAttribute(propType.CategoryName) }, propType.DisplayName)
		{
			_propType = propType;
            // A null readOnly falls back to the property type's own ReadOnly flag.
            _readOnly = readOnly.HasValue ? readOnly.Value : propType.ReadOnly;
		}
		
		/// <summary>
		/// Used for rows whose name, display name or category differ from the property type's own.
		/// </summary>
		public ItemPropertiesSetPropertyDescriptor(PropertyType propType, bool? readOnly, string name, string displayName, string categoryName, bool explicitProperty)
			: base(typeof(ItemPropertiesSetPropertiesObject), name, propType.ValueType, new Attribute[] { new CategoryAttribute(categoryName) }, displayName)
		{
			_propType = propType;
			_explicitProperty = explicitProperty;
            _readOnly = readOnly.HasValue ? readOnly.Value : propType.ReadOnly;
		}

		/// <summary>
		/// Any other component type yields null.
		/// </summary>
		private static ItemInstance UnwrapComponent(object component)
		{
			var propObj = component as ItemPropertiesSetPropertiesObject;
			if (propObj != null)
				return propObj.Service.ItemInstance;

			return component as ItemInstance;
		}

		public override object GetValue(object component)
		{
			var item = UnwrapComponent(component);
			if (_explicitProperty)
			{
				var prop = item.FindProperty(_propType, false);
				if (prop != null)
					return prop.Value;
				return null;
			}

			if (item == null) 
				return null;
            return item.GetPropertyValue(_propType);
		}

		public override void SetValue(object component, object value)
		{
			var item = UnwrapComponent(component);
			// The previous value is read first only to describe the change in the transaction
			// name.
			object prevValue = GetValue(component);
			
			// Wrapping the write in a transaction makes it a single undoable step; Commit is
			// reached only if SetProperty returns normally.
			using (Transaction tr = item.ActionManager.CreateTransaction(String.Format("{0}. {1} = {2}, Предыдущее={3}", item.DisplayName, _propType.DisplayName, value, prevValue)))
			{
				item.SetProperty(_propType, value, true, _explicitProperty, false);
				tr.Commit();
			}
		}

		public override bool CanResetValue(object component)
		{
			var item = UnwrapComponent(component);
			if (item == null) return false;
            // Reset is offered only when the item has a non-null value for this property; a
            // component that resolves to no item cannot be reset.
            var prevValue = item.FindPropertyValue(_propType);
			return prevValue != null;
		}

		public override void ResetValue(object component)
		{
			var item = UnwrapComponent(component);
            var prevValue = item.FindPropertyValue(_propType);
            using (Transaction tr = item.ActionManager.CreateTransaction(String.Format("Сброс {0}. {1}, Предыдущее={2}", item.DisplayName, _propType.DisplayName, prevValue)))
			{
				item.ResetProperty(_propType);
				tr.Commit();
			}
		}

		/// <summary>
		/// The value counts as worth saving only when the property is found on the item.
		/// </summary>
		public override bool ShouldSerializeValue(object component)
		{
			return UnwrapComponent(component).FindProperty(_propType) != null;
		}

		public override bool IsReadOnly
		{
            get
            {
                return _readOnly;
            }
		}
        
		public override TypeConverter Converter
		{
			get
			{
                // A new converter is requested from the property type on every read of this
                // property.
                var type = _propType.CreateService<TypeConverter>();
			    return type ?? base.Converter;
			}
		}

		public override object GetEditor(Type editorBaseType)
		{
            var type = _propType.CreateService(editorBaseType);
            return type ?? base.GetEditor(editorBaseType);
		}

	}
}
