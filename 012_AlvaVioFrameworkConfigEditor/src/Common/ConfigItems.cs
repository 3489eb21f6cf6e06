/*
 * Caches meta-model types of the Config editor in static fields and holds string constants for
 * reference names used in the XML schema. Each type is fetched from TypesManager.Instance by its
 * dotted name the first time its property is read. Every getter first calls Init, which subscribes
 * once to the TypesManager Unload event. When that event fires, the handler clears the
 * subscription flag, detaches itself and uses reflection to null every non-public static field
 * typed as TypeBase or a subtype. The next property read after an unload therefore subscribes
 * again and fetches a fresh type, so values cached before the unload are not handed out after it.
 */
namespace AlvaVio.Framework.ConfigEditor.Common
{
    using System.Reflection;

    using AlvaVio.Framework.Core.DataModel.Types;

    class ConfigItems
    {
        #region static

        /// <summary>
        /// Set by Init and cleared by Instance_Unload; it keeps the Unload handler from being
        /// attached more than once between unloads.
        /// </summary>
        private static bool _inited;

        /// <summary>
        /// Called at the top of each type getter; the first call after start-up or after an unload
        /// attaches Instance_Unload, and later calls do nothing.
        /// </summary>
        private static void Init()
        {
            if (!_inited)
            {
                _inited = true;
                TypesManager.Instance.Unload += new System.EventHandler(Instance_Unload);
            }
        }

        private static void Instance_Unload(object sender, System.EventArgs e)
        {
            _inited = false;
            // Removing a newly created delegate works because delegates for the same static method
            // compare equal; the handler detaches itself so a later Init can attach it again
            // without doubling it.
            TypesManager.Instance.Unload -= new System.EventHandler(Instance_Unload);

            // Reflection returns every private static field of this class, and only those typed as
            // TypeBase or a subtype are nulled. The bool flag is left alone, and the public
            // constants are not returned at all. A new cached type field is reset without extra
            // code as long as it stays private static.
            foreach (FieldInfo field in typeof(ConfigItems).GetFields(BindingFlags.NonPublic | BindingFlags.Static))
                if (typeof(TypeBase).IsAssignableFrom(field.FieldType))
                    field.SetValue(null, null);
        }

        #endregion

        /// <summary>
        /// Additional reference names for item instances
        /// </summary>
        public class RootRefNames
        {
            public const string Items = "Items";

            public const string Links = "Links";

            public const string Properties = "Properties";

            public const string Projects = "Projects";

            public const string Visuals = "Visuals";

            /// <summary>
            /// Has the same text as the literal that XmlConfigStoreService.ResolveType looks up
            /// under the project root, so renaming one without the other breaks display-name
            /// resolution there.
            /// </summary>
            public const string TypeReferences = "TypeReferences";

            public const string AllImportedTypes = "AllImportedTypes";

            public const string InvalidTypes = "InvalidTypes";
        }

        /* Names of specific item instances in XML schema*/

        public const string ProjectRootRefName = "RootItem";
        public const string ProjectItemsManagementService = "ProjectManagementService";
        public const string ItemsManagementRefName = "ItemsManagement";
        public const string PropertiesSetRefName = "ItemPropertiesSet";
        public const string ConditionRefName = "Condition";

        /// <summary>
        /// Ends with a dot, so concatenating it with a name gives a dotted name in the same style
        /// as the Config.* type names requested below.
        /// </summary>
        public const string ServiceItemPrefix = "Config.Service.";
        /* Item types in Config meta-model*/

        private static AlvaVio.Framework.Core.DataModel.Types.ItemType _itemType;
        /// <summary>
        /// The lazy pattern every getter here follows: the first read calls Init, finds _itemType
        /// null, asks TypesManager for Config.ItemType and caches the result. The second read
        /// returns the cached object without a lookup. After Unload the field is null again, and
        /// the third read repeats the lookup.
        /// </summary>
        public static AlvaVio.Framework.Core.DataModel.Types.ItemType ItemType
        {
            get
            {
                // Init runs before the cache is filled, so any value stored in the field is
                // already covered by an attached Unload handler that will clear it.
                Init();
                // If GetItemType yields null, nothing is cached, and the lookup is retried on
                // every read instead of being remembered as missing.
                if (_itemType == null)
                    _itemType = TypesManager.Instance.GetItemType("Config.ItemType");
                return _itemType;
            }
        }

