/*
 * Converts persisted inheritance rules into runtime InheritRules. The options are copied as they
 * are. Each ReplaceType element becomes an InheritRules.ReplaceType whose type names are resolved
 * through TypesManager, and an optional condition text becomes an expression provider expected to
 * yield bool. Each optional part is set only when it is present in the XML, so absent parts keep
 * the runtime defaults.
 */
using AlvaVio.Framework.Core.Services.Item.ValueProvider;
using AlvaVio.Framework.Core.DataModel.Types;
using System.Linq;
using System.Xml.Serialization;
using AlvaVio.Library;

namespace AlvaVio.Framework.Core.Services.Item.ItemsManagement.Persistance
{
    /// <summary>
    /// Сохраняемое правило наследования
    /// </summary>
    public class PersistInheritRules
    {
        /// <summary>
        /// Правила замены типов прародителя и предка
        /// </summary>
        [XmlElement("ReplaceType")]
        public PersistReplaceType[] ReplaceTypes;
        
        /// <summary>
        /// Опции наследования
        /// </summary>
        [XmlAttribute]
        public InheritRules.InheritOptions Options;

        /// <summary>
        /// Условие наследования
        /// </summary>
        public string InheritCondition;

        /// <summary>
        /// Builds the rules for the given item type, which is passed on to every replace-type rule.
        /// </summary>
        public InheritRules CreateObject(ItemType itemType)
        {
            InheritRules inheritRules = new InheritRules { Options = Options };
            if (ReplaceTypes != null)
            {
                // The list keeps XML order; without ReplaceType elements, the runtime ReplaceTypes
                // stays at its default.
                inheritRules.ReplaceTypes = ReplaceTypes.Select(persist => persist.CreateObject(itemType)).ToList();
            }

            if (!string.IsNullOrEmpty(InheritCondition))
            {
                // The condition text is wrapped as an expression whose expected type is bool; an
                // empty string is treated like a missing condition.
                inheritRules.InheritCondition = new ExpressionItemValueProvider(InheritCondition, typeof(bool), false);
            }

            return inheritRules;
        }
    }

    /// <summary>
    /// Сохраняемое правило замены типа предка при добавлении дочернего элемента
    /// </summary>
    public class PersistReplaceType
    {
        /// <summary>
        /// Исходный тип предка
        /// </summary>
        [XmlAttribute]
        public string SourceType;

        /// <summary>
        /// Новый тип предка
        /// </summary>
        [XmlAttribute]
        public string TargetType;

        /// <summary>
        /// Признак наследования дочерних
        /// </summary>
        [XmlAttribute]
        public string InheritChildItems;

        /// <summary>
        /// Each of the three settings is applied only when its attribute is non-empty; otherwise
        /// the ReplaceType defaults stay.
        /// </summary>
        public InheritRules.ReplaceType CreateObject(ItemType itemType)
        {
            InheritRules.ReplaceType replaceType = new  InheritRules.ReplaceType();
            if (!string.IsNullOrEmpty(SourceType))
            {
                replaceType.SourceType = TypesManager.Instance.GetItemType(SourceType);
            }

            if (!string.IsNullOrEmpty(TargetType))
            {
                replaceType.TargetType = TypesManager.Instance.GetItemType(TargetType);
            }

            if (!string.IsNullOrEmpty(InheritChildItems))
            {
                // bool.Parse accepts "true" or "false" in any letter case, with surrounding
                // whitespace; any other text, such as "1" or "yes", throws FormatException, which
                // ends the whole conversion.
                replaceType.InheritChildItems = bool.Parse(InheritChildItems);
            }

            return replaceType;
        }
    }
}
