using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace FB.Persist
{
    /// <summary>
    /// Хранимое описание группы элементов ФБ; корневая группа описывает карту пинов ФБ.
    /// </summary>
    [Serializable]
    public class PersistGroup : PersistItemBase
    {
        [XmlElement("Pin", typeof(PersistPin))]
        [XmlElement("Pout", typeof(PersistPout))]
        [XmlElement("Group", typeof(PersistGroup))]
        public List<PersistItemBase> Items = new List<PersistItemBase>();

        /// <summary> Фиксированное содержимое группы (пины, число которых задано) </summary>
        public FixedContent Content;

        /// <summary> Шаблон элементов, которые пользователь может добавить в группу </summary>
        public PersistTemplate Template;

        /// <summary>
        /// Число вложенных групп на всех уровнях.
        /// </summary>
        [XmlIgnore]
        public int GroupsCount
        {
            get { return AllChilds.OfType<PersistGroup>().Count(); }
        }

        /// <summary>
        /// Все вложенные элементы, в порядке обхода в глубину.
        /// </summary>
        [XmlIgnore]
        public IEnumerable<PersistItemBase> AllChilds
        {
            get
            {
                foreach (PersistItemBase item in Items)
                {
                    yield return item;
                    var group = item as PersistGroup;
                    if (group != null)
                        foreach (PersistItemBase child in group.AllChilds)
                            yield return child;
                }
            }
        }

        protected override ItemDef NewItem(FBDesignBase fb)
        {
            return new FBGroup(fb);
        }

        public override ItemDef CreateItem(FBDesignBase fb)
        {
            var group = (FBGroup)base.CreateItem(fb);
            group.Template = Template;
            foreach (PersistItemBase item in Items)
                group.AddItem(item.CreateItem(fb));
            if (Content != null)
            {
                var content = (FixedContent)Content.Clone();
                content.ParentFB = fb as FBBase;
                group.Content = content;
            }
            return group;
        }

        public override void AssignNewID(FBDesignBase fb)
        {
            base.AssignNewID(fb);
            foreach (PersistItemBase item in Items)
            {
                if (item is PersistGroup)
                    item.AssignNewID(fb);
                else
                    item.ID = 0; // группа назначит по номеру элемента
                item.ParentID = ID;
            }
        }

        /// <summary>
        /// Карта, в которой к элементам базовой карты добавлены элементы карты map;
        /// содержимое и шаблон map, если заданы, заменяют базовые.
        /// </summary>
        public static PersistGroup Combine(PersistGroup baseMap, PersistGroup map)
        {
            if (baseMap == null)
                return map;
            if (map == null)
                return baseMap;

            var result = new PersistGroup
            {
                ID = map.ID != 0 ? map.ID : baseMap.ID,
                Name = map.Name ?? baseMap.Name,
                Content = map.Content ?? baseMap.Content,
                Template = map.Template ?? baseMap.Template
            };
            result.Items.AddRange(baseMap.Items);
            result.Items.AddRange(map.Items);
            return result;
        }
    }
}
