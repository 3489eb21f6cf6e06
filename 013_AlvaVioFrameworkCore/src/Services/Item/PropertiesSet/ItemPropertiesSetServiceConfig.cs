/*
 * Holds the runtime configuration of the properties-set service and the group types it uses to
 * find sub-items that carry properties. PropertyItemsGroup finds a host's sub-items along its Path
 * and wraps them, optionally together with LocalPath. ItemPropertiesSetServiceConfig keeps the
 * property definitions, merges property item groups across the base-type chain and caches the
 * merged list. It also indexes the definitions that inherit their value from a parent type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item.Persistance;
using AlvaVio.Framework.Core.Services.Item.PropertiesSet.Persistance;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.DataModel.Types.Persist;
using AlvaVio.Library;
using AlvaVio.Library.Extensions;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.Core.Services.Item.PropertiesSet
{
    public class ComplexParametersGroup
    {
        public ItemXPath Path;
        public ItemType ParameterType;
    }

    public class PropertyItemsGroup
    {
        public ItemXPath Path;
        public ItemXPath LocalPath;
        public string Category;
        public string DisplayName;
        public PropertyType ItemProperty;
        public Type ItemPropertyService;
        public LinkType LinkType;
        public PropertyType[] ItemPropertiesToCopy;

        /// <summary>
        /// Takes the first sub-item along Path whose RefName equals refName (ordinal,
        /// case-sensitive), and returns null if there is none. The wrapper gets the host and
        /// LocalPath only when SharpConditions.IsTmpAllow_ControlOptimization is on and LocalPath
        /// is set; otherwise it wraps the sub-item alone.
        /// </summary>
        public ConditionalParameterItem GetItemWrapper(ItemInstance hostItem, string refName)
        {
            var instances = Path.FindMultiple(hostItem);
            var itemInstance = instances.FirstOrDefault(ii => String.Compare(ii.RefName, refName, StringComparison.Ordinal) == 0);

            if (itemInstance == null)
            {
                return null;
            }

            if (!SharpConditions.IsTmpAllow_ControlOptimization)
            {
                return new ConditionalParameterItem(itemInstance);
            }
            if (LocalPath == null)
            {
                return new ConditionalParameterItem(itemInstance);
            }
            return new ConditionalParameterItem(hostItem, itemInstance, LocalPath);
        }

        /// <summary>
        /// An iterator that yields one wrapper for each sub-item on Path, using the same wrapper
        /// choice as GetItemWrapper; Path is evaluated only when enumeration starts.
        /// </summary>
        public IEnumerable<ConditionalParameterItem> GetItemWrappers(ItemInstance hostItem)
        {
            var instances = Path.FindMultiple(hostItem);

            foreach (var item in instances)
            {
                if (!SharpConditions.IsTmpAllow_ControlOptimization)
                {
                    yield return new ConditionalParameterItem(item);
                    continue;
                }
                if (LocalPath == null)
                {
                    yield return new ConditionalParameterItem(item);
                }
                else
                {
                    yield return new ConditionalParameterItem(hostItem, item, LocalPath);
                }
            }
        }
    }

    [SerializationType(SerializationType.Xml, typeof(PersistItemPropertiesSetServiceConfig))]
    public class ItemPropertiesSetServiceConfig : ItemServiceConfig
    {
        #region Fields
        private readonly List<PropertyDef> _properties = new List<PropertyDef>();
        public List<ComplexParametersGroup> ComplexParametersGroups;
        /// <summary>
        /// This type's own groups as loaded from XML; null when none were declared.
        /// </summary>
        internal List<PropertyItemsGroup> PropertyItemsGroups;
        /// <summary>
        /// Cache of the base-type groups followed by this type's own groups, built on the first
        /// read of CombinedPropertyItemsGroups.
        /// </summary>
        private List<PropertyItemsGroup> _combinedPropertyItemsGroups;
        private Dictionary<PropertyType, PropertyDef> _defsWithInheritPath;
        #endregion

        public List<PropertyDef> Properties
        {
            get { return _properties; }
        }

        public List<PropertyItemsGroup> CombinedPropertyItemsGroups
        {
            get
            {
                // Built once, under a lock. The base type's combined list is read recursively, so
                // groups build up from the root type down. For a chain Root, Mid, Leaf, Leaf's
                // list holds Root's groups, then Mid's, then Leaf's.
                lock (this)
                {
                    if (_combinedPropertyItemsGroups == null)
                    {
                        _combinedPropertyItemsGroups = new List<PropertyItemsGroup>();

                        //Включаем в список все группы, содержащие свойства, заимствованные на родительских типах
                        var baseType = _typeBase.BaseType;
                        if (baseType != null)
                        {
                            var baseTreeGroups = baseType.GetServiceConfig<ItemPropertiesSetServiceConfig>(typeof(ItemPropertiesSetService)).CombinedPropertyItemsGroups;
                            _combinedPropertyItemsGroups.AddRange(baseTreeGroups);
                        }
                        if (PropertyItemsGroups != null)
                        {
                            _combinedPropertyItemsGroups.AddRange(PropertyItemsGroups);
                        }
                    }
                    return _combinedPropertyItemsGroups;
                }
            }
        }

        /// <summary>
        /// The index holds only definitions that have an InheritParentType, and it is built on the
        /// first call from Properties as the list stands then. ToDictionary throws if two such
        /// definitions share a PropertyType. The result is null when the type has no inheritance
        /// definition.
        /// </summary>
        public PropertyDef FindDefWithInheritPath(PropertyType propertyType)
        {
            if (_defsWithInheritPath == null)
            {
                _defsWithInheritPath = _properties
                    .Where(def => def.InheritParentType != null)
                    .ToDictionary(def => def.PropertyType);
            }

            PropertyDef foundDef;
            if (_defsWithInheritPath.TryGetValue(propertyType, out foundDef))
            {
                return foundDef;
            }

            return null;
        }
    }
}
