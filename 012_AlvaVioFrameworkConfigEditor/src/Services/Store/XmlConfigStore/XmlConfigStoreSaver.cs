/*
 * Writes the editor's project tree of configured types back to XML type files. SaveProject first
 * clears the icon folder, then turns every type reference and every type under the Projects,
 * Items, Links, Properties and Visuals groups into persist objects. It buckets them by target file
 * in _fileToContent and finally serializes each bucket to disk. SaveItem builds the persist object
 * for one type, writes its icon and converts each child service item into an XML element.
 * ItemsManagement, ItemPropertiesSet and reflection-driven custom services each have their own
 * converters. Saving can also change the project: a project's root item type may be relinked to
 * the imported RootItem base type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml;
using AlvaVio.Framework.ConfigEditor.Common;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.DataModel.Types.Persist;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Base.Persistance;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement.Persistance;
using AlvaVio.Framework.Core.Services.Item.LinksManagement;
using AlvaVio.Framework.Core.Services.Item.PropertiesSet.Persistance;
using AlvaVio.Framework.Core.Services.Project.Persistance;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.Designer;
using AlvaVio.Framework.UI.Services.Visual.ItemAppearance;
using AlvaVio.Library;
using AlvaVio.Library.IO;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.ConfigEditor.Services.Store.XmlConfigStore
{
	/// <summary>
	/// One instance collects the contents of all type files for a single SaveProject call, keyed by
	/// full file path.
	/// </summary>
	class XmlConfigStoreSaver
	{
		/// <summary>
		/// Types whose Config.FileName property is empty go to this file under the types folder.
		/// </summary>
		private const string DefaultFileName = "UserItems.xml";
		private readonly ProjectInstance _project;
		private readonly string _location;
		private string _defaultFile;
		private readonly XmlConfigStoreService _service;
		/// <summary>
		/// Filled lazily by GetItemFileContent; entries accumulate across the whole SaveProject
		/// call and are written at its end.
		/// </summary>
		private Dictionary<string, PersistTypesFile> _fileToContent;
		private string _typesPath;

		public XmlConfigStoreSaver(ProjectInstance project, string location, XmlConfigStoreService service)
		{
			_project = project;
			_location = location;
			_service = service;
			_typesPath = Path.Combine(_location, @"Config\Types");
			_defaultFile = Path.Combine(_typesPath, DefaultFileName);
			_fileToContent = new Dictionary<string, PersistTypesFile>();
		}

		public void SaveProject()
		{
			try
			{
				// Icons are rewritten by SaveIcon while types are saved, so stale ones are removed
				// first; a failure here is only traced and saving continues.
				DirectoryHlp.RemoveFiles(Path.Combine(_location, @"Res\Icons"), "*.*");
			}
			catch (Exception e)
			{
				TimedTrace.WriteException(false, e);
			}

			//При сохранении проекта, все импортированные ссылки на типы сохраняются в файл типов, где были объявлены, а не там, откуда они открыты.
			foreach (var typeRef in _project.RootItem.FindChildByRefName("TypeReferences").OrderedChilds)
			{
				GetItemFileContent(typeRef).TypeReferences.Add(new TypeReference
				{
					Alias = typeRef.DisplayName,
					Type = typeRef.RefName
				});
			}

			// Projects come first in this sequence, so a BaseType link set on the root item type
			// while saving a project is already in place when the Items group is saved later.
			foreach (var type in _project.RootItem.FindChildByRefName("Projects").OrderedChilds
				.Concat(_project.RootItem.FindChildByRefName("Items").OrderedChilds)
				.Concat(_project.RootItem.FindChildByRefName("Links").OrderedChilds)
				.Concat(_project.RootItem.FindChildByRefName("Properties").OrderedChilds)
				.Concat(_project.RootItem.FindChildByRefName("Visuals").OrderedChilds))
			{
				GetItemFileContent(type).Types.Add(SaveItem(type));
			}

			foreach (KeyValuePair<string, PersistTypesFile> pair in _fileToContent)
			{
				// Creates the target folder if needed, since a Config.FileName may point into a
				// subfolder of the types path.
				Directory.CreateDirectory(Path.GetDirectoryName(pair.Key));
				XmlSerializerCache.Save(pair.Value, pair.Key);
			}
		}

		/// <summary>
		/// Maps an item to the content of its target file: a non-empty Config.FileName is resolved
		/// against _typesPath, e.g. "Pumps.xml" becomes &lt;location&gt;\Config\Types\Pumps.xml,
		/// and an empty one uses the default file. Items naming the same file share one content
		/// object, created with empty lists on first use.
		/// </summary>
		private PersistTypesFile GetItemFileContent(ItemInstance item)
		{
			string fileName = item.GetPropertyValue<string>("Config.FileName");
			if (!String.IsNullOrEmpty(fileName))
				fileName = Path.Combine(_typesPath, fileName);
			else
				fileName = _defaultFile;
			PersistTypesFile content;
			if (!_fileToContent.TryGetValue(fileName, out content))
			{
				content = new PersistTypesFile
				{
					TypeReferences = new List<TypeReference>(),
					Types = new List<PersistTypeBase>(),
				};
				_fileToContent.Add(fileName, content);
			}
			return content;
		}

		private PersistTypeBase SaveItem(ItemInstance item)
		{
			PersistTypeBase persistType;
		    // Type kinds are matched by reference identity with the ConfigItems singletons; any
		    // other kind throws ArgumentException carrying the item's full name.
		    switch (item.ItemType)
		    {
                case var t when ReferenceEquals(t, ConfigItems.ItemType):
		            persistType = new PersistItemType();
		            break;
                case var t when ReferenceEquals(t, ConfigItems.PropertyType):
		            persistType = new PersistPropertyType();
		            break;
                case var t when ReferenceEquals(t, ConfigItems.ProjectType):
		            persistType = new PersistProjectType();
		            break;
                case var t when ReferenceEquals(t, ConfigItems.VisualType):
		            persistType = new PersistVisualType();
		            break;
                case var t when ReferenceEquals(t, ConfigItems.LinkType):
		            persistType = new PersistLinkType();
		            break;
                default:
		            throw new ArgumentException(item.FullName);
		    }
		    persistType.Name = item.RefName;
			persistType.Description = (string)item.FindPropertyValue(CommonProperties.Comment);

			persistType.DisplayName = (string)item.FindPropertyValue(CommonProperties.DisplayName);
			// A display name equal to the name is stored as null.
			if (persistType.DisplayName == persistType.Name)
				persistType.DisplayName = null;

			// An explicit BaseType link wins; otherwise item types default to IndependentItem when
			// Inheritable is set, else Item. Project types default to BaseProject, and other kinds
			// get no base type.
			ItemInstance baseItem = item.FollowLink(ConfigTypes.BaseType).FirstOrDefault();
			if (baseItem != null)
				persistType.BaseType = baseItem.RefName;
			else if (ReferenceEquals(item.ItemType, ConfigItems.ItemType))
				persistType.BaseType = item.GetPropertyValue<bool>("Inheritable")
					? CommonItems.IndependentItem.TypeName
					: CommonItems.Item.TypeName;
			else if (ReferenceEquals(item.ItemType, ConfigItems.ProjectType))
				persistType.BaseType = CommonProjects.BaseProject.TypeName;

			// The icon file name is derived from the location, the type's name and its TypeKind,
			// so each kind keeps its own icon file.
			ItemAppearanceService.SaveIcon(
				IconHelper.GetIconFileNameForType(_location, item.RefName, persistType.TypeKind),
				item,
				CommonProperties.Icon);

			if (ReferenceEquals(item.ItemType, ConfigItems.PropertyType))
				SavePropertyProperties(item, (PersistPropertyType)persistType);

			if (ReferenceEquals(item.ItemType, ConfigItems.LinkType))
				SaveLinkProperties(item, (PersistLinkType)persistType);

			// Each child of a type item is one service configuration, and each becomes one element
			// of OtherElements named after the child's RefName.
			persistType.OtherElements = new List<XmlElement>();
			foreach (ItemInstance serviceItem in item.OrderedChilds)
			{
				if (serviceItem.RefName == "ItemsManagement")
				{
					var serviceConfig = SaveItemsManagement(serviceItem);
					// A null configuration means nothing was set up for the service, so no element
					// is added.
					if (serviceConfig != null)
						persistType.OtherElements.Add(SaveServiceConfigToXml(serviceConfig, serviceItem.RefName));
				}
				else if (serviceItem.RefName == "ItemPropertiesSet")
				{
					var serviceConfig = SavePropertiesSet(serviceItem);
					if (serviceConfig != null)
						persistType.OtherElements.Add(SaveServiceConfigToXml(serviceConfig, serviceItem.RefName));
				}
				else
				{
					// Resolves the service class, then uses the SettingsType from its
					// ServiceDefinitionAttribute when present. The settings are serialized only if
					// that type is marked with SerializationType.Xml, and PersistClassType
					// overrides the class to fill.
					var kendoGridService = _service.ResolveType(serviceItem.RefName);
					var serviceDefinition = (ServiceDefinitionAttribute)kendoGridService
						.GetCustomAttributes(typeof(ServiceDefinitionAttribute), true).FirstOrDefault();
					Type persistType2 = serviceDefinition != null && serviceDefinition.SettingsType != null ? serviceDefinition.SettingsType : kendoGridService;
					var serializationTypeAttribute = (SerializationTypeAttribute)Attribute.GetCustomAttribute(persistType2, typeof(SerializationTypeAttribute));
					if (serializationTypeAttribute != null && serializationTypeAttribute.Type == SerializationType.Xml)
					{
						var serviceConfig = SaveItemCustomService(serviceItem, serializationTypeAttribute.PersistClassType ?? persistType2);
						persistType.OtherElements.Add(SaveServiceConfigToXml(serviceConfig, serviceItem.RefName));
						// For a project's ProjectManagementService, the configured root item type
						// must derive from RootItem. If its BaseType link is missing or points
						// elsewhere, it is relinked to the imported RootItem type, which changes
						// the project itself.
						if (ReferenceEquals(item.ItemType, ConfigItems.ProjectType) && serviceItem.RefName == "ProjectManagementService")
						{
							string rootItemType = ((PersistProjectManagementServiceConfig)serviceConfig).RootItemType;
							if (!String.IsNullOrEmpty(rootItemType))
							{
								ItemInstance rootItem = _project.RootItem.FindChildByRefName("Items").FindChildByRefName(rootItemType);
								if (rootItem != null)
								{
									ItemInstance rootItemBaseType = rootItem.FollowLink(ConfigTypes.BaseType).FirstOrDefault();
									if (rootItemBaseType == null || rootItemBaseType.RefName != CommonItems.RootItem.TypeName)
									{
										ItemInstance importedRootType = _project.RootItem.FindChildByRefName("AllImportedTypes")
											.FindChildByRefName("Items")
											.FindChildByRefName(CommonItems.RootItem.TypeName);
										rootItem.GetService<LinksManagementService>().SetLink(ConfigTypes.BaseType, importedRootType);
									}
								}
							}
						}
					}
					else
					{
						// Services without XML settings are still recorded as an empty element
						// named after the service.
						var otherElement = new XmlDocument();
						otherElement.LoadXml("<" + serviceItem.RefName + "/>");
						persistType.OtherElements.Add(otherElement.DocumentElement);
					}
				}
			}

			return persistType;
		}

		/// <summary>
		/// Builds an ItemPropertiesSet configuration from the service item's property references
		/// and its nested property types; returns null only when both are absent.
		/// </summary>
		private object SavePropertiesSet(ItemInstance serviceItem)
		{
			PersistPropertyDef[] propertyDefs = SavePropertyDefs(serviceItem);

			List<PersistPropertyType> propertyTypes = new List<PersistPropertyType>();
			foreach (ItemInstance propertyType in serviceItem.OrderedChilds)
			{
                if (ReferenceEquals(propertyType.ItemType, ConfigItems.PropertyType))
				{
					var persistType = new PersistPropertyType
					{
						Name = propertyType.RefName,
						Description = (string)propertyType.FindPropertyValue(CommonProperties.Comment),
						DisplayName = (string)propertyType.FindPropertyValue(CommonProperties.DisplayName),
					};
					if (persistType.DisplayName == persistType.Name)
						persistType.DisplayName = null;

					// Nested property types carry the same flags as top-level property types.
					SavePropertyProperties(propertyType, persistType);

					propertyTypes.Add(persistType);
				}
			}

			if (propertyDefs == null && propertyTypes.Count == 0)
				return null;
			else
				return new PersistItemPropertiesSetServiceConfig
				{
					PropertyDefs = propertyDefs,
					PropertyTypes = propertyTypes,
				};
		}

		/// <summary>
		/// Collects PropertyTypeRefValue children whose Reference link resolves, pairing the
		/// target's RefName with the stored value. A null item is allowed, and null is returned
		/// when nothing is collected.
		/// </summary>
		private PersistPropertyDef[] SavePropertyDefs(ItemInstance item)
		{
			List<PersistPropertyDef> propertyDefs = new List<PersistPropertyDef>();
			if (item != null)
				foreach (ItemInstance link in item.OrderedChilds)
				{
                    if (ReferenceEquals(link.ItemType, ConfigItems.PropertyTypeRefValue))
					{
						var propertyType = link.FollowLink(ConfigTypes.Reference).FirstOrDefault();
						if (propertyType != null)
						{
							propertyDefs.Add(new PersistPropertyDef
							{
								TypeName = propertyType.RefName,
								Value = (string)link.FindPropertyValue(ConfigProperties.PropertyRefValue),
							});
						}
					}
				}

			if (propertyDefs.Count == 0)
				return null;
			else
				return propertyDefs.ToArray();
		}

		private void SavePropertyProperties(ItemInstance item, PersistPropertyType persistType)
		{
			persistType.Browsable = item.GetPropertyValue<bool>("Browsable");
			persistType.ReadOnly = item.GetPropertyValue<bool>("ReadOnly");
			persistType.Category = item.GetPropertyValue<string>("Category");
			persistType.InitialValue = item.GetPropertyValue<string>("InitialValue");
			persistType.NonSerialized = item.GetPropertyValue<bool>(ConfigProperties.Property.NonSerialized);
			var valueType = item.GetPropertyValue<PropertyValueTypes>("ValueType");
			// For the Другой value type the free-form CustomValueTypeName string is stored. Any
			// other enum value is mapped to its CLR type, whose full name is stored.
			if (valueType == PropertyValueTypes.Другой)
				persistType.ValueType = item.GetPropertyValue<string>("CustomValueTypeName");
			else
				persistType.ValueType = PropertyValueTypesConvertor.PropertyTypeToType(valueType).FullName;
		}

		private void SaveLinkProperties(ItemInstance item, PersistLinkType persistType)
		{
			persistType.SingleSource = item.GetPropertyValue<bool>("SingleSource");
			persistType.SingleTarget = item.GetPropertyValue<bool>("SingleTarget");
			persistType.CanConnectParentChild = item.GetPropertyValue<bool>("CanConnectParentChild");
		}

		/// <summary>
		/// Serializes a configuration object into a standalone XmlElement with the given element
		/// name.
		/// </summary>
		private XmlElement SaveServiceConfigToXml(object serviceConfig, string elementName)
		{
			XmlPersistStreamWorker persistWorker = new XmlPersistStreamWorker();
			persistWorker.SavingObject = serviceConfig;
			return persistWorker.SaveToXmlElement(elementName);
		}

		private object SaveItemsManagement(ItemInstance serviceItem)
		{
			// Recursion starts at the service item with its parent type item as host and an empty
			// path; null is returned when no child definitions exist.
			var childItems = SaveItemsManagementChildItems(serviceItem.Parent, new PersistChildItem(), serviceItem, "");
			if (childItems.ChildItems == null)
				return null;
			else
				return new PersistItemsManagementConfig
				{
					ChildItems = childItems
				};
		}

		/// <summary>
		/// Fills persistItem.ChildItems from the child definitions directly under childsGroup and
		/// recurses into each so nested definitions become nested ChildItems.
		/// </summary>
		private PersistChildItem SaveItemsManagementChildItems(ItemInstance hostItem, PersistChildItem persistItem, ItemInstance childsGroup, string pathFromRoot)
		{
			List<PersistChildItem> persistChildItems = new List<PersistChildItem>();
			// Seeded with 0 so an unset ChildDefId is always replaced, and duplicates get the
			// current maximum plus one. E.g. sibling ids 3, 3, 0 become 3, 4, 5, with the list
			// growing {0,3}, {0,3,4}, {0,3,4,5}. Uniqueness holds only among siblings, since each
			// call has its own list.
			List<int> definitionIds = new List<int> { 0 };
			foreach (ItemInstance managementServiceChildItem in childsGroup.OrderedChilds)
			{
                if (ReferenceEquals(managementServiceChildItem.ItemType, ConfigItems.ItemsManagementServiceChildItem))
				{
					var persistChildItem = new PersistChildItem
					{
						DisplayName = (string)managementServiceChildItem.FindPropertyValue(CommonProperties.DisplayName),
						RefName = (string)managementServiceChildItem.FindPropertyValue(CommonProperties.RefName),
						Count = (string)managementServiceChildItem.FindPropertyValue("Count"),
						MinCount = (string)managementServiceChildItem.FindPropertyValue("MinCount"),
						MaxCount = (string)managementServiceChildItem.FindPropertyValue("MaxCount"),
						InitialCount = (string)managementServiceChildItem.FindPropertyValue("InitialCount"),
						PropertyDefs = SavePropertyDefs(managementServiceChildItem.FindChildByRefName("ItemPropertiesSet")),
						Condition = SaveMultiTrigger(managementServiceChildItem.FindChildByRefName("Condition"))
					};
					int defId = managementServiceChildItem.GetPropertyValue<int>("ChildDefId");
					if (definitionIds.Contains(defId))
						defId = definitionIds.Max() + 1;
					definitionIds.Add(defId);
					persistChildItem.DefId = defId;

					// Without a Reference link the child defaults to the base Item type.
					var refTypeRefItem = managementServiceChildItem.FollowLink(ConfigTypes.Reference).FirstOrDefault();
					if (refTypeRefItem != null)
						persistChildItem.TypeName = refTypeRefItem.RefName;
					else
						persistChildItem.TypeName = CommonItems.Item.TypeName;

					string refName = persistChildItem.IdentityName;
					// Builds a dotted path from the service root: pathFromRoot "Inlet" and
					// identity name "Valve" give "Inlet.Valve", and with host "Pump" the icon key
					// is "Pump.Inlet.Valve".
					string pathForChildItem = String.IsNullOrEmpty(pathFromRoot) ? refName : pathFromRoot + "." + refName;

					ItemAppearanceService.SaveIcon(
						IconHelper.GetIconFileNameForType(_location, hostItem.RefName + "." + pathForChildItem, TypeKind.Link),
						managementServiceChildItem,
						CommonProperties.Icon);
					persistChildItems.Add(SaveItemsManagementChildItems(hostItem, persistChildItem, managementServiceChildItem, pathForChildItem));
				}
			}
			// An empty group is stored as null, which SaveItemsManagement uses to detect that
			// nothing is configured.
			persistItem.ChildItems = persistChildItems.Count == 0 ? null : persistChildItems.ToArray();

			return persistItem;
		}

		/// <summary>
		/// Сохраняет условие отображения дочернего элемента
		/// </summary>
		private PersistMultiTrigger SaveMultiTrigger(ItemInstance item)
		{
			// Returns null for a missing or childless condition; nested multi-triggers that come
			// back null are skipped by the caller loop below.
			if (item == null || item.Childs == null || item.Childs.Count() == 0)
				return null;

			List<PersistTriggerBase> persistTriggers = new List<PersistTriggerBase>();
			foreach (var trigger in item.OrderedChilds)
			{
                if (ReferenceEquals(trigger.ItemType, ConfigItems.ItemsManagementMultiTrigger))
				{
					var multiTrigger = SaveMultiTrigger(trigger);
					if (multiTrigger != null)
						persistTriggers.Add(multiTrigger);
				}
                else if (ReferenceEquals(trigger.ItemType, ConfigItems.ItemsManagementInheritorTrigger))
				{
					// Each inheritor trigger field is read from a Reference link on the trigger or
					// on one of its named sub-items; absent sub-items leave the fields null.
					var inheritorTrigger = new PersistInsertInheritorTrigger();
					inheritorTrigger.AncestorTypeName = GetReferenceRefName(trigger);
					inheritorTrigger.LinkToAncestor = GetReferenceRefName(trigger.FindChildByRefName("LinkToAncestor"));
					var condition = trigger.FindChildByRefName("PropertyCondition");
					if (condition != null)
					{
						inheritorTrigger.PropertyName = GetReferenceRefName(condition);
						inheritorTrigger.PropertyValue = condition.GetPropertyValue<string>(ConfigProperties.PropertyRefValue);
					}
					var intermediateType = trigger.FindChildByRefName("IntermediateType");
					if (intermediateType != null)
					{
						inheritorTrigger.IntermediatePath = intermediateType.GetPropertyValue<string>("Path");
						inheritorTrigger.IntermediateTypeName = GetReferenceRefName(intermediateType);
						inheritorTrigger.LinkToIntermediate = GetReferenceRefName(intermediateType.FindChildByRefName("LinkToIntermediate"));
					}
					persistTriggers.Add(inheritorTrigger);
				}
                else if (ReferenceEquals(trigger.ItemType, ConfigItems.PropertyTypeRefValue))
				{
					var condition = trigger.FollowLink(ConfigTypes.Reference).FirstOrDefault();
					// Value1 holds the referenced property in braces, e.g. a property named Speed
					// gives "{Speed}", and Value2 holds the literal value it is compared with.
					var equalsTrigger = new PersistEqualsTrigger
					{
						Value1 = condition != null ? "{" + condition.RefName + "}" : null,
						Value2 = trigger.GetPropertyValue<string>(ConfigProperties.PropertyRefValue)
					};
					persistTriggers.Add(equalsTrigger);
				}
			}
			
			PersistMultiTrigger persistTrigger = new PersistMultiTrigger
			{
				All = item.GetPropertyValue<bool>("All"),
				Triggers = persistTriggers.ToArray(),
			};

			return persistTrigger;
		}

		/// <summary>
		/// Null-safe: returns null when the item is null or its Reference link has no target.
		/// </summary>
		private string GetReferenceRefName(ItemInstance ancestorLinkType)
		{
			if (ancestorLinkType == null)
				return null;
			var ancestorLink = ancestorLinkType.FollowLink(ConfigTypes.Reference).FirstOrDefault();
			if (ancestorLink != null)
				return ancestorLink.RefName;
			return null;
		}

		/// <summary>
		/// Creates an instance of persistType and fills its properties by reflection.
		/// nondefaultIndex starts at 1 and advances once per browsable generic list property and
		/// once per non-main reference property. The index given to a list is the definition index
		/// of its children in a flat collection.
		/// </summary>
		private object SaveItemCustomService(ItemInstance item, Type persistType)
		{
			object persistObject = Activator.CreateInstance(persistType);
			int nondefaultIndex = 1;
			foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(persistObject))
			{
				var refPropertyAtt = (RefPropertyAttribute)pd.Attributes[typeof(RefPropertyAttribute)];

				if (pd.IsBrowsable && typeof(IList).IsAssignableFrom(pd.PropertyType) && pd.PropertyType.IsGenericType)
				{
					int definitionIndex = nondefaultIndex++;
					//Массив вложенных классов
					Type elementType = pd.PropertyType.GetGenericArguments().First();
					var collection = (CollectionPropertyAttribute)pd.Attributes[typeof(CollectionPropertyAttribute)];
					bool isFlatCollection = collection != null && collection.FlatCollection;
					// A flat collection's elements live directly under the item and are selected
					// by definition index; otherwise they live under a child named after the
					// property.
					ItemInstance childHost = (isFlatCollection) ? item : item.FindChildByRefName(pd.Name);
					if (childHost.Childs.Count() != 0)
					{
						IList array = (IList)Activator.CreateInstance(pd.PropertyType);
						IEnumerable<ItemInstance> childs = (isFlatCollection) ?
							childHost.ManagementService.GetExistingChilds(definitionIndex) :
							childHost.OrderedChilds as IEnumerable<ItemInstance>;
						foreach (ItemInstance child in childs)
						{
							// Lists of references store the referenced names; other lists recurse
							// to build one element of the generic argument type per child.
							if (refPropertyAtt != null)
							{
								ItemInstance refChild = child.FollowLink(ConfigTypes.Reference).FirstOrDefault();
								if (refChild != null)
									array.Add(refChild.RefName);
							}
							else
								array.Add(SaveItemCustomService(child, elementType));
						}
						// The property keeps its default when the host has no children.
						pd.SetValue(persistObject, array);
					}
				}
				else if (refPropertyAtt != null)
				{
					// A main reference property reads the link from the item itself; otherwise
					// from the child named after the property.
					var child = refPropertyAtt.MainProperty ? item : item.FindChildByRefName(pd.Name);
					if (child != null)
					{
						var refChild = child.FollowLink(ConfigTypes.Reference).FirstOrDefault();
						if (refChild != null)
							pd.SetValue(persistObject, refChild.RefName);
					}
					if (!refPropertyAtt.MainProperty)
						nondefaultIndex++;
				}
				else
				{
					// A standard property type found by display name is looked up by type,
					// otherwise the value is found by the property's name; a null value leaves the
					// default in place.
					PropertyType propretyType = XmlConfigStoreService.GetStandartPropertyType(pd.DisplayName);

					var value = propretyType == null ?
						item.FindPropertyValue(pd.Name) :
						item.FindPropertyValue(propretyType);
					if (value != null)
						pd.SetValue(persistObject, value);
				}
			}
			return persistObject;
		}
	}
}
