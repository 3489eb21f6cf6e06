/*
 * Builds the config editor's project tree from XML type definition files. LoadProject runs
 * everything inside one transaction that records no actions, with undo history detached until it
 * finishes. It first imports the standard types shipped beside the executable under
 * AllImportedTypes. It then scans the project's Config\Types folder and registers service
 * references as child item definitions on the meta-types. Finally it loads the types in two
 * passes: PreLoadItem creates one item per type, so that LoadItem can resolve base types and
 * references through FindItem whatever their order. RegisterItemTypeForPersistType derives item
 * types from service settings classes by reflection, and LoadItemCustomService fills items of
 * those types from deserialized settings, so both must number child definitions (DefId) the same
 * way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.DataModel.Types.Persist;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Base.Persistance;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Core.Services.Item.Commands;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement.Persistance;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement.Triggers;
using AlvaVio.Framework.Core.Services.Item.LinksManagement;
using AlvaVio.Framework.Core.Services.Item.PropertiesSet;
using AlvaVio.Framework.Core.Services.Item.PropertiesSet.Persistance;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.ConfigEditor.Common;
using AlvaVio.Framework.Designer;
using AlvaVio.Framework.Core.Services.Project.LongOperations;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.History;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using AlvaVio.Library;
using AlvaVio.Library.Persistence;
using AlvaVio.Framework.UI.Services.Visual.ItemAppearance;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Framework.UI.Properties;

namespace AlvaVio.Framework.ConfigEditor.Services.Store.XmlConfigStore
{
	/// <summary>
	/// Holds the project being filled, the folder whose Config\Types subfolder is scanned, and the
	/// owning service that receives the standard alias map and resolves type names.
	/// </summary>
	internal class XmlConfigStoreLoader
	{
		private readonly string _location;
		private readonly ProjectInstance _project;
		private readonly XmlConfigStoreService _service;

		public XmlConfigStoreLoader(ProjectInstance project, string location, XmlConfigStoreService service)
		{
			_project = project;
			_location = location;
			_service = service;
		}

		/// <summary>
		/// One parsed type definition. BasePath is the root folder it was scanned from and is used
		/// for the icon lookup in PreLoadItem. FileName is the path relative to Config\Types and is
		/// stored on the item as Config.FileName.
		/// </summary>
		public class LoadedTypeDef
		{
			public PersistTypeBase Type;
			public string BasePath;
			public string FileName;

			public override string ToString()
			{
				return Type.ToString();
			}
		}

		/// <summary>
		/// One alias entry read from a types file, kept with the relative file it came from.
		/// </summary>
		public class LoadedAlias
		{
			public TypeReference TypeRef;
			public string FileName;

			public override string ToString()
			{
				return TypeRef.ToString();
			}
		}

		/// <summary>
		/// Detaching the history before the transaction and installing a fresh SimpleHistory
		/// afterwards leaves the loaded state as the starting point, with nothing to undo back past
		/// it.
		/// </summary>
		public void LoadProject()
		{
            _project.ActionManager.History = null;

            using (var trans = _project.ActionManager.CreateTransaction(Resources.XmlConfigStoreLoader_LoadProject_Открытие_конфигурации, TransactionOptions.DisableRecordActions))
            {
                // This runs before CreateDefaultItems and the loading passes, all of which look up
                // group children of _project.RootItem by refName.
                _project.ManagementService.CreateItem(ConfigItems.File);

                // Standard types are imported before project types, so FindItem can fall back to
                // them under AllImportedTypes when a project type refers to one.
                CreateDefaultItems();

                // Keys have the form "TypeKind:NameOrDisplayName". A later file defining the same
                // kind and name replaces the earlier entry, so each key is loaded once.
                var types = new Dictionary<string, LoadedTypeDef>();
                var aliases = new List<LoadedAlias>();
                ScanTypes(_location, Path.Combine(_location, @"Config\Types"), types, aliases);

                // Trims the ItemType meta-type's child definitions back to ItemPropertiesSet and
                // ItemsManagement. Entries appended by RegisterTypesReference during an earlier
                // load therefore don't pile up, and the loops below can add them again.
                var itemsmanagementProject = (ItemsManagementConfig)ConfigItems.ItemType.GetServiceDef(typeof(ItemsManagementService)).ServiceConfig;
                itemsmanagementProject.ChildItems.ChildItems = itemsmanagementProject.ChildItems.ChildItems.Where(def => def.RefName == "ItemPropertiesSet" || def.RefName == "ItemsManagement").ToList();
                // ProjectType and VisualType get the same trim, but only when their ChildItems
                // exist.
                foreach (var metaType in new[] { ConfigItems.ProjectType, ConfigItems.VisualType })
                {
                    var metaConfig = (ItemsManagementConfig)metaType.GetServiceDef(typeof(ItemsManagementService)).ServiceConfig;
                    if (metaConfig.ChildItems != null)
                        metaConfig.ChildItems.ChildItems = metaConfig.ChildItems.ChildItems.Where(def => def.RefName == "ItemPropertiesSet" || def.RefName == "ItemsManagement").ToList();
                }

                // Services known to TypesManager are registered first. An alias whose name is
                // already in this list still gets an item under TypeReferences, but its service is
                // not registered a second time.
                var registeredTypes = new List<string>();
                foreach (var refdef in TypesManager.Instance.TypeReferences)
                {
                    RegisterTypesReference(refdef.Key, refdef.Value);
                    registeredTypes.Add(refdef.Key);
                }

                foreach (var alias in aliases)
                {
                    LoadTypeReference(alias);

                    if (registeredTypes.IndexOf(alias.TypeRef.Alias) < 0)
                    {
                        RegisterTypesReference(alias.TypeRef.Alias, alias.TypeRef.Type);
                        registeredTypes.Add(alias.TypeRef.Alias);
                    }
                }

                // First pass: create an item for every type so that the second pass can link to
                // any of them. A failure is logged with the file and type, and that type is
                // skipped.
                foreach (var typeDef in types.Values)
                {
                    try
                    {
                        PreLoadItem(typeDef, typeDef.Type.TypeKind);
                    }
                    catch (Exception ex)
                    {
                        TimedTrace.WriteException(ex, typeDef.FileName, typeDef.Type, typeDef.Type.DisplayName);
                    }
                }

                // Second pass: base-type links, properties and service contents. It relies on
                // every item from the first pass existing; names still not found become
                // placeholders under InvalidTypes.
                foreach (var typeDef in types.Values)
                {
                    try
                    {
                        LoadItem(typeDef.Type);
                    }
                    catch (Exception ex)
                    {
                        TimedTrace.WriteException(ex, typeDef.FileName, typeDef.Type, typeDef.Type.DisplayName);
                    }
                }

                trans.Commit();
            }

            _project.ActionManager.History = new SimpleHistory();
		}

	    /// <summary>
	    /// Adds a single-instance child definition for a service to the meta-type that hosts it.
	    /// ItemService and ItemCommandsPresenterService go to ItemType, ProjectService to
	    /// ProjectType and VisualService to VisualType. Any other class, and any name in
	    /// HideServices, is ignored.
	    /// </summary>
	    private void RegisterTypesReference(string refName, string className)
		{
            if (Array.IndexOf(HideServices, refName) >= 0)
                return;

            var type = TypeHlp.StringToType(className);

		    ItemType itemType;
            if (typeof(ItemService).IsAssignableFrom(type))
            {
                itemType = ConfigItems.ItemType;
            }
            else if (typeof (ProjectService).IsAssignableFrom(type))
            {
                itemType = ConfigItems.ProjectType;
            }
            else if (typeof(VisualService).IsAssignableFrom(type))
            {
                itemType = ConfigItems.VisualType;
            }
            else if (type == typeof(ItemCommandsPresenterService))
            {
                itemType = ConfigItems.ItemType;
            }
            else
                return;

            var itemsmanagementserviceconfig =
                (ItemsManagementConfig)itemType.GetServiceDef(typeof (ItemsManagementService)).ServiceConfig;

            // MaxCount is 1, so a type can hold at most one item for each service.
            var itemsmanagementcnosolechilditem = new ChildItemDef
            {
                RefName = refName,
                MaxCount = new ConstItemValueProvider(1),
            };

            // A service class marked [Browsable(false)], including through inheritance, yields a
            // hidden child definition.
            var browsableAttr =
                (BrowsableAttribute) type.GetCustomAttributes(typeof(BrowsableAttribute), true).FirstOrDefault();
            if (browsableAttr != null && browsableAttr.Browsable == false)
                itemsmanagementcnosolechilditem.Browsable = false;

		    if (itemsmanagementserviceconfig.ChildItems == null)
				itemsmanagementserviceconfig.ChildItems = new ChildItemDef();

            // DefId continues the list's numbering. After LoadProject's trim leaves two entries,
            // the first registered service gets DefId 3 and the next gets 4.
            itemsmanagementcnosolechilditem.DefId = itemsmanagementserviceconfig.ChildItems.ChildItems.Count + 1;
            itemsmanagementserviceconfig.ChildItems.ChildItems.Add(itemsmanagementcnosolechilditem);

			// A ServiceDefinitionAttribute with a SettingsType redirects the serialization check
			// to that settings class. Otherwise the service class itself is checked.
			var defattr = (ServiceDefinitionAttribute)type.GetCustomAttributes(typeof(ServiceDefinitionAttribute), true).FirstOrDefault();
			var rtype = defattr != null && defattr.SettingsType != null ? defattr.SettingsType : type;

		    var serializationTypeAttribute =
		        (SerializationTypeAttribute) Attribute.GetCustomAttribute(rtype, typeof (SerializationTypeAttribute));

            var displayName = DisplayNameAttributeHlp.GetName(type);

            // XML-serialized settings get a dedicated item type named "Config.Service.<refName>",
            // built from the persist class or the settings class. Other services become a plain
            // item carrying only the display name.
            if (serializationTypeAttribute != null && serializationTypeAttribute.Type == SerializationType.Xml)
            {
                var persistClassType = serializationTypeAttribute.PersistClassType ?? rtype;
                itemsmanagementcnosolechilditem.ItemType =
                    RegisterItemTypeForPersistType(persistClassType, "Config.Service." + refName, displayName, 
                        CommonItems.Item.TypeName);
            }
            else
            {
				itemsmanagementcnosolechilditem.DisplayName = displayName;
                itemsmanagementcnosolechilditem.ItemType = CommonItems.Item;
            }
		}

		/// <summary>
		/// Builds an editor item type mirroring a settings class. Browsable generic lists become
		/// child definitions, [RefProperty] properties become references, and the remaining
		/// properties become property types. If refName is already registered, the existing type is
		/// returned and nothing is rebuilt, so each refName is built once per TypesManager.
		/// </summary>
		private ItemType RegisterItemTypeForPersistType(Type persistType, string refName, string displayName, string defaultBaseType)
		{
            var itemType = (ItemType)TypesManager.Instance.TryGetType(TypeKind.Item, refName);
		    if (itemType != null)
		    {
                return itemType;
		    }

            // The base defaults to defaultBaseType. A [RefProperty] marked MainProperty overrides
            // it with the reference type for its kind; for TypeKind.Link that is LinkTypeRef's
            // TypeName. If several are marked, the last one wins.
            var persistitemtype = new PersistItemType { BaseType = defaultBaseType, DisplayName = displayName, Name = refName};

            foreach (var prop in TypeDescriptor.GetProperties(persistType))
            {
                var refAttr = (RefPropertyAttribute) ((PropertyDescriptor) prop).Attributes[typeof (RefPropertyAttribute)];
                if (refAttr != null && refAttr.MainProperty)
                    persistitemtype.BaseType = GetRefItemTypeForKind(refAttr.TypeKind).TypeName;
            }

            // The type is added, initialized and given its services before CreatedType and its
            // service configs are read below.
            TypesManager.Instance.Loader.AddType(persistitemtype);
            persistitemtype.InitType();
            persistitemtype.InitServices(TypesManager.Instance.Loader);

            itemType = (ItemType)persistitemtype.CreatedType;

			var propertiesConfig = (ItemPropertiesSetServiceConfig)itemType.GetServiceDef(typeof(ItemPropertiesSetService)).ServiceConfig;

            var itemsManagementConfig = (ItemsManagementConfig)itemType.GetServiceDef(typeof(ItemsManagementService)).ServiceConfig;

            // The child definitions are rebuilt from scratch for this type.
            itemsManagementConfig.ChildItems = new ChildItemDef();

			// An instance is created only to read default values, which become the initial values
			// of the registered property types. This needs a public parameterless constructor.
			var rtypeobj = Activator.CreateInstance(persistType);
			// LoadItemCustomService advances its own counter at the same points, lists and
			// non-main references, so the DefIds it passes match the ones assigned here.
			var nextDefId = 1;
            foreach (var prop in TypeDescriptor.GetProperties(persistType))
            {
                var propDescriptor = ((PropertyDescriptor)prop);
                var refAttr = (RefPropertyAttribute)propDescriptor.Attributes[typeof(RefPropertyAttribute)];

                // Only browsable properties whose type is a generic IList are treated as
                // collections; the first generic argument is taken as the element type.
                if (propDescriptor.IsBrowsable && 
                    typeof(IList).IsAssignableFrom(propDescriptor.PropertyType) && propDescriptor.PropertyType.IsGenericType)
                {
                    var elementType = propDescriptor.PropertyType.GetGenericArguments().First();

                    // Reference elements use the ref item type for their kind. Other elements
                    // recursively get their own item type, named "Config.Service.<element
                    // FullName>" and based on IndependentItem.
                    var type = refAttr != null 
                        ? GetRefItemTypeForKind(refAttr.TypeKind)
                        : RegisterItemTypeForPersistType(
                            elementType, "Config.Service." + elementType.FullName, DisplayNameAttributeHlp.GetName(elementType), CommonItems.IndependentItem.TypeName);

                    // Reference items are named by their display name alone, while other elements
                    // are numbered, for example "{DisplayName} {Number}" giving "Rule 2".
                    var childItemDef = new ChildItemDef
                        {
                            DefId = 1,
                            DisplayNameFormat = type.Is(ConfigItems.ItemRef) ? "{DisplayName}" : "{DisplayName} {Number}",
                            ItemType = type
                        };

                    var flatCollectionAttr = (CollectionPropertyAttribute)propDescriptor.Attributes[typeof(CollectionPropertyAttribute)];

                    // A flat collection places its elements directly under the item with their own
                    // DefId. Otherwise a single mandatory container (MinCount = MaxCount = 1)
                    // named after the property holds them, and inside it the element definition
                    // keeps DefId 1. For properties [flat list A, list B, non-main ref C], the
                    // DefIds are 1, 2 and 3.
                    if (flatCollectionAttr != null && flatCollectionAttr.FlatCollection)
                    {
                        childItemDef.DefId = nextDefId++;
                        itemsManagementConfig.ChildItems.ChildItems.Add(childItemDef);
                    }
                    else
                    {
                        itemsManagementConfig.ChildItems.ChildItems.Add(new ChildItemDef
                            {
                                ItemType = CommonItems.Item,
                                DefId = nextDefId++,
                                MinCount = ItemValueProvider.One,
                                MaxCount = ItemValueProvider.One,

                                RefName = propDescriptor.Name,
                                DisplayName = propDescriptor.DisplayName,
                                NeutralDisplayName = propDescriptor.DisplayName,

                                ChildItems = new[] { childItemDef }.ToList(),
                            });
                    }

                    // For reference elements, GetItemTypeByRefType maps the ref type to its target
                    // meta-type (ItemTypeRef to ItemType, and so on). The condition pairs an
                    // InsertInheritorTrigger on that type with EqualsTrigger.TrueTrigger.
                    if (childItemDef.ItemType.Is(ConfigItems.ItemRef))
                    {
                        var reftype = GetItemTypeByRefType(childItemDef.ItemType);

                        childItemDef.Condition = new MultiTrigger
                            {
                                Triggers = new TriggerBase[]
                                    {
                                        new InsertInheritorTrigger { AncestorType = reftype },
                                        EqualsTrigger.TrueTrigger
                                    }
                            };
                    }
                }
                else if (refAttr != null)
                {
                    // A MainProperty reference was already turned into the base type above, so
                    // only other references add a child: a mandatory single item of the ref type,
                    // named after the property.
                    if (!refAttr.MainProperty)
                    {
                        var type = GetRefItemTypeForKind(refAttr.TypeKind);
                        itemsManagementConfig.ChildItems.ChildItems.Add(
                            new ChildItemDef
                            {
                                ItemType = type, 
                                DefId = nextDefId++, 
                                MinCount = ItemValueProvider.One, 
                                MaxCount = ItemValueProvider.One, 
                                RefName = propDescriptor.Name, 
                                DisplayName = propDescriptor.DisplayName
                            });
                    }
                }
                else if (XmlConfigStoreService.GetStandartPropertyType(propDescriptor.DisplayName) == null)
                {
                    var propType = TypesManager.Instance.RegisterPropertyType(
                        itemType.TypeName + "." + propDescriptor.Name, 
                        propDescriptor.PropertyType, 
                        propDescriptor.DisplayName, 
                        propDescriptor.GetValue(rtypeobj), 
                        propDescriptor.IsBrowsable,
                        propDescriptor.IsReadOnly,
                        propDescriptor.Category,
                        propDescriptor.Description);

                    propertiesConfig.Properties.Add(new PropertyDef
                    {
                        PropertyType = propType,
                        Browsable = propDescriptor.IsBrowsable
                    });

                }
            }

            return itemType;
		}

        /// <summary>
        /// With a non-empty refName this is idempotent: an existing child with that refName is
        /// returned unchanged, and its display name is not updated. With a null or empty refName a
        /// new child is always inserted. This reuse is what lets later passes address items created
        /// earlier by name.
        /// </summary>
        public ItemInstance InsertItem(ItemInstance parentItem, ItemType itemType, string displayName, string refName)
		{
		    if (!string.IsNullOrEmpty(refName))
		    {
		        var currentItem = parentItem.FindChildByRefName(refName);
		        if (currentItem != null)
		            return currentItem;
		    }

			var item = parentItem.ManagementService.InsertChild(itemType, null, displayName, refName, null);

		    return item;
		}

        /// <summary>
        /// Imports the standard types from the executable's Config\Types folder into
        /// AllImportedTypes/&lt;group&gt;, and rebuilds the service's alias map from the aliases
        /// found there. A later file wins for the same alias.
        /// </summary>
        public void CreateDefaultItems()
	    {
            var typeDefs = new Dictionary<string, LoadedTypeDef>();
            var typeAliases = new List<LoadedAlias>();
            var exeDir = Path.Combine(PathUtils.ExecutableDirectory, @"Config\Types");
            ScanTypes(PathUtils.ExecutableDirectory, exeDir, typeDefs, typeAliases);
            _service._standardAliases = new Dictionary<string, string>();

            foreach (var alias in typeAliases)
            {
                _service._standardAliases[alias.TypeRef.Alias] = alias.TypeRef.Type;
            }

            foreach (var typeDef in typeDefs.Values)
            {
                // Item kinds map to ImportedItemType and the other known kinds to their usual
                // meta-types. A kind with no mapping gives null and is skipped.
                var importedType = GetImportedItemTypeForKind(typeDef.Type.TypeKind);
                if (importedType != null)
                {
                    var groupPath = GetGroupRefName(importedType);
                    var allImportedTypesNode = _project.RootItem.FindChildByRefName("AllImportedTypes");
                    var groupNode = allImportedTypesNode.FindChildByRefName(groupPath);
                    // The refName is NameOrDisplayName, which FindItem later uses to resolve
                    // references to standard types.
                    var node = InsertItem(groupNode, importedType, typeDef.Type.DisplayName, typeDef.Type.NameOrDisplayName);

                    node.SetProperty("Config.FileName", typeDef.FileName);
                    if (!String.IsNullOrEmpty(typeDef.Type.Description))
                    {
                        node.SetProperty(CommonProperties.Comment, typeDef.Type.Description);
                    }

                    if (importedType == ConfigItems.PropertyType)
                    {
                        SetPropertyProperties(node, (PersistPropertyType)typeDef.Type);
                    }

                    if (importedType == ConfigItems.LinkType)
                    {
                        SetLinkProperties(node, (PersistLinkType)typeDef.Type);
                    }
                }
            }
	    }

		/// <summary>
		/// Walks the tree depth-first, reading every *.xml file in a folder before descending into
		/// its subfolders. All results go into the shared collections.
		/// </summary>
		private void ScanTypes(string pathBase, string path, Dictionary<string, LoadedTypeDef> types, List<LoadedAlias> aliases)
		{
			foreach (var file in Directory.GetFiles(path, "*.xml"))
			{
				ScanTypesFile(pathBase, file, types, aliases);
			}
			foreach (var subDir in Directory.GetDirectories(path))
			{
				ScanTypes(pathBase, subDir, types, aliases);
			}
		}

		private void ScanTypesFile(string pathBase, string file, Dictionary<string, LoadedTypeDef> types, List<LoadedAlias> aliases)
		{
			try
			{
                var basePath = Path.Combine(pathBase, @"Config\Types");
                // Strips the Config\Types prefix and its separator. With pathBase "Proj", the file
                // "Proj\Config\Types\Sub\a.xml" becomes "Sub\a.xml". This holds because ScanTypes
                // is always started at that folder.
                var relFile = file.Substring(basePath.Length + 1);

                // If a file fails to load or parse, the error is logged with the file path and the
                // rest of the scan goes on. Entries added from that file before the failure stay.
                var typesFile = XmlSerializerCache.Load<PersistTypesFile>(file);
				if (typesFile.Types != null)
				{
					foreach (var persistType in typesFile.Types)
					{
                        var key = persistType.TypeKind + ":" + persistType.NameOrDisplayName;

                        types[key] = new LoadedTypeDef
                            {
                                Type = persistType,
                                BasePath = pathBase,
                                FileName = relFile
                            };
					}
				}

				if (typesFile.TypeReferences != null)
				{
					foreach (var alias in typesFile.TypeReferences)
					{
						aliases.Add(new LoadedAlias
							{
								TypeRef = alias,
								FileName = relFile
							});
					}
				}
			}
			catch (Exception exc)
			{
				TimedTrace.WriteException(exc, file);
			}
		}

        /// <summary>
        /// Creates the placeholder item for one type in its group folder. If no DisplayName is set,
        /// the Name is shown and no refName is passed. A kind that GetItemTypeForKind doesn't map
        /// makes this throw, and LoadProject's catch logs it.
        /// </summary>
        private void PreLoadItem(LoadedTypeDef loadedType, TypeKind typeKind)
		{
		    var itemType = GetItemTypeForKind(typeKind);
            var directory = _project.RootItem.FindChildByRefName(GetGroupRefName(itemType));
            var parentItem = directory;
            var item = InsertItem(parentItem, itemType, loadedType.Type.DisplayName ?? loadedType.Type.Name, (loadedType.Type.DisplayName != null
		        ? loadedType.Type.NameOrDisplayName
		        : null));

            item.SetProperty("Config.FileName", loadedType.FileName);
            // The icon is looked up under the root the type was scanned from, using the item's
            // actual RefName. It is applied only if the file exists.
            var icon = IconHelper.GetIconFileNameForType(loadedType.BasePath, item.RefName, typeKind);
            if (File.Exists(icon))
            {
                ItemAppearanceService.SetIcon(icon, item, CommonProperties.Icon);
            }
		}

		/// <summary>
		/// Aliases are keyed by the target class name, with the alias as the display name. Several
		/// aliases of the same class therefore share one item, and the last one sets
		/// Config.FileName.
		/// </summary>
		private void LoadTypeReference(LoadedAlias loadedAlias)
		{
		    var item = InsertItem(_project.RootItem.FindChildByRefName("TypeReferences"), 
                ConfigItems.TypeReference,
                 loadedAlias.TypeRef.Alias, loadedAlias.TypeRef.Type);
            
            item.SetProperty("Config.FileName", loadedAlias.FileName);
		}

		/// <summary>
		/// Maps a meta-type to the refName of its folder under the root, and under AllImportedTypes
		/// as well. ImportedItemType shares the "Items" folder with ItemType. Any other type
		/// throws.
		/// </summary>
		private string GetGroupRefName(ItemType itemType)
		{
		    if (itemType == ConfigItems.ItemType || itemType == ConfigItems.ImportedItemType)
				return "Items";
            if (itemType == ConfigItems.PropertyType)
				return "Properties";
            if (itemType == ConfigItems.ProjectType)
				return "Projects";
            if (itemType == ConfigItems.LinkType)
				return "Links";
            if (itemType == ConfigItems.VisualType)
				return "Visuals";

			throw new ArgumentException("Тип не опознан : " + itemType.TypeName);
		}

		/// <summary>
		/// Checks run in order using Is, so a type deriving from one of these ref types maps the
		/// same way. A type matching none of them throws.
		/// </summary>
		private ItemType GetItemTypeByRefType(ItemType itemType)
		{
		    if (itemType.Is(ConfigItems.ItemTypeRef))
				return ConfigItems.ItemType;
            if (itemType.Is(ConfigItems.PropertyTypeRef))
				return ConfigItems.PropertyType;
            if (itemType.Is(ConfigItems.LinkTypeRef))
				return ConfigItems.LinkType;
            if (itemType.Is(ConfigItems.VisualTypeRef))
				return ConfigItems.VisualType;

			throw new ArgumentException("Тип не опознан : " + itemType.TypeName);
		}

		/// <summary>
		/// Resolution order: the project's group folder, then the same group under
		/// AllImportedTypes. If neither has the name, a placeholder of the requested type is
		/// created under InvalidTypes with the name as both display name and refName. Because
		/// InsertItem reuses refNames, repeated lookups of the same missing name share one
		/// placeholder.
		/// </summary>
		private ItemInstance FindItem(ItemType itemType, string typeName)
		{
			var itemsSubDirPath = GetGroupRefName(itemType);
			var item = _project.RootItem.FindChildByRefName(itemsSubDirPath).FindChildByRefName(typeName);
			if (item == null)
				item = _project.RootItem.FindChildByRefName("AllImportedTypes").FindChildByRefName(itemsSubDirPath).FindChildByRefName(typeName);
			if (item == null && itemType != null)
			{
			    var invalidDirectory = _project.RootItem.FindChildByRefName("InvalidTypes");
			    item = InsertItem(invalidDirectory, itemType, typeName, typeName);
			}

			return item;
		}

		/// <summary>
		/// Fills an item created by PreLoadItem. Kinds with no meta-type are ignored.
		/// </summary>
		private void LoadItem(PersistTypeBase persistItem)
		{
		    var itemType = GetItemTypeForKind(persistItem.TypeKind);
			if (itemType == null)
				return;

		    var item = FindItem(itemType, persistItem.NameOrDisplayName);

			// No base and IndependentItem both leave the item unlinked. A base of plain Item marks
			// the type as not inheritable. Any other base becomes a BaseType link, to an
			// InvalidTypes placeholder if that base is unknown.
			if (persistItem.BaseType != null && persistItem.BaseType != CommonItems.IndependentItem.TypeName)
			{
			    if (persistItem.BaseType == CommonItems.Item.TypeName)
			    {
					item.SetProperty("Inheritable", false);
			    }
			    else
			    {
                    var baseItem = FindItem(itemType, persistItem.BaseType);
                    item.GetService<LinksManagementService>().SetLink(ConfigTypes.BaseType, baseItem);
			    }
			}

            if (!String.IsNullOrEmpty(persistItem.Description))
            {
				item.SetProperty(CommonProperties.Comment, persistItem.Description);
            }

			if (itemType == ConfigItems.PropertyType)
			{
				SetPropertyProperties(item, (PersistPropertyType)persistItem);
			}

            if (itemType == ConfigItems.LinkType)
            {
				SetLinkProperties(item, (PersistLinkType)persistItem);
            }

		    // Each extra XML element is one service configuration, named by the service. It is
		    // deserialized only when that service's settings are XML-serialized, otherwise obj
		    // stays null. A failing element is logged and the remaining elements are still
		    // processed.
		    if (persistItem.OtherElements != null)
		    {
		        foreach (var xElem in persistItem.OtherElements)
		        {
		            try
		            {
		                var itemServiceType = _service.ResolveType(xElem.Name);
		                var defattr = (ServiceDefinitionAttribute) itemServiceType.GetCustomAttributes(typeof (ServiceDefinitionAttribute), true).FirstOrDefault();
		                var rtype = defattr != null && defattr.SettingsType != null ? defattr.SettingsType : itemServiceType;

		                var serializationTypeAttribute = (SerializationTypeAttribute) Attribute.GetCustomAttribute(rtype, typeof (SerializationTypeAttribute));

		                var persistClass = rtype;
		                object obj = null;
		                if (serializationTypeAttribute != null && serializationTypeAttribute.Type == SerializationType.Xml)
		                {
		                    if (serializationTypeAttribute.PersistClassType != null)
		                        persistClass = serializationTypeAttribute.PersistClassType;

		                    PersistStreamWorker conv = new XmlPersistStreamWorker {PersistClassType = persistClass};
		                    obj = conv.Load(xElem);
		                }

		                // ItemsManagement and ItemPropertiesSet are loaded into the children of
		                // those names. Every other service gets a child of its
		                // "Config.Service.<name>" type, registered by RegisterTypesReference,
		                // which is filled from the deserialized settings.
		                if (typeof(ItemsManagementService).IsAssignableFrom(itemServiceType))
		                {
		                    LoadItemsManagement(item,
		                        item.FindChildByRefName("ItemsManagement"),
                                ((PersistItemsManagementConfig)obj).ChildItems,
                                "");
		                }
		                else if (typeof(ItemPropertiesSetService).IsAssignableFrom(itemServiceType))
		                {
		                    LoadItemProperties(item.FindChildByRefName("ItemPropertiesSet"), (PersistItemPropertiesSetServiceConfig)obj);
		                } else
		                {
		                    var serviceType = TypesManager.Instance.GetItemType("Config.Service." + xElem.Name);
		                    var serviceItem = InsertItem(item, serviceType, null, xElem.Name);
		                    if (obj != null)
		                        LoadItemCustomService(serviceItem, obj);
		                }
		            }
		            catch (Exception exc)
		            {
                        TimedTrace.WriteException(exc);
		            }
		        }
		    }
		}

		/// <summary>
		/// Copies the flags, then classifies the stored value type name. If it falls in the
		/// PropertyValueTypes.Другой category, the name must also resolve through the service. Then
		/// it is kept as CustomValueTypeName; otherwise the value type falls back to
		/// PropertyValueTypes.Строковый and the error is logged.
		/// </summary>
		private void SetPropertyProperties(ItemInstance item, PersistPropertyType persistType)
		{
			item.SetProperty("Browsable", persistType.Browsable);
			item.SetProperty("ReadOnly", persistType.ReadOnly);
			item.SetProperty("Category", persistType.Category);
			item.SetProperty("InitialValue", persistType.InitialValue);
			item.SetProperty(ConfigProperties.Property.NonSerialized, persistType.NonSerialized);

			var valueTypeId = PropertyValueTypesConvertor.TypeToPropertyType(TypeHlp.StringToType(persistType.ValueType, false, false));
			item.SetProperty("ValueType", valueTypeId);
			if (valueTypeId == PropertyValueTypes.Другой)
			{
				try
				{
					_service.ResolveType(persistType.ValueType);
					item.SetProperty("CustomValueTypeName", persistType.ValueType);
				}
				catch (Exception exc)
				{
					item.SetProperty("ValueType", PropertyValueTypes.Строковый);
					TimedTrace.WriteException(exc);
				}
			}
		}

		/// <summary>
		/// Copies the link type's connection rules onto the item.
		/// </summary>
		private void SetLinkProperties(ItemInstance item, PersistLinkType persistType)
		{
			item.SetProperty("SingleSource", persistType.SingleSource);
			item.SetProperty("SingleTarget", persistType.SingleTarget);
			item.SetProperty("CanConnectParentChild", persistType.CanConnectParentChild);
		}

		/// <summary>
		/// Fills an item of a type built by RegisterItemTypeForPersistType from a deserialized
		/// settings object. Properties are walked in the same descriptor order with the same DefId
		/// counting, so a flat list lands in the definition created for it.
		/// </summary>
		private void LoadItemCustomService(ItemInstance item, object config)
		{
			var nextDefId = 1;
            foreach (PropertyDescriptor prop in TypeDescriptor.GetProperties(config))
			{
                var propValue = prop.GetValue(config);
                var refAttr = (RefPropertyAttribute)prop.Attributes[typeof(RefPropertyAttribute)];
                if (prop.IsBrowsable && 
                    typeof(IList).IsAssignableFrom(prop.PropertyType) && prop.PropertyType.IsGenericType)
                {
                    // The DefId is reserved even when the list is null, so the properties after it
                    // still line up with the numbering in RegisterItemTypeForPersistType.
                    var listDefId = nextDefId++;
                    if (propValue != null)
                    {
                        var elementType = prop.PropertyType.GetGenericArguments().First();

                        var type = refAttr != null ? GetRefItemTypeForKind(refAttr.TypeKind) :
                            TypesManager.Instance.GetItemType("Config.Service." + elementType.FullName);
                        var flatCollectionAttr = (CollectionPropertyAttribute)prop.Attributes[typeof(CollectionPropertyAttribute)];
                        // Flat collections insert straight into the item. Others insert into the
                        // mandatory container child named after the property, whose only element
                        // definition has DefId 1.
                        var parentItem = (flatCollectionAttr != null && flatCollectionAttr.FlatCollection) 
                            ? item : item.FindChildByRefName(prop.Name);
                        var insertComposition = type.Is(ConfigItems.ItemRef);

                        foreach (var listObj in (IList)propValue)
                        {
                            // The "{DisplayName} {Number}" string is passed only for non-reference
                            // elements, the same pattern RegisterItemTypeForPersistType gives
                            // those child definitions.
                            var refItem = parentItem.ManagementService.InsertChild(type, null, null, null, insertComposition ? null : "{DisplayName} {Number}", 
                                defId: (flatCollectionAttr != null && flatCollectionAttr.FlatCollection) ? listDefId : 1);

                            // Reference lists hold type names as strings, and each becomes a
                            // Reference link resolved through FindItem. Object elements are filled
                            // recursively.
                            if (refAttr != null)
                            {
                                var subitem = FindItem(GetItemTypeForKind(refAttr.TypeKind), (string)listObj);
                                refItem.GetService<LinksManagementService>().SetLink(ConfigTypes.Reference, subitem);
                            }
                            else
                            {
                                LoadItemCustomService(refItem, listObj);
                            }
                        }
                    }
                }
                else if (refAttr != null)
                {
                    // An empty or missing name leaves the link unset. The main reference links the
                    // item itself, since it stands for the base type; others link the mandatory
                    // child named after the property.
                    if (!String.IsNullOrEmpty ((string)propValue))
                    {
                        var theItem = refAttr.MainProperty ? item : item.FindChildByRefName(prop.Name);

                        var subitem = FindItem(GetItemTypeForKind(refAttr.TypeKind), (string)propValue);
                        theItem.GetService<LinksManagementService>().SetLink(ConfigTypes.Reference, subitem);
                    }
                    // Non-main references advance the counter whether set or not, mirroring the
                    // child definition added for them at registration.
                    if (!refAttr.MainProperty)
                    {
                        nextDefId++;
                    }
                }
                else if (propValue != null)
                {
                    // Values whose display name maps to a standard property go there. Others are
                    // stored under the property's own name.
                    var standardProperty = XmlConfigStoreService.GetStandartPropertyType(prop.DisplayName);
                    if (standardProperty != null)
                        item.SetProperty(standardProperty, propValue);
                    else
                        item.SetProperty(prop.Name, propValue);
                }
            }
		}

        /// <summary>
        /// Project has no reference type, so it and any other kind throw NotSupportedException.
        /// </summary>
        private ItemType GetRefItemTypeForKind(TypeKind typeKind)
        {
            switch (typeKind)
            {
                case TypeKind.Item:
                    return ConfigItems.ItemTypeRef;
                case TypeKind.Property:
                    return ConfigItems.PropertyTypeRef;
                case TypeKind.Link:
                    return ConfigItems.LinkTypeRef;
                case TypeKind.Visual:
                    return ConfigItems.VisualTypeRef;
                default:
                    throw new NotSupportedException(typeKind.ToString());
            }
        }

        /// <summary>
        /// Only the Item kind differs between imported and project types.
        /// </summary>
        private ItemType GetImportedItemTypeForKind(TypeKind typeKind)
        {
            if (typeKind == TypeKind.Item)
                return ConfigItems.ImportedItemType;
            return GetItemTypeForKind(typeKind);
        }

        /// <summary>
        /// Returns null for kinds without a meta-type; LoadItem treats that as nothing to load.
        /// </summary>
        private ItemType GetItemTypeForKind(TypeKind typeKind)
        {
            switch (typeKind)
            {
                case TypeKind.Item:
                    return ConfigItems.ItemType;
                case TypeKind.Property:
                    return ConfigItems.PropertyType;
                case TypeKind.Link:
                    return ConfigItems.LinkType;
                case TypeKind.Visual:
                    return ConfigItems.VisualType;
                case TypeKind.Project:
                    return ConfigItems.ProjectType;
                default:
			        return null;
            }
        }

        /// <summary>
        /// A null config, as when the service element was not deserialized, leaves the set empty.
        /// </summary>
        private void LoadItemProperties(ItemInstance item, PersistItemPropertiesSetServiceConfig config)
		{
			if (config == null)
				return;

			if (config.PropertyDefs != null)
				foreach (var propDef in config.PropertyDefs)
				{
					// Each property definition becomes a new value node with no refName, so
					// duplicates are kept. It is linked to the property type, a placeholder if
					// unknown, and carries the value when one is given.
					var refitem = InsertItem(item, ConfigItems.PropertyTypeRefValue, null, null);
					var subitem = FindItem(ConfigItems.PropertyType, propDef.TypeName);
					refitem.GetService<LinksManagementService>().SetLink(ConfigTypes.Reference, subitem);

					if (propDef.Value != null)
						refitem.SetProperty(ConfigProperties.PropertyRefValue, propDef.Value);
				}

			// Property types declared inline are created under the set with the same naming rules
			// as PreLoadItem, plus their description and flags.
			if (config.PropertyTypes != null)
				foreach (var propType in config.PropertyTypes)
				{
					var propitem = InsertItem(item, ConfigItems.PropertyType, propType.DisplayName ?? propType.Name,
												   propType.DisplayName != null ? propType.NameOrDisplayName : null);

				    if (!String.IsNullOrEmpty(propType.Description))
				    {
						propitem.SetProperty(CommonProperties.Comment, propType.Description);
				    }

					SetPropertyProperties(propitem, propType);
				}

		}

        /// <summary>
        /// Recursively mirrors a child item definition tree under item. pathFromRoot collects the
        /// dotted identity names, so nested children find icons named "&lt;host
        /// RefName&gt;.&lt;path&gt;".
        /// </summary>
        private void LoadItemsManagement(ItemInstance hostItem, ItemInstance item, PersistChildItem persistItem, string pathFromRoot)
		{
			if (persistItem == null)
				return;

			if (persistItem.ChildItems != null)
			{
				var nextDefId = 1;
				foreach (var persistChild in persistItem.ChildItems)
				{
				    var itemsManagement = InsertItem(item, ConfigItems.ItemsManagementServiceChildItem, persistChild.DisplayName, persistChild.RefName);

                    var refname = persistChild.IdentityName;
				    var fullPath = String.IsNullOrEmpty(pathFromRoot) ? refname : pathFromRoot + "." + refname;

                    var iconFile = IconHelper.GetIconFileNameForType(_location, hostItem.RefName + "." + fullPath, TypeKind.Item);
                    if (File.Exists(iconFile))
                    {
                        ItemAppearanceService.SetIcon(iconFile, itemsManagement, CommonProperties.Icon);
                    }

					// The count limits are stored as their original strings and only when present.
					if (!string.IsNullOrEmpty(persistChild.Count))
						itemsManagement.SetProperty("Count", persistChild.Count);

					if (!string.IsNullOrEmpty(persistChild.MinCount))
						itemsManagement.SetProperty("MinCount", persistChild.MinCount);

					if (!string.IsNullOrEmpty(persistChild.MaxCount))
						itemsManagement.SetProperty("MaxCount", persistChild.MaxCount);

					if (!string.IsNullOrEmpty(persistChild.InitialCount))
						itemsManagement.SetProperty("InitialCount", persistChild.InitialCount);

				    // Missing DefIds are numbered after the largest one seen so far at this level,
				    // and the counter is local to each call. For DefIds [0, 5, 0], the result is
				    // 1, 5, 6. The numbered value is also written back into the persisted child.
				    if (persistChild.DefId == 0)
				    {
					    persistChild.DefId = nextDefId++;
				    }
				    else if (persistChild.DefId >= nextDefId)
				    {
				        nextDefId = persistChild.DefId + 1;
				    }

                    itemsManagement.SetProperty("ChildDefId", persistChild.DefId);

                    // Per-definition property values go into a child with the refName
                    // "ItemPropertiesSet". Each value links to its property type.
                    if (persistChild.PropertyDefs != null && persistChild.PropertyDefs.Length > 0)
                    {
                        var propertiesSet = InsertItem(itemsManagement, CommonItems.Item, null, "ItemPropertiesSet");
                        
                        foreach (var propDef in persistChild.PropertyDefs)
                        {
                            var refitem = InsertItem(propertiesSet, ConfigItems.PropertyTypeRefValue, null, null);
                            if (!string.IsNullOrEmpty(propDef.Value))
                                refitem.SetProperty(ConfigProperties.PropertyRefValue, propDef.Value);
                            refitem.GetService<LinksManagementService>().SetLink(ConfigTypes.Reference, FindItem(ConfigItems.PropertyType, propDef.TypeName));
                        }
                    }

                    // A child definition without a type name refers to the plain Item type.
                    itemsManagement.GetService<LinksManagementService>().SetLink(ConfigTypes.Reference, 
                        FindItem(ConfigItems.ItemType, persistChild.TypeName ?? CommonItems.Item.TypeName));


                    if (persistChild.Condition != null)
					{
						InsertItemsManagementMultiCondition(itemsManagement, persistChild.Condition);
					}

                    // Recursion uses the new node as the parent and the extended path.
                    LoadItemsManagement(hostItem, itemsManagement, persistChild, fullPath);
				}
			}
		}

		/// <summary>
		/// Rebuilds a persisted trigger tree as editor items under a "Condition" child. All is
		/// written only when true, and a missing trigger list adds nothing.
		/// </summary>
		private void InsertItemsManagementMultiCondition(ItemInstance parentItem, PersistMultiTrigger persistMultiTrigger)
		{
			if (persistMultiTrigger.Triggers == null)
				return;

			var childCond = InsertItem(parentItem, ConfigItems.ItemsManagementMultiTrigger, null, "Condition");
			if (persistMultiTrigger.All)
				childCond.SetProperty("All", persistMultiTrigger.All);

			foreach (var trigger in persistMultiTrigger.Triggers)
			{
				if (trigger is PersistMultiTrigger)
				{
                    InsertItemsManagementMultiCondition(childCond, (PersistMultiTrigger)trigger);
				}
				else if (trigger is PersistEqualsTrigger)
				{
					var trig = (PersistEqualsTrigger) trigger;
					var nodeTrigger = InsertItem(childCond, ConfigItems.PropertyTypeRefValue, null, null);
					// A Value1 in braces names a property type. "{Color}" has length 7, so
					// Substring(1, 5) gives "Color", which is linked. Value2 becomes the compared
					// value.
					if (!string.IsNullOrEmpty(trig.Value1) && trig.Value1.StartsWith("{"))
					{
						var propTypeName = trig.Value1.Substring(1, trig.Value1.Length - 2);
						var refItem = FindItem(ConfigItems.PropertyType, propTypeName);
						nodeTrigger.GetService<LinksManagementService>().SetLink(ConfigTypes.Reference, refItem);
					}

					if (!string.IsNullOrEmpty(trig.Value2))
					    nodeTrigger.SetProperty(ConfigProperties.PropertyRefValue, trig.Value2);
				}
				else if (trigger is PersistInsertInheritorTrigger)
				{
					// An inheritor trigger becomes a node linked to its ancestor type, with
					// optional children for the ancestor link type, a property check and an
					// intermediate type. Each child is linked through FindItem.
					var trig = (PersistInsertInheritorTrigger) trigger;
					var nodeTrigger = InsertItem(childCond, ConfigItems.ItemsManagementInheritorTrigger, Resources.XmlConfigStoreLoader_InsertItemsManagementMultiCondition_Вставка_экземпляра, null);

					if (!string.IsNullOrEmpty(trig.AncestorTypeName))
					{
						var refItem = FindItem(ConfigItems.ItemType, trig.AncestorTypeName);
						nodeTrigger.GetService<LinksManagementService>().SetLink(ConfigTypes.Reference, refItem);
					}

					if (!string.IsNullOrEmpty(trig.LinkToAncestor))
					{
                        var tNodeTriggerAncestorLink = InsertItem(nodeTrigger, ConfigItems.LinkTypeRef, Resources.XmlConfigStoreLoader_InsertItemsManagementMultiCondition_Отношение_к_шаблону, "LinkToAncestor");

						var refItem = FindItem(ConfigItems.LinkType, trig.LinkToAncestor);
						tNodeTriggerAncestorLink.GetService<LinksManagementService>().SetLink(ConfigTypes.Reference, refItem);
					}

					if (!string.IsNullOrEmpty(trig.PropertyName))
					{
                        var tNodeTriggerPropertyCondition = InsertItem(nodeTrigger, ConfigItems.PropertyTypeRefValue, Resources.XmlConfigStoreLoader_InsertItemsManagementMultiCondition_Проверка_свойства, "PropertyCondition");

						var refItem = FindItem(ConfigItems.PropertyType, trig.PropertyName);
						tNodeTriggerPropertyCondition.GetService<LinksManagementService>().SetLink(ConfigTypes.Reference, refItem);
					}

					if (!string.IsNullOrEmpty(trig.IntermediateTypeName))
					{
                        var tNodeTriggerIntermediateType = InsertItem(nodeTrigger, ConfigItems.ItemsManagementInheritorTriggerIntermediate, Resources.XmlConfigStoreLoader_InsertItemsManagementMultiCondition_Промежуточный_элемент, "IntermediateType");

						var refItem = FindItem(ConfigItems.ItemType, trig.IntermediateTypeName);
                        tNodeTriggerIntermediateType.GetService<LinksManagementService>().SetLink(ConfigTypes.Reference, refItem);
                        // The intermediate node also keeps its path, and a link type to the
                        // intermediate element when one is given.
                        tNodeTriggerIntermediateType.SetProperty("Path", trig.IntermediatePath);

						if (!string.IsNullOrEmpty(trig.LinkToIntermediate))
						{
						    var tNodeTriggerIntermediateLink = InsertItem(tNodeTriggerIntermediateType, ConfigItems.LinkTypeRef, Resources.XmlConfigStoreLoader_InsertItemsManagementMultiCondition_Отношение_к_промежуточному_элементу, "LinkToIntermediate");

						    var refItem2 = FindItem(ConfigItems.LinkType, trig.LinkToIntermediate);
						    tNodeTriggerIntermediateLink.GetService<LinksManagementService>().SetLink(ConfigTypes.Reference, refItem2);
						}
					}
				}
			}
		}

	    /// <summary>
	    /// Service refNames RegisterTypesReference skips. The first two are the entries
	    /// LoadProject's trim keeps, so they are never added twice.
	    /// </summary>
	    private static string[] HideServices = new[] { "ItemPropertiesSet", "ItemsManagement", "ItemPropertiesPresenterService", "CopyToClipboardService", "PasteFromClipboardService", "DropTargetService", "ActionManager" };
	}
}
