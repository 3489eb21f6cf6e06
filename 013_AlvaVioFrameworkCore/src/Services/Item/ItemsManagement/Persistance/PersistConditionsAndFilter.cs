/*
 * Holds further persisted condition kinds and the persisted filter, each converted into its
 * runtime object by CreateObject following the PersistConditionBase pattern. The expression, tag
 * and reference-name forms copy the shared fields as they are, while the link-type form first
 * resolves its Value into a LinkType. The filter runs its name and description through a
 * localized-string lookup and turns a comma-separated list of project type keys into ProjectType
 * objects. It builds its nested conditions through PersistMultiCondition, then moves the resulting
 * children into the filter, so the wrapping group object itself is dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlvaVio.Framework.Core.DataModel.Conditions;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement.Triggers;
using AlvaVio.Library;
using AlvaVio.Framework.Core.Services.Item.Persistance;

namespace AlvaVio.Framework.Core.Services.Item.ItemsManagement.Persistance
{
    /// <summary>
    /// Условие сравнения значения свойства с выражением
    /// </summary>
    public class PersistEqualsExpressionCondition : PersistConditionBase
    {
        /// <summary>
        /// Copies the shared fields; the expression text in Value is assigned as it is, without any
        /// processing here.
        /// </summary>
        public override ConditionBase CreateObject()
        {
            return new EqualsExpressionCondition
            {
                ID = Id,
                Value = Value,
                CompareLogic = CompareLogic,
                CheckDirection = CheckDirection,
                CombineLogic = CombineLogic,
                ParentLevel = ParentLevel,
            };
        }
    }

    /// <summary>
    /// Условие сравнения тега
    /// </summary>
    public class PersistEqualsTagCondition : PersistConditionBase
    {
        /// <summary>
        /// Copies the shared fields, with Value kept as the tag text to compare.
        /// </summary>
        public override ConditionBase CreateObject()
        {
            return new EqualsTagCondition
            {
                ID = Id,
                Value = Value,
                CheckDirection = CheckDirection,
                CombineLogic = CombineLogic,
                CompareLogic = CompareLogic,
                ParentLevel = ParentLevel,
            };
        }
    }

    /// <summary>
    /// Условие является или не является типом связи
    /// </summary>
    public class PersistHasLinkTypeCondition : PersistConditionBase
    {
        /// <summary>
        /// Признак прямой или обратной связи
        /// </summary>
        [global::System.Xml.Serialization.XmlAttribute]
        public bool Forward;

        /// <summary>
        /// Forward is passed through unchanged alongside the resolved link type.
        /// </summary>
        public override ConditionBase CreateObject()
        {
            // The name in Value becomes a LinkType object before the condition is created, so the
            // runtime condition never holds the raw string.
            LinkType linkType = TypesManager.Instance.GetLinkType(Value);
            return new HasLinkTypeCondition
            {
                ID = Id,
                Value = linkType,
                CheckDirection = CheckDirection,
                CompareLogic = CompareLogic,
                Forward = Forward,
                CombineLogic = CombineLogic,
                ParentLevel = ParentLevel,
            };
        }
    }

    /// <summary>
    /// Условие сравнения значения ссылки
    /// </summary>
    public class PersistEqualsRefNameCondition : PersistConditionBase
    {
        /// <summary>
        /// Copies the shared fields; Value stays as the reference name text.
        /// </summary>
        public override ConditionBase CreateObject()
        {
            return new EqualsRefNameCondition
            {
                ID = Id,
                Value = Value,
                CheckDirection = CheckDirection,
                CompareLogic = CompareLogic,
                CombineLogic = CombineLogic,
                ParentLevel = ParentLevel
            };
        }
    }

    /// <summary>
    /// Условие как фильтр
    /// </summary>
    public class PersistFilter : PersistConditionBase
    {
        /// <summary>
        /// Наименование
        /// </summary>
        [global::System.Xml.Serialization.XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// Описание
        /// </summary>
        [global::System.Xml.Serialization.XmlAttribute]
        public string Description { get; set; }

        /// <summary>
        /// Признак включенности
        /// </summary>
        [global::System.Xml.Serialization.XmlAttribute]
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Признак доступа только на чтение
        /// </summary>
        [global::System.Xml.Serialization.XmlAttribute]
        public bool IsReadonly { get; set; }

        /// <summary>
        /// Признак системности
        /// </summary>
        [global::System.Xml.Serialization.XmlAttribute]
        public bool IsSystem { get; set; }

        /// <summary>
        /// Признак пустого фильтра
        /// </summary>
        [global::System.Xml.Serialization.XmlAttribute]
        public bool IsNullFilter { get; set; }

        /// <summary>
        /// Признак детального представления относительно строки в таблице
        /// </summary>
        [global::System.Xml.Serialization.XmlAttribute]
        public bool IsDetailViewFilter { get; set; }

        /// <summary>
        /// Для каких типов проектов применим фильтр
        /// </summary>
        [global::System.Xml.Serialization.XmlAttribute]
        public string UseForProjects { get; set; }

        /// <summary>
        /// Условия, по которым отбираются дочерние записи
        /// </summary>
        public PersistMultiCondition Conditions { get; set; }

        /// <summary>
        /// Признак, выполнения условия только по узлу или по надлежащим ему дочерним элементам
        /// </summary>
        [global::System.Xml.Serialization.XmlAttribute]
        public bool NotCheckParents { get; set; }

        /// <summary>
        /// Builds the runtime filter in three steps: scalar settings, then the project type list,
        /// then the conditions.
        /// </summary>
        public override ConditionBase CreateObject()
        {
            // Name and Description each go through TypesManager's localized-string lookup with
            // "Filter" and the field name as keys and the stored text as the value.
            var filter = new Filter
            {
                ID = Id,
                Name = TypesManager.Instance.GetLocalizedStringByValue("Filter", "Name", Name),
                IsEnabled = IsEnabled,
                IsReadonly = IsReadonly,
                NotCheckParents = NotCheckParents,
                IsSystem = IsSystem,
                CombineLogic = CombineLogic,
                IsNullFilter = IsNullFilter,
                IsDetailViewFilter = IsDetailViewFilter,
                ParentLevel = ParentLevel,
                CompareLogic = CompareLogic,                
                Description = TypesManager.Instance.GetLocalizedStringByValue("Filter", "Description", Description)
            };

            // Without a UseForProjects attribute, filter.UseForProjects keeps whatever Filter set
            // on construction; with one, it is replaced by a new array that may be empty.
            if (UseForProjects != null)
            {
                // Keys are split on commas only; e.g. "A,B" gives the keys "A" and "B".
                string[] typesKeys = UseForProjects.Split(',');
                var projectTypes = new List<ProjectType>();
                foreach (var key in typesKeys)
                {
                    // A null result passes through the cast and is caught by the check below, so
                    // such keys are skipped; a non-null result that is not a ProjectType makes the
                    // cast throw InvalidCastException.
                    var projectType = (ProjectType)TypesManager.Instance.TryGetType(TypeKind.Project, key);
                    if (projectType != null)
                        projectTypes.Add(projectType);
                }

                filter.UseForProjects = projectTypes.ToArray();
            }

            // The persisted group is converted as a whole, but only its children are moved into
            // the filter; the group's own Id, CombineLogic and other settings are discarded.
            if (Conditions != null)
            {
                // The cast holds because PersistMultiCondition.CreateObject always returns a
                // MultiCondition.
                var multiCondition = (MultiCondition)Conditions.CreateObject();
                foreach (var condition in multiCondition.Conditions)
                {
                    // Each child keeps its own combine and compare settings, in XML order.
                    filter.Conditions.Add(condition);
                }
            }

            return filter;
        }        
    }    
}
