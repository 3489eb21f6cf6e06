/*
 * Holds per-type settings for the items management service and prepares child item definitions
 * when types are loaded. Display name format and weight fall back first to the base type's config
 * for the same service, then to built-in defaults, and cache whatever they find. StaticInit
 * inserts a group item into every child list that users can add to, and only then runs PreInit and
 * PostInit on the child tree. Child definitions to refresh on a property change are collected in a
 * dictionary keyed by property type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Library.LanguageService;
using AlvaVio.Library.Persistence;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.DataModel.Types.Persist;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement.Persistance;
using AlvaVio.Framework.Core.Properties;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement.Triggers;

namespace AlvaVio.Framework.Core.Services.Item.ItemsManagement
{
    [SerializationType(SerializationType.Xml, typeof(PersistItemsManagementConfig))]
    public class ItemsManagementConfig : ItemServiceConfig
    {
        public bool CanAddGroupItem = true;

        public ChildItemDef ChildItems;

        /// <summary>
        /// Maps a property type to the child definitions to update when that property changes; it
        /// is filled through AddUpdateChildByPropertyChange.
        /// </summary>
        private readonly Dictionary<PropertyType, List<ChildItemDef>> _updateChildByPropertyChange =
            new Dictionary<PropertyType, List<ChildItemDef>>();

        private readonly List<Tuple<ItemXPath, PropertyType>> _updateChildsByChildPropertyChange =
            new List<Tuple<ItemXPath, PropertyType>>();

        private int _displayNameNumberBase = 1;

        private string _displayNameFormat;

        public string DisplayNameFormat
        {
            get
            {
                // Null means unset: the base type's value is looked up and stored in the field, so
                // the lookup runs only while the field is still null.
                if (_displayNameFormat ==null
                    && _typeBase !=null 
                    && _typeBase.BaseType !=null)
                {
                    _displayNameFormat = _typeBase.BaseType.GetServiceConfig<ItemsManagementConfig>(typeof(ItemsManagementService)).DisplayNameFormat;
                }

                if (_displayNameFormat == null)
                {
                    // The default is also cached, so a later base type lookup never happens once
                    // this fallback has been taken.
                    _displayNameFormat = "{DisplayName} {Number}";
                }
                return _displayNameFormat;
            }
            set { _displayNameFormat = value; }
        }
        
        public int DisplayNameNumberBase
        {
            get { return _displayNameNumberBase; }
            set { _displayNameNumberBase = value; }
        }

        public ManagementFilter DefaultFilter;

        private const int DefaultValueWeightDisplayName = 5;

        private int _displayNameWeight;

        public int DisplayNameWeight
        {
            get
            {
                // Zero means unset, so an explicit weight of 0 is never kept: it is replaced by
                // the base type's weight or by 5.
                if (_displayNameWeight == 0
                   && _typeBase != null
                   && _typeBase.BaseType != null)
                {
                    _displayNameWeight = _typeBase.BaseType.GetServiceConfig<ItemsManagementConfig>(typeof(ItemsManagementService)).DisplayNameWeight;
                }

                if (_displayNameWeight == 0)
                {
                    _displayNameWeight = DefaultValueWeightDisplayName;
                }
                
                return _displayNameWeight;
            }
            set { _displayNameWeight = value; }
        }

        public bool DisableMoveAfterCommands;

        public bool RecursiveInsertChilds;

        public MultiCondition RecursiveFilter;

        public MultiCondition RecursiveCheckFilter;

        public Dictionary<PropertyType, List<ChildItemDef>> UpdateChildByPropertyChange
        {
            get { return _updateChildByPropertyChange; }
        }

        public List<Tuple<ItemXPath, PropertyType>> UpdateChildsByChildPropertyChange
        {
            get { return _updateChildsByChildPropertyChange; }
        }

        /// <summary>
        /// Creates the list for a property type on first use, then appends; adding the same
        /// definition twice lists it twice.
        /// </summary>
        internal void AddUpdateChildByPropertyChange(ChildItemDef def, PropertyType propertyType)
        {
            List<ChildItemDef> defs;
            if (!UpdateChildByPropertyChange.TryGetValue(propertyType, out defs))
            {
                defs = new List<ChildItemDef>();
                UpdateChildByPropertyChange.Add(propertyType, defs);
            }
            defs.Add(def);
        }

        protected internal override void StaticInit(PersistTypesLoader loader, TypeBase type)
        {
            base.StaticInit(loader, type);

            TypeServiceDef serviceDef = type.GetServiceDef(typeof(ItemsManagementService));
            if (serviceDef != null)
            {
                var config = (ItemsManagementConfig)serviceDef.ServiceConfig;

                // Group items are inserted before PreInit and PostInit so the new definitions are
                // initialized with the rest of the tree.
                if (config.CanAddGroupItem)
                    AddGroupItem(config.ChildItems);

                if (config.ChildItems != null)
                {
                    config.ChildItems.PreInit();
                    config.ChildItems.PostInit();
                }
            }
        }

        /// <summary>
        /// Walks the tree depth first. For a node with children A (ControlledByParent true) and B
        /// (false), B makes the list user-addable, so a group item is appended unless a child whose
        /// ItemType Is GroupItem already exists; with only A, nothing is added.
        /// </summary>
        private static void AddGroupItem(ChildItemDef defs)
        {
            if (defs != null && defs.ChildItems != null)
            {
                bool hasUserAddableChild = false;
                foreach (ChildItemDef defChild in defs.ChildItems)
                {
                    if (!defChild.ControlledByParent)
                        hasUserAddableChild = true;

                    // Recursion happens inside the loop, before this level's group item is
                    // appended, so the added group item is never visited itself.
                    AddGroupItem(defChild);
                }

                if (hasUserAddableChild)
                {
                    if (
                        defs.ChildItems.Where(c => c.ItemType.Is(CommonItems.GroupItem))
                            .FirstOrDefault() == null)
                    {
                        // The display name is read from one resource entry twice, once in the
                        // neutral culture and once in the current one.
                        defs.ChildItems.Add(new ChildItemDef
                        {
                            Parent = defs,
                            ItemType = CommonItems.GroupItem,
                            NeutralDisplayName = Resources.ResourceManager.GetString("ItemsManagementConfig_AddGroupItem_Папка", LanguageService.NeutralCulture),
                            DisplayName = Resources.ItemsManagementConfig_AddGroupItem_Папка,
                            DisplayNameFormat = "{DisplayName} {Number}"
                        });
                    }
                }
            }
        }
    }
}
