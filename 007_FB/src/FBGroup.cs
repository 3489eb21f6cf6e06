/*
 * Represents one node in a tree of item definitions for a function block host: it holds child pins
 * and nested groups in an ordered list, gives them packed IDs, and reports additions and removals
 * to the owning host. When a FixedContent is attached, the child list is kept in step with the
 * content's count and template, either by trimming children or by generating new ones through the
 * content's CreateItemDef. A cached list of visible children backs Count, the indexer, enumeration
 * and the ID browsing exposed through the COM interfaces. SyncGroup resyncs this group and every
 * nested group, then rebuilds that cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using FB.Persist;
using AlvaVio.Library;
using AlvaVio.Library.Interop;
using AlvaVio.Library.Interop.WinAPI;
using AlvaVio.Library.Persistence;
using SelbeLia.Hlp;
using SelbeLiaLib;
using VariantType = AlvaVio.Library.Interop.WinAPI.VARIANT.VariantType;
using SelbeLia.Interfaces;

namespace FB
{   
  [Guid("6A2FFC10-DF81-42e9-9BF6-E9B285A8D9E9")]
  [ComVisible(true)]
    public class FBGroup : ItemDef, SelbeLia.Interfaces.IBrowseFB, IEnumerable, IPinGroup
    {
        /// <summary>
        /// Cache of visible children. It stays null until VisibleItems or RefreshVisibleItems first
        /// runs. AddItem and RemoveItem do not update it, so callers must refresh it after the
        /// children or their visibility change.
        /// </summary>
        private List<ItemDef> _visibleItems;
        private FixedContent _content;
        /// <summary>
        /// Host shared by every group created through AddGroup or AddFixedContentGroup; it receives
        /// OnItemAdded and OnItemRemoved for each child.
        /// </summary>
        private readonly FBDesignBase _fb;
        /// <summary>
        /// Read by ItemBase.TemplateDef in preference to the template of the host's root.
        /// </summary>
        public FB.Persist.PersistTemplate Template;
        public List<ItemDef> Items { get { return _items; } }
        /// <summary>
        /// Holds all children, hidden ones included. Items returns this same list instance, so
        /// edits made through it skip the host notifications.
        /// </summary>
        private readonly List<ItemDef> _items = new List<ItemDef>();

        public FBGroup(FBDesignBase fb)
        {
            _fb = fb;
        }

        public override SelbeLia.Interfaces.NativePinTypes PTType
        {
            get
            {
                // A group without fixed content counts as combined. With content, a direction
                // value of 0 means input and any other value means output.
                if (_content == null)
                {
                    return SelbeLia.Interfaces.NativePinTypes.vt_combined;
                }
                else
                {
                    return (_content.Type == 0 ? SelbeLia.Interfaces.NativePinTypes.vt_input :
                                                    SelbeLia.Interfaces.NativePinTypes.vt_output);
                }
            }
        }
        public override void ReleaseRTPins()
        {
            // Nested groups override ReleaseRTPins, so this call reaches the whole subtree.
            foreach (ItemDef item in _items)
            {
                item.ReleaseRTPins();
            }
        }

        /// <summary>
        /// Целевой фбхост
        /// </summary>
        public override FBDesignBase FB
        {
            get
            {
                return _fb;
            }
        }

        /// <summary>
        /// The new group shares this group's host. If id is 0 and this group has no fixed content,
        /// AddItem replaces it with CreateID(_items.Count, ID).
        /// </summary>
        public FBGroup AddGroup(int id, string name)
        {
            FBGroup group = new FBGroup(_fb);
            group.ID = id;
            group.Name = name;
            AddItem(group);

            return group;
        }

       
        /// <summary>
        /// The ID is packed from index and this group's ID; for example, index 3 in group 2 gives
        /// (2 &lt;&lt; 16) + 3 = 131075. The pin then goes through AddItem, so under fixed content
        /// it is placed by its sub-item index.
        /// </summary>
        public PinDef AddPin(int index, string name, SelbeLia.Hlp.PinType type, System.Type valueType,
                                             object _defaultValue)
        {
            PinDef pin = new PinDef();
            pin.ID = CreateID(index, ID);
            pin.Name = name;
            pin.Type = type;
            pin.ValueType = valueType;
            pin.DefaultValue = _defaultValue;
            AddItem(pin);

            return pin;
        }
        /// <summary>
        /// Content is assigned before AddItem. The new group therefore generates its children, and
        /// the host hears of them, before the group itself is attached here and reported.
        /// </summary>
        public FBGroup AddFixedContentGroup(int id, string name, FixedContent content)
        {
            FBGroup group = new FBGroup(_fb);
            group.ID = id;
            group.Name = name;
            group.Content = content;
            AddItem(group);

            return group;
        }

        /// <summary>
        /// Добавляет нового потомка в группу.
        /// Если группа является фиксированной фб - работа происходит иначе.
        /// Альтернативное поведение - все равно добавлять
        /// </summary>
        public void AddItem(ItemDef item)
        {
            // The Parent setter throws once a parent is set, so an item can be added to only one
            // group, and only once.
            item.Parent = this;
            if (_content != null && _content.IsOwnedItem(item))
            {
                int subItemIndex = item.SubItemIndex;
                // Groups are always appended. A pin is appended only when its sub-item index is
                // the next free slot and is still below the content count; for example, with count
                // 4 and 2 items present, index 2 is appended. An index below the current size
                // replaces that slot. Any other index throws.
                if (item is FBGroup || subItemIndex == _items.Count && subItemIndex < _content.Count)
                {
                    _items.Add(item);
                }
                else if (subItemIndex < _items.Count)
                {
                    _items[subItemIndex] = item;
                }
                else
                {
                    throw new IndexOutOfRangeException();
                }
            }
            else
            {
                // ID 0 means unassigned, so the ID is taken from the item's position in this
                // group.
                if (item.ID == 0)
                {
                    item.ID = CreateID(_items.Count, ID);
                }
                _items.Add(item);
            }

            _fb.OnItemAdded(item);
        }

        public FixedContent Content
        {
            get { return _content; }
            // Assigning null only detaches the content and leaves the children in place. Assigning
            // content that already has a parent throws from its Parent setter. Otherwise the
            // children are synced at once.
            set
            {
                _content = value;

                if (_content != null)
                {
                    _content.Parent = this;
                    SyncItemsOnContent();
                }
            }
        }

        /// <summary>
        /// Синхронизирует состав пинов, соотв. шаблону
        /// </summary>
        private void SyncItemsOnContent()
        {
            //если в шаблоне изменились начени в шаблоне - пущай происходит синхронное изменение

            if (_items.Count != 0 && _content.TemplateID == 0)
            {
                // Only the first item is checked, and only when there is no template. If its value
                // type or direction differs from the content, every item is dropped and
                // regenerated by the loop below.
                var firstItem = _items[0];
                if (firstItem.ValueType != _content.ValueType || firstItem is PinDef && ((PinDef)firstItem).Type != _content.Type)
                {
                    _items.Clear();
                }
            }

            // A negative count is treated as 0.
            var nCount = Math.Max(0, _content.Count);

            if (_content.TemplateID == 0)
            {
                // The tail is trimmed and then the missing indexes are generated. For example,
                // count 5 with 3 items creates indexes 3 and 4, and count 2 with 3 items removes
                // index 2.
                if (nCount < _items.Count)
                {
                    _items.RemoveRange(nCount, _items.Count - nCount);
                }

                for (int i = _items.Count; i < nCount; i++)
                {
                    // Each generated item has the next index as its sub-item index and so is
                    // appended by AddItem.
                    AddItem(_content.CreateItemDef(i, ID));
                }
            }
            else
            {
                // With a template, only items carrying the content's TemplateID are counted.
                // Surplus items are removed from the end of that subset; other children are left
                // alone.
                var ourItems = _items.Where(def => def.TemplateID == _content.TemplateID).ToList();
                if (nCount < ourItems.Count)
                {
                    for (var i = 0; i < ourItems.Count - nCount; i++)
                    {
                            _items.Remove(ourItems[ourItems.Count - i - 1]);
                    }

                }
                else
                {
                    for (var i = ourItems.Count; i < nCount; i++)
                    {
                        AddItem(_content.CreateItemDef(i, ID));
                    }
                }
            }
        }
        /// <summary>
        /// Visible may read a property of the function block, so this pass can reach into the host
        /// for each child.
        /// </summary>
        public void RefreshVisibleItems()
        {
            if (_visibleItems == null)
            {
                _visibleItems = new List<ItemDef>();
            }
            _visibleItems.Clear();
            foreach (ItemDef item in _items)
            {
                if (item.Visible)
                {
                    _visibleItems.Add(item);
                }
            }
        }

        /// <summary>
        /// The order matters: this group's content is synced first, then nested groups (including
        /// newly generated ones), and the visible list is rebuilt last so that it reflects the
        /// synced children.
        /// </summary>
        public void SyncGroup()
        {
            if (_content != null)
            {
                SyncItemsOnContent();
            }
            foreach (ItemDef item in _items)
            {
                if (item is FBGroup)
                {
                    (item as FBGroup).SyncGroup();
                }
            }
            RefreshVisibleItems();
        }

        public void AddAllPinsAndPouts(ArrayList pinsAndPouts)
        {
            // Depth-first: pins are collected in tree order, and groups themselves are not added.
            foreach (ItemDef item in Items)
            {
                if (item is PinDef)
                {
                    pinsAndPouts.Add(item);
                }
                if (item is FBGroup)
                {
                    (item as FBGroup).AddAllPinsAndPouts(pinsAndPouts);
                }
            }
        }

        public List<ItemDef> VisibleItems
        {
            get
            {
                // Built lazily on first read; later changes need an explicit RefreshVisibleItems.
                if (_visibleItems == null)
                {
                    RefreshVisibleItems();
                }
                return _visibleItems;
            }
        }
        // расширения для автоматизации

        /// <summary>
        /// Количество видимых item-ов (пинов или групп)
        /// </summary>
        public int Count { get { return VisibleItems.Count; } }

        /// <summary>
        /// Из   видимых item-ов (пинов или групп)
        /// </summary>
        public ItemDef this[int index]
        {
            get { return VisibleItems[index]; }
        }

        /// <summary>
        /// Возвращает null если нет item-а с таким именем
        /// </summary>
        public ItemDef SafeGetItem(string name)
        {
            // Searches direct children only, hidden ones included, and returns the first name
            // match.
            foreach (ItemDef item in _items)
            {
                if (item.Name == name)
                {
                    return item;
                }
            }
            return null;
        }

        #region реализация IBrowseFB

        public void BrowseIDs(out uint pdwCount, out int[] ppnIDs)
        {
            // Only visible children are listed, in visible order.
            pdwCount = (uint)Count;
            ppnIDs = new int[pdwCount];
            for (uint i = 0; i < pdwCount; i++)
            {
                ppnIDs[i] = this[(int)i].ID;
            }
        }

        public void GetItemDefs(uint dwCount, int[] pnIDs, out SelbeLia.Interfaces.FBITEMDEF[] ppItemDefs)
        {
            // IDs are resolved through the host, not only among this group's children. Each
            // entry's default variant is reset and then filled only for pins; a direction value of
            // 0 maps to native input.
            ppItemDefs = new SelbeLia.Interfaces.FBITEMDEF[dwCount];

            for (int i = 0; i < pnIDs.Length; i++)
            {
                ItemDef item = FB.GetItemByID(pnIDs[i]);
                ppItemDefs[i].varDef.vt = 0;

                ppItemDefs[i].bstrName = item.Name;
                ppItemDefs[i].bOk = 1;
                if (item is PinDef)
                {
                    var pin = (PinDef)item;
                    ppItemDefs[i].pt = (pin.Type == 0 ? SelbeLia.Interfaces.NativePinTypes.vt_native_input : SelbeLia.Interfaces.NativePinTypes.vt_native_output);

                    ppItemDefs[i].vt = (ushort)COM.GetVarTypeFromTypeWithNull(pin.ValueType);
                    ppItemDefs[i].varDef = VARIANT.FromObject(pin.DefaultValue);
                }
                else
                {
                    ppItemDefs[i].pt = SelbeLia.Interfaces.NativePinTypes.vt_combined;
                }
            }
        }

        public void GetItem(int nID, out SelbeLia.Interfaces.NativePinTypes ppt, out object ppUnkItem)
        {
            // A pin hands out the runtime pin object from its RTPinHlp; a group hands out itself.
            ItemDef item = FB.GetItemByID(nID);
            if (item is PinDef)
            {
                PinDef pin = (PinDef)item;
                ppt = pin.Type == 0 ? SelbeLia.Interfaces.NativePinTypes.vt_native_input : SelbeLia.Interfaces.NativePinTypes.vt_native_output;
                ppUnkItem = pin.RTPinHlp.Pin;
            }
            else
            {
                ppt = SelbeLia.Interfaces.NativePinTypes.vt_combined;
                ppUnkItem = item;
            }
        }

        #endregion

        #region реализация IEnumerable

        public IEnumerator GetEnumerator()
        {
            // Enumerates visible children only, matching Count and the indexer.
            return VisibleItems.GetEnumerator();
        }

        #endregion

        // для скрипта

        public object ItemPinGrp(string bstrName)
        {
            // Searches direct children by exact name, hidden ones included. A pin yields its
            // runtime pin and a group yields itself. If nothing matches, it throws
            // ArgumentException.
            foreach (ItemDef item in _items)
            {
                if (item.Name == bstrName)
                {
                    if (item is PinDef)
                    {
                        return ((PinDef)item).RTPinHlp.Pin;
                    }
                    else
                    {
                        return item;
                    }
                }
            }
            throw new ArgumentException("Не могу найти item c именем: " + bstrName, "bstrName");
        }

        public object _NewEnumPinGrp()
        {
            throw new NotSupportedException();
        }

        public int ItemTypePinGrp
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public int CountPinGrp
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public object Host
        {
            get
            {
                // A nested group reports its parent group; a top group reports the host.
                if (Parent != null)
                {
                    return Parent;
                }
                else
                {
                    return FB;
                }
            }
        }

        public object EnumNamesPinGrp(short nItemType)
        {
            ArrayList arrayList = new ArrayList();

            // Collects names of visible direct children whose PTType numeric value equals
            // nItemType. Groups report combined, input or output depending on their content, as
            // PTType shows.
            foreach (ItemDef def in _items)
            {
                if ((int)def.PTType == nItemType && def.Visible)
                {
                    arrayList.Add(def.Name);
                }
            }

            return new EnumVariantObject((object[])arrayList.ToArray(typeof(object)));
        }

        public string NamePinGrp
        {
            get
            {
                return Name;
            }
            set
            {
                Name = value;
            }
        }

        public void GetItemShortName(int pinId, out string name)
        {
            // Unknown IDs and IDs of non-pins throw ArgumentException. When ShortName is null,
            // Name is returned.
            var item = FB.GetItemByID(pinId) as PinDef;
            if (item == null)
            {
                throw new ArgumentException("Неверный ID", "pinId");
            }
            name = item.ShortName ?? item.Name;
        }

        public void RemoveItem(ItemDef item)
        {
            // A nested group is emptied first, so the host hears of its descendants before the
            // group itself.
            if (item is FBGroup)
            {
                ((FBGroup)item).RemoveAll();
            }
            _items.Remove(item);
            _fb.OnItemRemoved(item);
        }

        private void RemoveAll()
        {
            // Depth-first: each descendant is reported to the host, and then the list is cleared.
            foreach (ItemDef item in _items)
            {
                if (item is FBGroup)
                {
                    ((FBGroup) item).RemoveAll();
                }
                _fb.OnItemRemoved(item);
            }
            _items.Clear();
        }

        public override bool IsChanged
        {
            get
            {
                return base.IsChanged;
            }
            set
            {
                // Nested groups override IsChanged, so the setter reaches the whole subtree, while
                // the getter reports only this group's own flag.
                base.IsChanged = value;
                foreach (var item in Items)
                {
                    item.IsChanged = value;
                }
            }
        }
    }
}
