/*
 * Builds the property list shown for an item as one custom type descriptor. It combines the item's
 * own combined properties, optional localized copies, properties and links taken from related
 * items found through configured groups, and read-only views of complex parameters. While
 * building, it records in _objectByPropName the object that owns each related-item row, keyed by
 * row name. GetPropertyOwner later returns that object so row descriptors can reach the real
 * owner, so GetProperties has to run before owners of those rows are asked for. Entries are
 * overwritten per key and never removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.ComponentModel;

using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Properties;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Base.PropertiesPresenter;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using AlvaVio.Library;
using AlvaVio.Library.LanguageService;
using AlvaVio.Library.Linq;
using AlvaVio.Library.Property;
using AlvaVio.Library.Types;

namespace AlvaVio.Framework.Core.Services.Item.PropertiesSet
{
	class ItemPropertiesSetPropertiesObject : CustomTypeDescriptorBase
	{
		private readonly ItemPropertiesSetService _service;
        /// <summary>
        /// Keys have the form "groupIndex_RefName", the same names given to related-item and link
        /// rows.
        /// </summary>
        private readonly Dictionary<string, object> _objectByPropName = new Dictionary<string, object>();

		public ItemPropertiesSetPropertiesObject(ItemPropertiesSetService service)
		{
			_service = service;
		}

		public ItemPropertiesSetService Service
		{
			get { return _service; }
		}
		
		public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			ItemsManagementService.ItemPositionData itemPosition = _service.ItemInstance.ManagementService.ItemPosition;
			
			PropertyDescriptorCollection result 
				= new PropertyDescriptorCollection(null);
			
			// ReadOnly flags from the child item definition at the item's position, keyed by
			// property type; Add throws if the definition lists one property type twice.
			Dictionary<PropertyType, bool> definedReadOnly = new Dictionary<PropertyType, bool>();
			// Under a read-only filter every row is forced read-only, so definition flags are not
			// collected at all.
			bool filterReadOnly = _service.ItemInstance.ManagementService.IsFilterReadOnly(false);
			if (!filterReadOnly)
			{
				ChildItemDef itemDef = _service.ItemInstance.ManagementService.ItemPosition.ItemDef;
				if (itemDef != null && itemDef.Properties != null)
				{
					foreach (PropertyDef property in itemDef.Properties)
					{
						if (property.ReadOnly.HasValue)
						{
							definedReadOnly.Add(property.PropertyType, property.ReadOnly.Value);
						}
					}
				}
			}

			foreach (var def in Service.CombinedProperties)
			{
				if (def.IsBrowsable(_service.ItemInstance))
				{
					// Rows in the system category are hidden unless ShowSystemProperties is set.
					if (ItemPropertiesSetService.ShowSystemProperties || def.PropertyType.CategoryName != Resources.ItemPropertiesSetPropertiesObject_GetProperties_Служебные)
					{
                        // The filter has first say, then the definition's flag, then def.ReadOnly;
                        // a null result lets the descriptor fall back to the property type's own
                        // flag.
                        bool? readOnly = filterReadOnly
                                    ? true
                                    : (definedReadOnly.ContainsKey(def.PropertyType) ? definedReadOnly[def.PropertyType] : def.ReadOnly);
						result.Add(new ItemPropertiesSetPropertyDescriptor(def.PropertyType, readOnly, def.PropertyType.TypeName, def.GetDisplayName(), def.GetCategoryName(), false));
					}
				}

                // The localized extra row is independent of the browsable check above, so it can
                // appear even when the main row is hidden.
                if (ItemPropertiesSetService.ShowSystemProperties && _service.ItemInstance.IsLocalizableProperty(def.PropertyType))
                {
                    var readOnly = filterReadOnly
                        ? true
                        : (definedReadOnly.ContainsKey(def.PropertyType) ? definedReadOnly[def.PropertyType] : def.ReadOnly);

                    // Outside the default culture, the same property type is shown again under a
                    // ".ru" name. In the default culture a separate type named TypeName + "@en" is
                    // looked up, so "Width" gives row "Width.en", and the row is added only if
                    // that type exists.
                    if (!LanguageService.IsDefaultCulture)
                    {
                        var type = def.PropertyType;

                        if (type != null)
                            result.Add(new ItemPropertiesSetPropertyDescriptor(type, readOnly, type.TypeName + ".ru", type.DisplayName + ".ru", Resources.ItemPropertiesSetPropertiesObject_GetProperties_Служебные, true));
                    }
                    else
                    {
                        var en_type = (PropertyType)TypesManager.Instance.TryGetType(TypeKind.Property, def.PropertyType.TypeName + "@en");
                        if (en_type != null)
                            result.Add(new ItemPropertiesSetPropertyDescriptor(en_type, readOnly, en_type.TypeName + ".en", def.PropertyType.TypeName + ".en", Resources.ItemPropertiesSetPropertiesObject_GetProperties_Служебные, true));
                    }
                    
                }
			}

            // The group index keeps keys distinct when the same RefName appears in two groups, for
            // example "0_Pump" and "1_Pump"; it advances even for groups that find no items.
            int curIndex = 0;
			foreach (var group in _service.Config.CombinedPropertyItemsGroups)
			{
				var items = group.Path.FindMultiple(_service.ItemInstance);
                var localItem = group.LocalPath != null ? group.LocalPath.FindOne(_service.ItemInstance) : null;
				
				foreach (var item in items)
				{
                    if (item.Disposed)
                        continue;

					// The item's own Category wins. When it is empty, the parent's display name is
					// used if the parent is a group item, and the group's category otherwise. A
					// non-empty value is looked up as a resource with spaces turned into
					// underscores ("Main data" becomes "Main_data"), and the original text is kept
					// when no resource exists.
					string categoryName = item.GetPropertyValue<string>(CommonProperties.Category);
					if (string.IsNullOrEmpty(categoryName))
					{
                        categoryName = item.Parent.ItemType.Is(Common.CommonItems.GroupItem) ? item.Parent.DisplayName : group.Category;

					}
				    else
				    {
				        var categoryString = Resources.ResourceManager.GetString(categoryName.Replace(" ", "_"), LanguageService.CurrentLanguage);
				        if (!string.IsNullOrEmpty(categoryString))
                            categoryName = categoryString;
				    }
                        

					var userMetadataKey = curIndex + "_" + item.RefName;
					string displayName = group.DisplayName ?? item.DisplayName;
					
					// Descriptor lookup order: the named service's properties object if
					// configured, otherwise the item's properties set, then its properties
					// presenter as a fallback.
					if (group.ItemProperty != null)
					{
					    object propDesc = null;
						PropertyDescriptor prop = null;
						bool readOnly = filterReadOnly;
                        
						if (group.ItemPropertyService != null)
						{
							var propObjProvider = item.GetService(group.ItemPropertyService) as IPropertiesObjectProvider;
							// This continue also skips the link step below for this item.
							if (propObjProvider == null) 
								continue;
							prop = propObjProvider.FindProperty(group.ItemProperty.TypeName);
							readOnly = readOnly || (prop != null && prop.IsReadOnly);
                            if (prop != null)
                                propDesc = propObjProvider.PropertiesObject;
	                    } 
						else
						{
                            ItemPropertiesSetService itemPropService = item.GetService<ItemPropertiesSetService>();
						    var propDef = itemPropService.FindProperty(group.ItemProperty);
							if (propDef != null && propDef.IsBrowsable(item))
							{
								readOnly = readOnly || itemPropService.IsReadOnly(group.ItemProperty);
								prop = new ItemPropertiesSetPropertyDescriptor(group.ItemProperty, readOnly);
							    propDesc = item;
							}

					        // The presenter fallback also sets propDesc, through the out
					        // parameter, to the object that owns the found descriptor.
					        if (prop == null)
					        {
                                prop = item.GetService< PropertiesPresenterService > ().PropertiesPresenterObject.FindPropertyDescriptor(group.ItemProperty.TypeName, out propDesc);
                                readOnly = readOnly || (prop != null && prop.IsReadOnly);
					        }
					    }

						if (prop != null)
						{
						    // The owner is stored under the row name so GetPropertyOwner can hand
						    // it to the row descriptor on every get and set.
						    _objectByPropName[userMetadataKey] = propDesc;
						    // Groups with a LocalPath get a ConditionalDescriptor that also
						    // receives the single local item; the others get the plain wrapping
						    // descriptor with the computed read-only flag.
						    if (group.LocalPath != null)
						    {
                                var cd = new ConditionalDescriptor(prop, item, localItem, userMetadataKey, displayName, categoryName, _service, group);
								result.Add(cd);
						    }
						    else
						    {
                                var descr = new ItemPropertiesSetItemPropertyDescriptor(prop, userMetadataKey, displayName, categoryName, _service, readOnly);
                                result.Add(descr);
						    }
						    
						}

					}


					// A link row uses the same key as the property row, so when a group defines
					// both, the linked item replaces the owner stored above.
					if (group.LinkType != null)
					{
                        var linkedItem = item.FollowLink(group.LinkType).FirstOrDefault();
                        if (linkedItem != null)
						{
							_objectByPropName[userMetadataKey] = linkedItem;
						    var descr = new ItemPropertiesSetLinkPropertyDescriptor(userMetadataKey, displayName, categoryName, _service);
                            result.Add(descr);
                        }

					}
				}
			    curIndex++;
			}


			// Each ungrouped child parameter of a matched item becomes one read-only row named
			// "itemRef.paramRef" over the parameter's presenter object.
			foreach (var group in _service.Config.ComplexParametersGroups.GetNonNull())
			{
				var items = group.Path.FindMultiple(_service.ItemInstance);

				foreach (var item in items)
				{
					foreach (var param in item.GetUngrouppedChildElements(group.ParameterType))
					{
						var parameterName = item.RefName + "." + param.RefName;

						var propService = param.GetService<PropertiesPresenterService>();
						var propPresenter = propService.PropertiesPresenterObject;

						var propCollection = propPresenter.GetProperties();
						result.Add(new ReadOnlyPropertyDescriptor(propPresenter, parameterName, item.DisplayName, param.DisplayName));
					}
				}
			}

			return result;
        }

        /// <summary>
        /// Rows for the item's own properties, read-only parameter rows and unknown names are owned
        /// by this object. When the stored owner is itself a type descriptor, it is asked in turn,
        /// receiving the inner descriptor if pd wraps one.
        /// </summary>
        public override object GetPropertyOwner(PropertyDescriptor pd)
        {
            if (pd == null)
                return this;

            if (pd is ItemPropertiesSetPropertyDescriptor)
                return this;

            if (pd is ReadOnlyPropertyDescriptor)
                return this;

            object value;
	        if (!_objectByPropName.TryGetValue(pd.Name, out value))
	            return this;

	        if (value is ICustomTypeDescriptor)
	        {
                var wrapped = pd as WrappedPropertyDescriptor;
	            return ((ICustomTypeDescriptor) value).GetPropertyOwner(wrapped == null ? pd : wrapped.PropDesc);
	        }
			    
            return value;
        }
	}
}
