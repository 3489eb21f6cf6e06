/*
 * Maps the XML form of the properties-set service configuration onto runtime objects. Each Persist
 * group class holds string attributes, and its Load resolves them through TypesManager into a
 * runtime group. PersistItemPropertiesSetServiceConfig.RestoreObject fills an
 * ItemPropertiesSetServiceConfig: it loads property definitions and groups, then registers
 * property types declared inline. Those types get the owning type's name as a prefix, and types
 * already registered are reused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Base.Persistance;
using AlvaVio.Framework.Core.Services.Item.Persistance;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.DataModel.Types.Persist;
using AlvaVio.Library;

namespace AlvaVio.Framework.Core.Services.Item.PropertiesSet.Persistance
{
    public class PersistPropertyItemsGroup
    {
        [XmlAttribute]
        public string Path;
        [XmlAttribute]
        public string LocalPath;
        [XmlAttribute]
        public string Category;
        [XmlAttribute]
        public string ItemProperty;
        [XmlAttribute]
        public string ItemPropertyService;
        [XmlAttribute]
        public string ItemPropertiesToCopy;
        [XmlAttribute]
        public string LinkType;
        [XmlAttribute]
        public string DisplayName;

        /// <summary>
        /// Category and DisplayName go through a localization lookup. Type names are resolved only
        /// when non-empty, so a missing attribute leaves ItemProperty, ItemPropertyService or
        /// LinkType at its default.
        /// </summary>
        public PropertyItemsGroup Load()
        {
            var result = new PropertyItemsGroup();
            result.Category = TypesManager.Instance
                .GetLocalizedStringByValue("PropertiesSet.PropertyItemsGroup", "Category", Category);
            result.DisplayName = TypesManager.Instance
                .GetLocalizedStringByValue("PropertiesSet.PropertyItemsGroup", "DisplayName", DisplayName);
            if (!String.IsNullOrEmpty(ItemProperty))
            {
                result.ItemProperty = TypesManager.Instance.GetPropertyType(ItemProperty);
            }
            if (!String.IsNullOrEmpty(ItemPropertyService))
            {
                result.ItemPropertyService = TypesManager.Instance.ResolveType(ItemPropertyService);
            }
            if (!String.IsNullOrEmpty(LinkType))
            {
                result.LinkType = TypesManager.Instance.GetLinkType(LinkType);
            }
            result.Path = ItemXPath.Parse(Path);
            result.LocalPath = ItemXPath.Parse(LocalPath);

            // A comma-separated list: "Color, ,Size" gives two entries, Color and Size, once
            // blanks are dropped and names trimmed. A missing attribute counts as empty.
            var ipc = (ItemPropertiesToCopy ?? String.Empty)
                .Split(',')
                .Where(x => !string.IsNullOrWhiteSpace(x))
                .Select(x => x.Trim())
                .Select(x => TypesManager.Instance.GetPropertyType(x))
                .ToArray();

            // An empty result is stored as null, not as an empty array.
            result.ItemPropertiesToCopy = ipc.Length > 0 ? ipc : null;

            return result;
        }
    }

    public class PersistPropertyEventsGroup
    {
        [XmlAttribute]
        public string Path;

        /// <summary>
        /// Produces a PropertyItemsGroup with only Path set; every other field keeps its default.
        /// </summary>
        public PropertyItemsGroup Load()
        {
            var result = new PropertyItemsGroup();
            result.Path = ItemXPath.Parse(Path);
            return result;
        }
    }

    public class PersistComplexParametersGroup
    {
        [XmlAttribute]
        public string Path;
        [XmlAttribute]
        public string ParameterType;

        /// <summary>
        /// ParameterType is resolved as an item type only when it is given.
        /// </summary>
        public ComplexParametersGroup Load()
        {
            var result = new ComplexParametersGroup();
            if (!String.IsNullOrEmpty(ParameterType))
            {
                result.ParameterType = TypesManager.Instance.GetItemType(ParameterType);
            }
            result.Path = ItemXPath.Parse(Path);
            return result;
        }
    }

    [XmlRoot("ItemPropertiesSet")]
    public class PersistItemPropertiesSetServiceConfig : PersistItemServiceConfig
    {
        [XmlElement("Property")]
        public PersistPropertyDef[] PropertyDefs;
        [XmlElement("PropertyType")]
        public List<PersistPropertyType> PropertyTypes;
        [XmlElement("PropertyItemsGroup")]
        public List<PersistPropertyItemsGroup> PropertyItemsGroups;
        [XmlElement("ComplexParametersGroup")]
        public List<PersistComplexParametersGroup> ComplexParametersGroups;

        /// <summary>
        /// context must be the PersistItemType that owns this config; its name is used to load the
        /// definitions and to prefix the inline property types.
        /// </summary>
        public override void RestoreObject(object obj, object context)
        {
            base.RestoreObject(obj, context);
            var config = (ItemPropertiesSetServiceConfig)obj;
            var persistType = (PersistItemType)context;
            // Properties is cleared first so that repeated restores do not pile up definitions.
            // The group lists are replaced only when their elements are present; otherwise the
            // earlier values stay.
            config.Properties.Clear();

            if (PropertyDefs != null)
            {
                // Declared definitions go into Properties ahead of those added for inline property
                // types below, so lookups that keep the first match find a declared definition
                // first.
                config.Properties.AddRange(PropertyDefs.Select(item => item.Load(persistType.NameOrDisplayName)));
            }

            if (PropertyItemsGroups != null)
            {
                config.PropertyItemsGroups = PropertyItemsGroups
                    .Select(item => item.Load()).ToList();
            }
            if (ComplexParametersGroups != null)
            {
                config.ComplexParametersGroups = ComplexParametersGroups
                    .Select(item => item.Load()).ToList();
            }

            if (PropertyTypes != null)
            {
                foreach (var propTypeDef in PropertyTypes)
                {
                    try
                    {
                        // Example: an owner type Button and a property Color give the registered
                        // name Button.Color.
                        propTypeDef.Name = persistType.NameOrDisplayName + "." + propTypeDef.NameOrDisplayName;
                        // не регистрировать свойства более одного раза, т.к. типы загружаются перед каждым доступом.
                        var existType = TypesManager.Instance.TryGetType(TypeKind.Property, propTypeDef.Name);
                        // When the type is already registered it is not created again; its
                        // PropertyDef is still added on this load.
                        if (existType != null)
                        {
                            var registeredType = (PropertyType)existType;
                            config.Properties.Add(new PropertyDef
                            {
                                PropertyType = registeredType,
                                Browsable = registeredType.Browsable,
                                IsComplex = registeredType.IsComplex
                            });
                            continue;
                        }

                        // The type is created, initialized and only then registered, and its
                        // definition is added last, so a failure in any of these steps adds no
                        // definition.
                        propTypeDef.CreateType(persistType.Loader);
                        propTypeDef.InitType();
                        var propType = (PropertyType)propTypeDef.CreatedType;
                        TypesManager.Instance.AddType(propType);

                        // The definition copies Browsable and IsComplex from the type, just as for
                        // a type that is already registered.
                        config.Properties.Add(new PropertyDef
                        {
                            PropertyType = propType,
                            Browsable = propType.Browsable,
                            IsComplex = propType.IsComplex
                        });
                    }
                    catch (Exception ex)
                    {
                        // A failure is traced under the prefixed name, and the loop moves on to
                        // the next property type.
                        TimedTrace.WriteException(ex, propTypeDef.Name);
                    }
                }
            }
        }
    }
}
