/*
 * Supplies values for an item's attached properties. It hooks the item's PropertyRequested event
 * and fills a requested value from one of two sources: a parent item named by a property
 * definition that inherits, or a sub-item found through the configured property item groups. The
 * groups come from Config.CombinedPropertyItemsGroups, and each group's GetItemWrapper finds the
 * sub-item whose RefName matches the property type name. Value weights set precedence: inherited
 * values are capped at 20 and group values use 1. Reading a value through GetAttachedPropertyValue
 * subscribes to that sub-item so its changes are re-raised on the host, and Dispose removes those
 * subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item.Persistance;
using AlvaVio.Library;
using AlvaVio.Library.Extensions;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement;

namespace AlvaVio.Framework.Core.Services.Item.PropertiesSet
{
	/// <summary>
	/// Предоставляет поведение доступа к свойствам сложного типа.
	/// </summary>
	[ServiceDefinition(typeof(ItemPropertiesSetServiceConfig), LoadOrder = 10,CombineBaseTypes = false)]
    public class ItemPropertiesSetService : ItemService, IPropertiesObjectProvider, IDisposable
	{
        /// <summary>
        /// Sub-items whose ItemPropertyChanged this service is subscribed to, keyed by instance Id
        /// so each one is subscribed only once; Dispose walks this map to unsubscribe.
        /// </summary>
        private Dictionary<long, ItemInstance> _subsribed = new Dictionary<long, ItemInstance>();
        /// <summary>
        /// Weight given to values taken from property item groups; a request already carrying this
        /// weight or more is treated as set and the group step skips it.
        /// </summary>
        private const int ValueWeight = 1;
	    /// <summary>
	    /// Upper bound for the weight of inherited values, and also the limit below which
	    /// inheritance is tried: a request already at weight 20 or more is not inherited.
	    /// </summary>
	    private const int InheritPropValueWeight = 20;
        /// <summary>
        /// Включить свойства которые не предусмотрели разрабочики
        /// </summary>
        public static bool ShowSystemProperties = false;
		#region IPropertiesObjectProvider Members

		public object PropertiesObject
		{
			// A new wrapper is created on each read, so callers never share one properties object.
			get { return new ItemPropertiesSetPropertiesObject(this); }
		}

		public global::System.ComponentModel.PropertyDescriptor FindProperty(string name)
		{
			// Builds a fresh properties object and searches its descriptors by exact,
			// case-sensitive name (ignoreCase is false); the result is null when nothing matches.
			return new ItemPropertiesSetPropertiesObject(this).GetProperties().Find(name, false);
		}
		
		#endregion
		#region Overrides of ItemService

		/// <summary>Вызывается после присоединения экземпляра сервиса к экземпляру объекта.</summary>
		protected override void OnInstanceAttached()
		{
			base.OnInstanceAttached();

			// Подписаться на событие
		    ItemInstance.PropertyRequested += ItemInstance_PropertyRequested;
		}

        /// <summary>
        /// Handles only Value requests and runs two stages in order: inheritance from a parent,
        /// then lookup in property item groups. Either stage may call e.SetValue, and the weight
        /// checks decide whether a stage runs at all.
        /// </summary>
        private void ItemInstance_PropertyRequested(ItemInstance sender, PropertyRequestedEventArgs e)
        {
            if (e.PropertyDefAttribute != PropertyDefAttribute.Value)
            {
                return;
            }

            // ищем параметры с наследованием
            var propDef = Config.FindDefWithInheritPath(e.PropertyType);
            // Inheritance is tried only for definitions that have an InheritParentType, and only
            // while the current weight is below 20.
            if (propDef != null && e.ValueWeight < InheritPropValueWeight)
            {
                // Собственное значение пустое - нужно получить значение от родителя.
                var curBase = e.Item.FindParent(propDef.InheritParentType);
                // When the item has no parent of the configured type, the inheritance stage is
                // skipped silently.
                if (curBase != null)
                {
                    // Получаем значение родителя
                    ItemInstance sourceItem = null;
                    object[] path = null;
                    int valueWeight;
                    var val = curBase.GetPropertyValue(e.PropertyType, ref sourceItem, ref path, out valueWeight);
                    // Example: the request has weight 0 and the parent returns weight 35, so the
                    // value is set with weight Math.Min(35, 20) = 20. If the parent returns 0, or
                    // a weight not above the current one, nothing is set.
                    if (valueWeight > 0 && valueWeight > e.ValueWeight)
                    {
                        e.SetValue(val, Math.Min(valueWeight, InheritPropValueWeight), sourceItem, path);
                    }
                }
            }

            // The group stage applies only to property types that allow attaching, and never to
            // the theme property.
            if (!e.PropertyType.CanBeAttached)
                return;

            if (String.Compare(e.PropertyType.TypeName, CommonProperties.Theme.TypeName, StringComparison.Ordinal) == 0)
                return; // для темы идут спец. обработчики. Custom>Complex

            if (e.ValueWeight >= ValueWeight)
                return; // свойство было установлено ранее пользователем

            var propertyType = e.PropertyType;
            var propertyTypeName = propertyType.TypeName;

            // The group list is copied to an array before iterating. The loop does not stop at the
            // first match: each group that yields a sub-item with a non-null value calls SetValue
            // with weight 1.
            var groups = Config.CombinedPropertyItemsGroups.ToArray();
            foreach (var g in groups)
            {
                if (g != null)
                {
                    var item = g.GetItemWrapper(ItemInstance, propertyTypeName);

                    if (item != null)
                    {
                        // Reads the group's ItemProperty from the sub-item and converts it to the
                        // ValueType of the requested property.
                        var val = item.Instance.GetBoxedPropertyValue(g.ItemProperty.TypeName, true);
                        if (val != null)
                        {
                            e.SetValue(ConversionUtils.Convert(val, propertyType.ValueType), ValueWeight, item.Instance, null); // устанавливаем значение
                        }
                    }
                }
            }
            
        }

        /// <summary>
        /// Returns the first sub-item whose RefName equals the given name, in combined group order
        /// (base-type groups before this type's own). Null groups are skipped, and the result is
        /// null when no group matches.
        /// </summary>
        public ItemInstance GetPropertyItemInstance(string propertyTypeName)
        {
            var groups = Config.CombinedPropertyItemsGroups.ToArray();
            foreach (var g in groups)
            {
                if (g != null)
                {
                    var item = g.GetItemWrapper(ItemInstance, propertyTypeName);
                    if (item != null)
                    {
                        return item.Instance;
                    }
                }
            }

            return null;
        }

		#region Events

	    /// <summary>
	    /// Re-raises a sub-item's property change on the host item. It does so only when the
	    /// changed property is the ItemProperty of one of this type's own groups
	    /// (Config.PropertyItemsGroups, not the combined list), and it fires once for each matching
	    /// group.
	    /// </summary>
	    void prop_ItemPropertyChanged(ItemInstance sender, NotifyItemPropertyChangedEventEventArgs e)
        {
            if (Config.PropertyItemsGroups == null) return;
	        foreach (var g in Config.PropertyItemsGroups)
	        {
                if (g.ItemProperty == e.PropertyType) //Если изменилось свойство, которое мы предоставляем, то надо об этом оповестить
                {
                    ItemInstance.OnPropertyChanged(e.PropertyType, null, null, e.IsRecordedAction, e.RecordedActionContext, e.Item);
				}				
			}
        }
		#endregion

		#endregion

		private List<PropertyDef> _combinedProperties;

        /// <summary>
        /// Полный список свойств данного сервиса с учетом независимо от конфигурации типа данного объекта
        /// и с учетом конфигурации базового типа.
        /// </summary>
        public List<PropertyDef> CombinedProperties
        {
            get
            {
                // Built lazily on the first read and then cached for the lifetime of the service.
                if (_combinedProperties == null)
                {
	                lock (this)
	                {
	                    var ids = new HashSet<PropertyType>();
	                    _combinedProperties = new List<PropertyDef>();
	
	                    // Walks from the instance's own type up through BaseType. Derived types
	                    // are visited first, and the set keeps the first PropertyType it sees, so
	                    // a derived definition hides a base one for the same property type.
	                    // Example: if both derived and base define Color, only the derived
	                    // definition is kept.
	                    for (var curType = Instance.TypeBase; curType != null; curType = curType.BaseType)
	                    {
	                        var typeServiceDef = curType.GetServiceDef(GetType());
	                        if (typeServiceDef != null && typeServiceDef.ServiceConfig != null)
	                        {
	                            var config = (ItemPropertiesSetServiceConfig)typeServiceDef.ServiceConfig;
	                            if (config.Properties != null)
	                            {
	                                foreach (var def in config.Properties)
	                                {
	                                    if (ids.Add(def.PropertyType))
	                                    {
	                                        _combinedProperties.Add(def);
	                                    }
	                                }
	                            }
	                        }
	                    }
	                }
                }

                return _combinedProperties;
            }
        }

        /// <summary>Конфигурация.</summary>
        public ItemPropertiesSetServiceConfig Config
        {
            get { return (ItemPropertiesSetServiceConfig)ServiceConfig; }
        }

        public PropertyDef FindProperty(PropertyType propertyType)
        {
            // Linear search of the merged list; the result is null when neither this type nor any
            // base type defines the property.
            return CombinedProperties.FirstOrDefault(def => def.PropertyType == propertyType);
        }

        /// <summary>
        /// Precedence, highest first: a read-only filter from the management service, then the
        /// ReadOnly on the item position's definition, then the ReadOnly of this service's merged
        /// definition, and last the property type's own ReadOnly. Each level is used only when it
        /// has a value.
        /// </summary>
        public bool IsReadOnly(PropertyType propertyType)
        {
            var isFilterReadOnly = ItemInstance.ManagementService.IsFilterReadOnly(false);
            if (isFilterReadOnly) return true;


			var itemDef = ItemInstance.ManagementService.ItemPosition.ItemDef;
			
            if (itemDef != null && itemDef.Properties != null)
			{
				var itemDefPropertyDef = itemDef.FindProperty(propertyType);
				if (itemDefPropertyDef != null && itemDefPropertyDef.ReadOnly.HasValue)
					return itemDefPropertyDef.ReadOnly.Value;
			}

        	var propertyDef = FindProperty(propertyType);
			
        	if (propertyDef != null
        	    && propertyDef.ReadOnly.HasValue)
			{
				return propertyDef.ReadOnly.Value;
			}
        	
			return propertyType.ReadOnly;
        }

        public bool IsBrowsable(PropertyType propertyType)
        {
            var propertyDef = FindProperty(propertyType);

            // When CommonSettings.SimpleProperties is on, a property is hidden if either its
            // definition or its property type marks it complex. Otherwise the definition's
            // Browsable takes priority over the property type's.
            if (CommonSettings.SimpleProperties)
            {
                if (propertyDef != null && propertyDef.IsComplex)
                {
                    return false;
                }
                if (propertyType.IsComplex)
                {
                    return false;
                }
            }
            if (propertyDef != null)
            {
                return propertyDef.Browsable;
            }
            return propertyType.Browsable;
        }

        #region GetAttachedPropertyValue methods
        /// <summary>
        /// found is true only when a non-null raw value was read, and that value is then converted
        /// to T. When nothing is found, defaultValue is returned unchanged.
        /// </summary>
        public T GetAttachedPropertyValue<T>(string propertyTypeName, ref ItemInstance sourceItem, out bool found, T defaultValue = default(T))
        {
            found = false;
            var value = GetAttachedPropertyValue(propertyTypeName, ref sourceItem);
            if (value != null)
            {
                found = true;
                return ConversionUtils.Convert<T>(value);
            }
            return defaultValue;
        }

        /// <summary>
        /// Uses only the first combined group that has a sub-item with a matching RefName, reads
        /// that group's ItemProperty from it, and returns null when no group matches. sourceItem is
        /// passed through to GetPropertyValue.
        /// </summary>
        public object GetAttachedPropertyValue(string propertyTypeName, ref ItemInstance sourceItem)
        {
            var itemPropertiesGroupsList = Config.CombinedPropertyItemsGroups;
            foreach (var g in itemPropertiesGroupsList)
            {
                var item = g.GetItemWrapper(ItemInstance, propertyTypeName);
                if (item != null)
                {
					// Subscribes once for each sub-item Id so that later changes on the sub-item
					// reach prop_ItemPropertyChanged; Dispose undoes this.
					if (!_subsribed.ContainsKey(item.Instance.Id))
					{
						_subsribed.Add(item.Instance.Id, item.Instance);
						item.Instance.ItemPropertyChanged += prop_ItemPropertyChanged;
					}
					return item.Instance.GetPropertyValue(g.ItemProperty, ref sourceItem);
                }
            }
            return null;
        }
        #endregion

        /// <summary>
        /// Collects every sub-item from every combined group; a sub-item reachable through two
        /// groups appears twice.
        /// </summary>
        public ItemInstance[] GetAttachedPropertyInstances()
        {
            var resList = new List<ItemInstance>();

            var itemPropertiesGroupsList = Config.CombinedPropertyItemsGroups;
            foreach (var g in itemPropertiesGroupsList)
            {
                var instances = g.GetItemWrappers(ItemInstance).Select(x => x.Instance);
                resList.AddRange(instances);
            }

            return resList.ToArray();
        }

        /// <summary>
        /// Searches from the given hostItem rather than this service's own item. Each sub-item
        /// found is wrapped by looking it up again by its RefName, so sub-items that share a
        /// RefName all map to the first one with that name.
        /// </summary>
        public List<ConditionalParameterItem> GetAllConditionalPropertyWrappers(ItemInstance hostItem)
        {
            var resList = new List<ConditionalParameterItem>();

            var itemPropertiesGroupsList = Config.CombinedPropertyItemsGroups;
            foreach (var g in itemPropertiesGroupsList)
            {
                var instances = g.Path.FindMultiple(hostItem);
                foreach (var subItem in instances)
                {
                    var item = g.GetItemWrapper(hostItem, subItem.RefName);
                    resList.Add(item);
                }
            }

            return resList;
        }

        #region Dispose
        public void Dispose()
		{
			// Copies the values to an array before unsubscribing, then clears the map so that a
			// second Dispose does nothing.
			var items = _subsribed.Values.ToArray();

			foreach (var itemInstance in items)
			{
				itemInstance.ItemPropertyChanged -= prop_ItemPropertyChanged;
			}

			_subsribed.Clear();
		}
        #endregion
    }
    public class PropertyEventsGroup
    {
        public ItemXPath Path;
    }
}