        private static AlvaVio.Framework.Core.DataModel.Types.ItemType _importedItemType;
        public static AlvaVio.Framework.Core.DataModel.Types.ItemType ImportedItemType
        {
            get
            {
                Init();
                if (_importedItemType == null)
                    _importedItemType = TypesManager.Instance.GetItemType("Config.ImportedItemType");
                return _importedItemType;
            }
        }

        private static AlvaVio.Framework.Core.DataModel.Types.ItemType _propertyType;
        public static AlvaVio.Framework.Core.DataModel.Types.ItemType PropertyType
        {
            get
            {
                Init();
                if (_propertyType == null)
                    _propertyType = TypesManager.Instance.GetItemType("Config.PropertyType");
                return _propertyType;
            }
        }

        private static AlvaVio.Framework.Core.DataModel.Types.ItemType _projectType;
        public static AlvaVio.Framework.Core.DataModel.Types.ItemType ProjectType
        {
            get
            {
                Init();
                if (_projectType == null)
                    _projectType = TypesManager.Instance.GetItemType("Config.ProjectType");
                return _projectType;
            }
        }

        private static AlvaVio.Framework.Core.DataModel.Types.ItemType _linkType;
        public static AlvaVio.Framework.Core.DataModel.Types.ItemType LinkType
        {
            get
            {
                Init();
                if (_linkType == null)
                    _linkType = TypesManager.Instance.GetItemType("Config.LinkType");
                return _linkType;
            }
        }

        private static AlvaVio.Framework.Core.DataModel.Types.ItemType _visualType;
        public static AlvaVio.Framework.Core.DataModel.Types.ItemType VisualType
        {
            get
            {
                Init();
                if (_visualType == null)
                    _visualType = TypesManager.Instance.GetItemType("Config.VisualType");
                return _visualType;
            }
        }

        /* Item types(ad hoc) */
        private static AlvaVio.Framework.Core.DataModel.Types.ItemType _propertyTypeRef;
        /// <summary>
        /// The Ref types are a second group of lookups with their own fields; each requests its own
        /// dotted name, and nothing here links a Ref type to its counterpart above.
        /// </summary>
        public static AlvaVio.Framework.Core.DataModel.Types.ItemType PropertyTypeRef
        {
            get
            {
                Init();
                if (_propertyTypeRef == null)
                    _propertyTypeRef = TypesManager.Instance.GetItemType("Config.PropertyTypeRef");
                return _propertyTypeRef;
            }
        }

        private static AlvaVio.Framework.Core.DataModel.Types.ItemType _itemTypeRef;
        public static AlvaVio.Framework.Core.DataModel.Types.ItemType ItemTypeRef
        {
            get
            {
                Init();
                if (_itemTypeRef == null)
                    _itemTypeRef = TypesManager.Instance.GetItemType("Config.ItemTypeRef");
                return _itemTypeRef;
            }
        }

        private static AlvaVio.Framework.Core.DataModel.Types.ItemType _linkTypeRef;
        public static AlvaVio.Framework.Core.DataModel.Types.ItemType LinkTypeRef
        {
            get
            {
                Init();
                if (_linkTypeRef == null)
                    _linkTypeRef = TypesManager.Instance.GetItemType("Config.LinkTypeRef");
                return _linkTypeRef;
            }
        }

        private static AlvaVio.Framework.Core.DataModel.Types.ItemType _visualTypeRef;
        public static AlvaVio.Framework.Core.DataModel.Types.ItemType VisualTypeRef
        {
            get
            {
                Init();
                if (_visualTypeRef == null)
                    _visualTypeRef = TypesManager.Instance.GetItemType("Config.VisualTypeRef");
                return _visualTypeRef;
            }
        }

        private static AlvaVio.Framework.Core.DataModel.Types.ItemType _projectTypeRef;

        private static AlvaVio.Framework.Core.DataModel.Types.ItemType _propertyTypeRefValue;
        public static AlvaVio.Framework.Core.DataModel.Types.ItemType PropertyTypeRefValue
        {
            get
            {
                Init();
                if (_propertyTypeRefValue == null)
                    _propertyTypeRefValue = TypesManager.Instance.GetItemType("Config.PropertyTypeRefValue");
                return _propertyTypeRefValue;
            }
        }

