/*
 * Describes a run of generated child items with one direction, value type and count, numbered from
 * BaseNumber and named from BaseName. The count comes either from a stored value or, when
 * CountProperty is set, from a property of the owning function block read through
 * GetPropertyValue. FBGroup attaches an instance as its Content and calls CreateItemDef for each
 * missing index. Without a single-item template, a plain pin is built; otherwise the template's
 * first item is instantiated with IDs laid out per index. IsOwnedItem tells the group which
 * children belong to this run.
 */
using System;
using FB.TreeStruct;
using AlvaVio.Library;
using FB.Persist;
using System.Linq;
using System.Xml.Serialization;

namespace FB
{
    // кусок уже фиксированной фб
    [Serializable]
    public class FixedContent : ItemBase, ICloneable
    {
        /// <summary> направление </summary>
        [XmlElement("Direction")]
        public SelbeLia.Hlp.PinType Type;

        /// <summary> Базовый номер пинов. Используется при формировании имен элементов </summary>
        public int BaseNumber;

        /// <summary> Имя свойства фб, задающего количество пинов </summary>
        public string CountProperty;

        /// <summary> Количество если свойство не задано </summary>
        [XmlElement("Count")]
        public int _count;

        /// <summary> количество пинов </summary>
        [XmlIgnore]
        public int Count
        {
            get
            {
                // CountProperty takes precedence and is read on every call, so the count follows
                // the function block's property.
                if (CountProperty == null)
                {
                    return _count;
                }

                return GetPropertyValue<int>(CountProperty);
            }
            set
            {
                // A property-driven count cannot be overwritten. The constructor assigns Count
                // while CountProperty is still null, so it never throws there.
                if (CountProperty != null)
                {
                    throw new Exception("Попытка изменить Count когда есть CountProperty");
                }

                _count = value;
            }
        }

        /// <summary>
        /// Not serialized, so it must be set through ParentFB after deserialization. FB returns it
        /// directly, and property lookups need it.
        /// </summary>
        [NonSerialized]
        private FBBase _parentFB;

        /// <summary>
        /// Ссылка на владельца
        /// </summary>
        public FBBase ParentFB
        {
            set { _parentFB = value; }
        }


        /// <summary>
        /// Базовое имя для элементов. FormatName добавляет к нему индекс
        /// </summary>
        public string BaseName = "";

        public FixedContent()
        {
        }

        public FixedContent(SelbeLia.Hlp.PinType pinType, System.Type valueType, int count, string baseName, int baseNumber)
        {
            Type = pinType;
            _valueType = valueType;
            Count = count;
            BaseName = baseName;
            BaseNumber = baseNumber;
        }

        [XmlElement("Value")]
        public string SerializedDefaultValue;

        /// <summary>
        /// Возвращает целевой фбхост
        /// </summary>
        public override FBDesignBase FB
        {
            get { return _parentFB; }
        }

        [XmlIgnore]
        public object DefaultValue
        {
            get
            {
                // An empty stored value yields null; otherwise it is converted to the current
                // ValueType.
                if (Utils.IsEmpty(SerializedDefaultValue))
                {
                    return null;
                }
                return PersistenceUtils.ConvertPersistValue(SerializedDefaultValue, ValueType);
            }
        }


        private string FormatName(int index)
        {
            // For example, BaseName "In", BaseNumber 1 and index 2 give "In3".
            return BaseName + (BaseNumber + index);
        }

        public ItemDef CreateItemDef(int index, int hostID)
        {
            // The index is checked against the current Count, which may be property-driven.
            if (index < 0 || index >= Count)
            {
                throw new IndexOutOfRangeException();
            }

            // A template is used only when it holds exactly one item.
            if (TemplateDef == null || TemplateDef.Items == null || TemplateDef.Items.Count != 1)
            {
                // нет шаблона для формирования контента - делаем пин
                return new PinDef
                {
                    ID = ItemDef.CreateID(index, hostID),
                    Name = FormatName(index),
                    Type = Type,
                    DefaultValue = DefaultValue,
                    ValueType = ValueType,
                    TemplateID = TemplateID
                };
            }

            // создаем контент по шаблону
            PersistItemBase baseTemplateDef = TemplateDef.Items[0];
            ItemDef item;
            if (baseTemplateDef is PersistGroup)
            {
                var group = (PersistGroup)baseTemplateDef;
                // Each index reserves GroupsCount + 1 consecutive IDs after hostID. For example,
                // hostID 10, GroupsCount 2 and index 1 give a start of 14: the root gets 14 and
                // the nested groups get 15 and 16. These IDs are plain numbers, not CreateID
                // packing, and are written into the template objects before CreateItem runs.
                var idIndex = hostID + 1 + index * (group.GroupsCount + 1);
                baseTemplateDef.ID = idIndex++;
                foreach (var pGroup in group.AllChilds.OfType<PersistGroup>())
                {
                    pGroup.ID = idIndex++;
                }
                item = baseTemplateDef.CreateItem(_parentFB);
            }
            else
            {
                item = baseTemplateDef.CreateItem(_parentFB);
                // A single template item gets the same packed ID a plain pin would.
                item.ID = ItemDef.CreateID(index, hostID);
            }
            // The generated name replaces whatever name the template item carried.
            item.Name = FormatName(index);

            return item;
        }

        #region ICloneable Members

        public object Clone()
        {
            // Configuration is copied but the parent links (_parentFB and _parent) are not, so the
            // clone must be attached again before it can read properties or templates.
            return new FixedContent
            {
                _count = _count,
                _valueType = _valueType,
                BaseName = BaseName,
                BaseNumber = BaseNumber,
                CountProperty = CountProperty,
                SerializedDefaultValue = SerializedDefaultValue,
                Type = Type,
                TypeProperty = TypeProperty,
                ValueTypeName = ValueTypeName,
                TemplateID = TemplateID
            };
        }

        #endregion
        public bool IsOwnedItem(ItemDef item)
        {
            TemplateDef templateDef = TemplateDef;
            // With no template, or a template whose ID is 0, every item counts as owned; otherwise
            // ownership is matched by TemplateID. TemplateDef is null while this content has no
            // parent.
            if (templateDef == null || templateDef.TemplateID == default(int))
            {
                return true;
            }
            if (templateDef.TemplateID == item.TemplateID)
            {
                return true;
            }
            return false;
        }
    }
}
