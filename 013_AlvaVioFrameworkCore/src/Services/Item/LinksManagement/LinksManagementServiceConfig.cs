using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Library.Persistence;
using AlvaVio.Framework.Core.Services.Item.Persistance;
using System.ComponentModel;
using AlvaVio.Framework.Core.Services.Item.LinksManagement.Persistance;
using AlvaVio.Library;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement;
using System.Runtime.Remoting.Lifetime;
using AlvaVio.Framework.Core.Services.Base;

namespace AlvaVio.Framework.Core.Services.Item.LinksManagement
{
    /// <summary>
    /// Saved and loaded as XML through PersistLinksManagementServiceConfig, which fills this object
    /// in RestoreObject.
    /// </summary>
    [SerializationType(SerializationType.Xml, typeof(PersistLinksManagementServiceConfig))]
    public class LinksManagementServiceConfig : ItemServiceConfig
    {
        /// <summary>
        /// Список отношений, в которые может вступать элемент с Item-обслуживанием
        /// </summary>
        public List<LinkDef> Links;

        /// <summary>
        /// Использовать обратные отношения при вычислении в инкрементальном режиме.
        /// </summary>
        public bool AllowBackward;

        /// <summary>
        /// Удалять дочерние элементы при ликвидации данного элемента (т.е. по отношению own)
        /// </summary>
        public bool LinkChilds;

        #region Methods

        /// <summary>
        /// Проверка, можно ли вступить в отношение указанного типа с элементом указанного типа
        /// </summary>
        /// <param name="linkType">Тип отношения</param>
        /// <param name="otherItemType">Тип другого элемента</param>
        /// <returns>True - если можно</returns>
        public bool CanConnect(LinkType linkType, ItemType otherItemType)
        {
            // A null list means no link is allowed, so every check answers false rather than
            // searching.
            if (Links == null)
                return false;

            // The filter is lazy and is run only when counted here.
            var list = FindLinkDefs(linkType, otherItemType);
            return list.Count() > 0;
        }

        /// <summary>
        /// Возвращает перечень определений связей с указанными параметрами
        /// </summary>
        /// <param name="linkType">Тип отношения</param>
        /// <param name="otherItemType">Тип другого элемента</param>        
        /// <param name="linkDirection">Направление. Если null, то направление не имеет значения.</param>
        /// <returns>Перечень определений связей</returns>
        public IEnumerable<LinkDef> FindLinkDefs(LinkType linkType, ItemType otherItemType, LinkDirection? linkDirection = null)
        {
            // A definition matches when the other item's type is, or derives from, OtherItem. A
            // null direction accepts both Forward and Backward definitions, so one type can match
            // twice.
            return Links
                .Where(
                def =>
                    def.Type == linkType
                    && otherItemType.Is(def.OtherItem)
                    && (!linkDirection.HasValue || linkDirection.Value == def.Direction));
        }

        #endregion
    }

    public class LinkDef
    {
        /// <summary>
        /// Тип отношения
        /// </summary>
        public LinkType Type;

        /// <summary>
        /// Направление. Прямое или обратное.
        /// </summary>
        public LinkDirection Direction;

        /// <summary>
        /// Тип допустимого другого элемента в данном отношении
        /// </summary>
        public ItemType OtherItem;

        public string DefaultOtherItemRefPath;

        public string SetDisplayName;

        public bool FollowLinkInCopy;
        public bool UseLinksRecovery;
        bool? _manualDisconnect;

        public AlvaVio.Framework.Core.Services.Item.ItemsManagement.Triggers.MultiCondition Conditions;

        /// <summary>
        /// Путь к элементу, на который указывает ссылка
        /// </summary>
        public ItemXPath Path;

        /// <summary>
        /// Разрывать ссылку вручную
        /// </summary>
        public bool ManualDisconnect
        {
            // Until a value is set explicitly, this follows the link type's own ManualDisconnect
            // setting; once set, the link type no longer matters.
            get { return _manualDisconnect == null ? Type.ManualDisconnect : _manualDisconnect.Value; }
            set { _manualDisconnect = value; }
        }

        public override string ToString()
        {
            // Gives text such as "own Folder (Forward)" for lists and debugging.
            return string.Format("{0} {1} ({2})", Type.TypeName, OtherItem.TypeName, Direction);
        }
    }

    public class LinksPropertiesObject : CustomTypeDescriptorBase
    {
        public LinksPropertiesObject(LinksManagementService service)
        {
            _service = service;
        }

        readonly LinksManagementService _service;

        public override global::System.ComponentModel.PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            var retval = new PropertyDescriptorCollection(null);
            // Walks Forward, then Backward, by stepping the enum. This relies on Forward being
            // declared before Backward and on the two values being contiguous.
            for (var direction = LinkDirection.Forward; direction <= LinkDirection.Backward; direction++)
            {
                foreach (var pair in _service.ItemInstance.GetAllLinksInternal(direction))
                {
                    // Own links are left out of the property view, as are link types with no
                    // linked items.
                    if (pair.Key != CommonLinks.Own && pair.Value.Count > 0)
                    {
                        if (pair.Value.Count == 1)
                        {
                            // A single link becomes one property. Its virtual item is shown when
                            // there is one, otherwise the linked item itself.
                            var link = new LinkInstance(pair.Key, _service.ItemInstance, pair.Value.First(), direction);
                            retval.Add(new LinkPropertyDescriptor(pair.Key, direction, link.VirtualItem ?? pair.Value.First()));
                        }
                        else
                        {
                            // Several links of one type and direction become one group property,
                            // with each item resolved to its virtual item the same way.
                            var otherItems = pair.Value
                                .Select(otherItem => new LinkInstance(pair.Key, _service.ItemInstance, otherItem, direction).VirtualItem ?? otherItem).ToList();
                            retval.Add(new LinkGroupPropertyDescriptor(pair.Key, direction, otherItems));
                        }
                    }
                }
            }

            return retval;
        }
    }
}
