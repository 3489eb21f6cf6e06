using System;
using System.Xml.Serialization;
using AlvaVio.Library;

namespace FB.Persist
{
    /// <summary>
    /// Хранимое описание элемента ФБ (пина, выхода или группы): в карте пинов, в шаблоне,
    /// в списке измененных пользователем элементов и в буфере обмена.
    /// </summary>
    [Serializable]
    public abstract class PersistItemBase
    {
        [XmlAttribute]
        public string Name;

        [XmlAttribute]
        public string ShortName;

        /// <summary> 0 - идентификатор назначает группа по номеру элемента в ней </summary>
        [XmlAttribute]
        public int ID;

        /// <summary> Идентификатор родительской группы (для измененных элементов) </summary>
        [XmlAttribute]
        public int ParentID;

        [XmlAttribute("Type")]
        public string ValueTypeName;

        [XmlAttribute]
        public string TypeProperty;

        [XmlAttribute]
        public int TemplateID;

        [XmlAttribute]
        public string VisibleProperty;

        [XmlAttribute]
        public FBItemOptions Options;

        /// <summary>
        /// Создает пустой элемент ФБ нужного вида.
        /// </summary>
        protected abstract ItemDef NewItem(FBDesignBase fb);

        /// <summary>
        /// Создает элемент ФБ по описанию.
        /// </summary>
        public virtual ItemDef CreateItem(FBDesignBase fb)
        {
            ItemDef item = NewItem(fb);
            item.ID = ID;
            item.Name = Name;
            item.ShortName = ShortName;
            item.ValueTypeName = ValueTypeName;
            item.TypeProperty = TypeProperty;
            item.TemplateID = TemplateID;
            item.VisibleProperty = VisibleProperty;
            item.Options = Options;
            return item;
        }

        /// <summary>
        /// Назначает элементу новый идентификатор ФБ (при вставке из буфера).
        /// </summary>
        public virtual void AssignNewID(FBDesignBase fb)
        {
            ID = fb.GetNextID();
        }

        /// <summary>
        /// Описание элемента ФБ для сохранения.
        /// </summary>
        /// <param name="item">Элемент ФБ.</param>
        /// <param name="withChilds">Для группы - сохранять ее элементы.</param>
        /// <param name="recursive">Сохранять и элементы вложенных групп.</param>
        public static PersistItemBase FromItemDef(ItemDef item, bool withChilds, bool recursive)
        {
            PersistItemBase result;
            if (item is FBGroup)
            {
                var group = (FBGroup)item;
                var persistGroup = new PersistGroup { Template = group.Template };
                if (group.Content != null)
                    persistGroup.Content = (FixedContent)group.Content.Clone();
                if (withChilds)
                {
                    foreach (ItemDef child in group.Items)
                        persistGroup.Items.Add(FromItemDef(child, recursive, recursive));
                }
                result = persistGroup;
            }
            else
            {
                var pin = (PinDef)item;
                PersistPin persistPin = pin.Type == SelbeLia.Hlp.PinType.Pin ? new PersistPin() : new PersistPout();
                persistPin.SerializedDefaultValue = PersistenceUtils.ToPersistString(pin.DefaultValue);
                result = persistPin;
            }

            result.ID = item.ID;
            result.Name = item.Name;
            result.ShortName = item.ShortName;
            result.ParentID = item.Parent == null ? 0 : item.Parent.ID;
            result.TypeProperty = item.TypeProperty;
            result.ValueTypeName = item.TypeProperty != null ? item.ValueTypeName : TypeToString(item);
            result.TemplateID = item.TemplateID;
            result.VisibleProperty = item.VisibleProperty;
            result.Options = item.Options;
            return result;
        }

        private static string TypeToString(ItemDef item)
        {
            Type type = item.ValueType;
            if (type == null)
                return item.ValueTypeName;
            return type.Assembly == typeof(int).Assembly ? type.FullName : type.AssemblyQualifiedName;
        }
    }
}
