/*
 * Defines the XML-serializable forms of view conditions and turns each one into its runtime
 * condition object through CreateObject. The abstract base holds the fields all condition kinds
 * share. Each subclass copies those fields into a new runtime instance. Where the runtime
 * condition needs a type object instead of text, the subclass first resolves the name through
 * TypesManager. The multi-condition form is the recursive case: its XmlElement list maps element
 * names to subclasses, and its CreateObject builds every nested condition in document order, so a
 * whole tree of XML conditions becomes a tree of runtime conditions in one call.
 */
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement.Triggers;
using System.Xml.Serialization;
using AlvaVio.Library;

namespace AlvaVio.Framework.Core.Services.Item.ItemsManagement.Persistance
{
    /// <summary>
    /// Сохраняемое условие
    /// </summary>
    public abstract class PersistConditionBase
    {
        /// <summary>
        /// Создать объект для выполнения
        /// </summary>
        public abstract ConditionBase CreateObject();

        /// <summary>
        /// Идентификатор
        /// </summary>
        [XmlAttribute]
        public string Id;
        
        /// <summary>
        /// Логика объединения с другими условиями
        /// </summary>
        [XmlAttribute]
        public CombineLogic CombineLogic { get; set; }

        /// <summary>
        /// Логика сравнения
        /// </summary>
        [XmlAttribute]
        public CompareLogic CompareLogic { get; set; }

        /// <summary>
        /// Задает значение поиска
        /// </summary>
        [XmlAttribute("Value")]
        public string ValueAttribute;
        /// <summary>
        /// Задает значение поиска
        /// </summary>
        [XmlElement("Value")]
        public string ValueText;
        /// <summary>
        /// Задает значение поиска
        /// </summary>
        [XmlIgnore]
        public string Value { get { return ValueAttribute ?? ValueText; } }

        /// <summary>
        /// Направление проверки условия
        /// </summary>
        [XmlAttribute]
        public CheckDirection CheckDirection;

        /// <summary>
        /// Уровень родителя
        /// </summary>
        [XmlAttribute]
        public int ParentLevel;
    }

    /// <summary>
    /// Условие сравнения имени
    /// </summary>
    public class PersistEqualsNameCondition : PersistConditionBase
    {
        /// <summary>
        /// Builds a name condition; the search value stays plain text, unlike the type and property
        /// conditions below, which resolve names first.
        /// </summary>
        public override ConditionBase CreateObject()
        {
            // Value is the merged property, so an XML Value attribute wins over a Value child
            // element; e.g. Value="a" with <Value>b</Value> yields "a", and the element text is
            // used only when the attribute is absent.
            return new EqualsNameCondition
            {
                ID = Id,
                Value = Value,
                CompareLogic = CompareLogic,
                CheckDirection = CheckDirection,
                CombineLogic = CombineLogic,
                ParentLevel = ParentLevel
            };
        }
    }

    /// <summary>
    /// Условие сравнения значения свойства
    /// </summary>
    public class PersistEqualsPropertyCondition : PersistConditionBase
    {
        /// <summary>
        /// Наименование свойства
        /// </summary>
        [XmlAttribute]
        public string Property;

        /// <summary>
        /// Builds a property condition whose Property text is turned into a property type object
        /// through TypesManager, while the compared value stays text.
        /// </summary>
        public override ConditionBase CreateObject()
        {
            return new EqualsPropertyCondition
            {
                ID = Id,
                Value = Value,
                CheckDirection = CheckDirection,
                CompareLogic = CompareLogic,
                ParentLevel = ParentLevel,
                Property = TypesManager.Instance.GetPropertyType(Property),
                CombineLogic = CombineLogic,
            };
        }
    }
    /// <summary>
    /// Условие сравнения наименования типа элемента для анализа
    /// </summary>
    public class PersistEqualsTypeCondition : PersistConditionBase
    {
        public override ConditionBase CreateObject()
        {
            // Here the search value is an item type name, so it is resolved to an ItemType first
            // and the runtime condition holds the type object rather than the string.
            ItemType type = TypesManager.Instance.GetItemType(Value);
            return new EqualsTypeCondition
            {
                ID = Id,
                Value = type,
                CheckDirection = CheckDirection,
                ParentLevel = ParentLevel,
                CompareLogic = CompareLogic,
                CombineLogic = CombineLogic,
            };
        }
    }

    /// <summary>
    /// Условие с несколькими условиями
    /// </summary>
    public class PersistMultiCondition : PersistConditionBase
    {
        /// <summary>
        /// Внутренние условия
        /// </summary>
        [XmlElement("EqualsTypeCondition", typeof(PersistEqualsTypeCondition))]
        [XmlElement("HasLinkTypeCondition", typeof(PersistHasLinkTypeCondition))]
        [XmlElement("MultiCondition", typeof(PersistMultiCondition))]
        [XmlElement("EqualsNameCondition", typeof(PersistEqualsNameCondition))]
        [XmlElement("EqualsIdCondition", typeof(PersistEqualsIdCondition))]
        [XmlElement("EqualsTagCondition", typeof(PersistEqualsTagCondition))]
        [XmlElement("EqualsRefNameCondition", typeof(PersistEqualsRefNameCondition))]
        [XmlElement("EqualsPropertyCondition", typeof(PersistEqualsPropertyCondition))]
        [XmlElement("EqualsExpressionCondition", typeof(PersistEqualsExpressionCondition))]
        [XmlElement("PropertyReadonlyCondition", typeof(PersistPropertyReadonlyCondition))]
        public PersistConditionBase[] Conditions;

        /// <summary>
        /// Converts the group itself and then each nested condition, recursing through nested
        /// MultiCondition elements to any depth.
        /// </summary>
        public override ConditionBase CreateObject()
        {
            var multiCondition = new MultiCondition
            {
                ID = Id,
                CombineLogic = CombineLogic,
                ParentLevel = ParentLevel,
                Value = Value,
                CompareLogic = CompareLogic,
                CheckDirection = CheckDirection,
            };

            // With no nested elements the serializer leaves the array null; the group is then
            // returned with no conditions added instead of failing.
            if (Conditions != null)
            {
                foreach (var condition in Conditions)
                {
                    // Children are added in document order directly to multiCondition.Conditions,
                    // so this code expects MultiCondition to create that collection when
                    // constructed.
                    multiCondition.Conditions.Add(condition.CreateObject());
                }
            }

            return multiCondition;
        }
    }    
}