        private static AlvaVio.Framework.Core.DataModel.Types.ItemType _itemsManagementServiceChildItem;
        /// <summary>
        /// The requested name has an extra dotted segment under ItemsManagement; the lookup uses
        /// the full string, so the property name and the type name need not match.
        /// </summary>
        public static AlvaVio.Framework.Core.DataModel.Types.ItemType ItemsManagementServiceChildItem
        {
            get
            {
                Init();
                if (_itemsManagementServiceChildItem == null)
                    _itemsManagementServiceChildItem = TypesManager.Instance.GetItemType("Config.ItemsManagement.ChildItem");
                return _itemsManagementServiceChildItem;
            }
        }

        private static AlvaVio.Framework.Core.DataModel.Types.ItemType _itemsManagementServiceAvailableChild;

        private static AlvaVio.Framework.Core.DataModel.Types.ItemType _itemsManagementMultiTrigger;
        public static AlvaVio.Framework.Core.DataModel.Types.ItemType ItemsManagementMultiTrigger
        {
            get
            {
                Init();
                if (_itemsManagementMultiTrigger == null)
                    _itemsManagementMultiTrigger = 
                        TypesManager.Instance.GetItemType("Config.ItemsManagement.MultiTrigger");
                return _itemsManagementMultiTrigger;
            }
        }

        private static AlvaVio.Framework.Core.DataModel.Types.ItemType _itemsManagementInheritorTrigger;
        public static AlvaVio.Framework.Core.DataModel.Types.ItemType ItemsManagementInheritorTrigger
        {
            get
            {
                Init();
                if (_itemsManagementInheritorTrigger == null)
                    _itemsManagementInheritorTrigger =
                        TypesManager.Instance.GetItemType("Config.ItemsManagement.InsertInheritorTrigger");
                return _itemsManagementInheritorTrigger;
            }
        }

        private static AlvaVio.Framework.Core.DataModel.Types.ItemType _itemsManagementInheritorTriggerIntermediate;
        public static AlvaVio.Framework.Core.DataModel.Types.ItemType ItemsManagementInheritorTriggerIntermediate
        {
            get
            {
                Init();
                if (_itemsManagementInheritorTriggerIntermediate == null)
                    _itemsManagementInheritorTriggerIntermediate =
                        TypesManager.Instance.GetItemType("Config.ItemsManagement.InsertInheritorTrigger.Intermediate");
                return _itemsManagementInheritorTriggerIntermediate;
            }
        }

        /// <summary>
        /// Reference names used with the InsertInheritor trigger types above; as public constants
        /// they lie outside the reflection reset.
        /// </summary>
        public class InsertInheritorRefNames
        {
            public const string IntermediateType = "IntermediateType";
            public const string PropertyCondition = "PropertyCondition";
            public const string LinkToAncestor = "LinkToAncestor";
            public const string LinkToIntermediate = "LinkToIntermediate";
        }

        private static AlvaVio.Framework.Core.DataModel.Types.ItemType _file;
        public static AlvaVio.Framework.Core.DataModel.Types.ItemType File
        {
            get
            {
                Init();
                if (_file == null)
                    _file = TypesManager.Instance.GetItemType("Config.File");
                return _file;
            }
        }

        private static AlvaVio.Framework.Core.DataModel.Types.ItemType _typeReference;
        public static AlvaVio.Framework.Core.DataModel.Types.ItemType TypeReference
        {
            get
            {
                Init();
                if (_typeReference == null)
                    _typeReference = TypesManager.Instance.GetItemType("Config.TypeReference");
                return _typeReference;
            }
        }

        private static AlvaVio.Framework.Core.DataModel.Types.ItemType _itemRef;
        /// <summary>
        /// This getter requests Config.Ref, not a name built from the property name, so searching
        /// for the type name by property name will not find it.
        /// </summary>
        public static AlvaVio.Framework.Core.DataModel.Types.ItemType ItemRef
        {
            get
            {
                Init();
                if (_itemRef == null)
                    _itemRef = TypesManager.Instance.GetItemType("Config.Ref");
                return _itemRef;
            }
        }
    }
}
