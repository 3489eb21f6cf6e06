/*
 * Maintains cached views of an item's children and answers property requests for it. One view
 * sorts the children by SiblingIndex. Another is a flattened "ungrouped" list, where each
 * group-type child is replaced by its own contents. There are also depth-first linear lists.
 * OnInstanceAttached subscribes to the instance's events. ChildAdding and ChildAdded keep the
 * ordered and ungrouped caches in step as children arrive, and ChildRemoved does the same as they
 * leave. Changes inside a group drop the ungrouped cache, and the drop spreads up the parent
 * chain. ItemInstance_PropertyRequested supplies weighted defaults for names and other values, and
 * FormatDisplayName numbers names by counting earlier siblings that share a DefId.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item.DragDrop;
using AlvaVio.Framework.Core.Services.Item.PropertiesSet;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Library;

namespace AlvaVio.Framework.Core.Services.Item.ItemsManagement
{
    [ServiceDefinition(typeof (ItemsManagementConfig), LoadOrder = 20)]
    public partial class ItemsManagementService : ItemService, IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// Wires the service to its instance's events once the instance is attached; the base call
        /// runs first, before any handler is added.
        /// </summary>
        protected override void OnInstanceAttached()
        {
            base.OnInstanceAttached();

            ItemInstance.ItemChanged += ItemInstanceItemChanged;
            ItemInstance.PropertyRequested += ItemInstance_PropertyRequested;
            ItemInstance.ItemLinkChanged += ItemInstance_ItemLinkChanged;

            // The drop-target service may be absent, so the drag-over preview is only hooked when
            // it exists.
            var dropService = Instance.DropTargetService;
            if (dropService != null)
                dropService.DragOver += serv_DragOverPreview;

            ItemInstance.ItemPropertyChanged += ItemInstanceOnItemPropertyChanged;

            // The child-property handler is subscribed only if the config lists entries at attach
            // time; entries added to the config later do not cause a subscription here.
            if (Config.UpdateChildsByChildPropertyChange.Count > 0)
                ItemInstance.ChildItemPropertyChanged += ItemInstanceOnChildItemPropertyChanged;

        }

        /// <summary>
        /// Casts the generic service config, so a config object of any other type throws
        /// InvalidCastException on access.
        /// </summary>
        public ItemsManagementConfig Config => (ItemsManagementConfig) ServiceConfig;

        
        #region Элючительное положение в иерархии компоновки

        /// <summary>
        /// Read lazily from the item's DefId property and cached; an item without that property
        /// counts as DefId 0. The setter updates both the cache and the stored property.
        /// </summary>
        public int DefId
        {
            get
            {
                if (_defID == null)
                {
                    object val = ItemInstance.FindPropertyValue(CommonProperties.DefId);
                    // The stored value is unboxed as int, so a value of any other boxed type
                    // throws here.
                    _defID = val == null ? 0 : (int)val;
                }
                return _defID.Value;
            }
            set
            {
                _defID = value;
                ItemInstance.SetProperty(CommonProperties.DefId, value);

            }
        }


        #endregion Элючительное положение в иерархии компоновки

        /// <summary>
        /// Weights passed to e.SetValue. Each branch below sets a value only when the request's
        /// current ValueWeight is below its constant (at most, for RefName and FullName), so a
        /// source with a higher constant overrides lower ones; 150 is the highest used.
        /// </summary>
        private const int ValueWeightMax = 150;

        private const int DisplayNameValueWeight = 20;
        private const int CommentValueWeight = 20;
        private const int RefNameValueWeight = 150;
        private const int FullNameValueWeight = 150;
        private const int ValueWeightRefNameByDisplayName = 105;
        private const int ValueWeightDisplayNameByRefName = 15;
        private const int ValueWeightDefValue = 10;
        private const int ValueWeightPropertyDefValue = 80;
        private const int ValueWeightPropertyDefReadOnlyValue = 150;

        /// <summary>
        /// Templates with {DisplayName} and {Number} placeholders; this one puts a space between
        /// name and number, the next joins them directly.
        /// </summary>
        public const string DefaultSpaceNumberedDisplayNameFormat = "{DisplayName} {Number}";
        public const string NumberedDisplayNameFormat = "{DisplayName}{Number}";
        /// <summary>
        /// FormatDisplayName treats this template like a missing one and returns the bare name with
        /// no number.
        /// </summary>
        public const string FixedDisplayNameFormat = "{DisplayName}";

        /// <summary>
        /// Backing cache for DefId; null means the property has not been read yet.
        /// </summary>
        private int? _defID;
        /// <summary>
        /// Filters the direct children (unsorted Childs) by each child's DefId; the query is lazy,
        /// so it is evaluated again on every enumeration and each child needs a ManagementService.
        /// </summary>
        public IEnumerable<ItemInstance> FindChildsByDefId(int defId)
        {
            return ItemInstance.Childs.Where(instance => instance.ManagementService.DefId == defId);
        }

        #region Группировка - части

        
        /// <summary>
        /// Строит ориентированный список для подчиненных, сверху вниз
        /// </summary>
        /// <param name="requestChilds"></param>
        /// <returns></returns>
        public ItemInstanceCollection GetLinearChilds(bool requestChilds, ItemType type, bool strict)
        {
            // Depth-first, pre-order walk by SiblingIndex: each child is tested and then its own
            // descendants are appended. Strict mode needs an exact type match, otherwise
            // ItemType.Is decides. The recursion also descends below children that fail the test.
            // For example, a child of another type that holds a matching grandchild still
            // contributes that grandchild.
            var childsList = new ItemInstanceCollection();
            // With requestChilds false and no ordered list built yet, GetOrderedChilds returns
            // null, so this level contributes nothing.
            foreach (ItemInstance item in GetOrderedChilds(requestChilds) ?? new ItemInstanceCollection())
            {
                if (strict)
                {
                    if (item.ItemType == type)
                        childsList.Add(item);
                }
                else
                {
                    if (item.ItemType.Is(type))
                        childsList.Add(item);
                }

                // Each child must carry its own ItemsManagementService; the same flags are passed
                // down every level.
                childsList.AddRange(item.GetService<ItemsManagementService>().GetLinearChilds(requestChilds, type, strict));
            }
            return childsList;
        }
        
        /// <summary>
        /// Строит ориентированный список для подчиненных, сверху вниз
        /// </summary>
        /// <param name="requestChilds"></param>
        /// <returns></returns>
        public ItemInstanceCollection GetLinearChilds(bool requestChilds)
        {
            // Same pre-order walk without filtering: children A(B, C) and D give A, B, C, D.
            var childsList = new ItemInstanceCollection();
            foreach (ItemInstance item in GetOrderedChilds(requestChilds) ?? new ItemInstanceCollection())
            {
                childsList.Add(item);

                childsList.AddRange(item.GetService<ItemsManagementService>().GetLinearChilds(requestChilds));
            }
            return childsList;
        }


        /// <summary>
        /// 		<para>Возвращает список дочерних элементов без элементов типа "Группа".</para>
        /// 		<para>Проверяет на группировку в том числе и элементы типа "Группа".</para>
        /// </summary>
        /// <param name="requestChilds">If set to <c>true</c> [request childs], if childs not loded will loaded it.</param>
        /// <returns></returns>
        public ItemInstanceCollection GetUngroupedChilds(bool requestChilds)
        {
            // Uses CommonItems.GroupItem as the group type.
            return GetUngroupedChilds(requestChilds, CommonItems.GroupItem);
        }

        /// <summary>
        /// Joins display names with dots while climbing through group parents and stops at the
        /// first non-group parent, whose name is left out. For example, X in group G2 inside group
        /// G1 under item P gives "G1.G2.X".
        /// </summary>
        internal static string GetFullUngroupedName(ItemInstance inst)
        {
            if (inst.Parent != null && inst.Parent.ItemType.Is (CommonItems.GroupItem))
                return GetFullUngroupedName(inst.Parent) + "." + inst.DisplayName;
            else
                return inst.DisplayName;
        }

        /// <summary>
        /// Starts at the parent, so the item itself is never returned; gives null when only group
        /// ancestors lead up to the root.
        /// </summary>
        internal static ItemInstance GetUngroupedParent(ItemInstance inst)
        {
            inst = inst.Parent;
            while (inst != null && inst.ItemType.Is (CommonItems.GroupItem))
                inst = inst.Parent;
            return inst;
        }

        /// <summary>
        /// 		<para>Возвращает список дочерних элементов без элементов типа "Группа".</para>
        /// 		<para>Проверяет на группировку в том числе и элементы типа "Группа".</para>
        /// </summary>
        /// <param name="requestChilds">If set to <c>true</c> [request childs], if childs not loded will loaded it.</param>
        /// <param name="GroupType"></param>
        /// <returns></returns>
        public ItemInstanceCollection GetUngroupedChilds(bool requestChilds, ItemType GroupType)
        {
            // The result is cached in _ungroupedChilds until ResetUngroupedChilds clears it. The
            // cache is not keyed by GroupType or requestChilds, so later calls get the stored list
            // whatever they pass.
            if (_ungroupedChilds == null)
            {
                // Without requestChilds and before the ordered list exists there is nothing to
                // flatten: an empty list is given and nothing is cached for the next request.
                if (GetOrderedChilds(requestChilds) == null)
                    return new ItemInstanceCollection();
                // A fresh folder list is started so FillUngroupedChilds subscribes to every group
                // it meets during this build.
                _groupFolders = new ItemInstanceCollection();
                var list = new ItemInstanceCollection();
                FillUngroupedChilds(list, requestChilds, GroupType);

                // If a list was stored while filling, that list is kept and the new one is
                // dropped.
                if (_ungroupedChilds == null)
                    _ungroupedChilds = list;
            }
            return _ungroupedChilds;
        }


        /// <summary>
        /// Walks the ordered children and replaces each group with that group's own ungrouped list,
        /// recursively. With children [A, G(B, C), D] and G a group, the result is [A, B, C, D].
        /// Each group is subscribed to once; the IndexOf check prevents double handlers. The caller
        /// must have built the ordered list, since a null one would fail in the foreach.
        /// </summary>
        void FillUngroupedChilds(ItemInstanceCollection res, bool requestChilds, ItemType GroupType)
        {
            var list = new ItemInstanceCollection();
            foreach (ItemInstance itemInstance in GetOrderedChilds(requestChilds))
            {
                if (itemInstance == null)
                    continue;
                if (itemInstance.ItemType.Is(GroupType))
                {
                    if (_groupFolders.IndexOf(itemInstance) < 0)
                    {
                        itemInstance.ChildItemLinkChanged += groupItem_ChildItemLinkChanged;
                        itemInstance.ChildItemPropertyChanged += groupItem_ChildItemPropertyChanged;
                        _groupFolders.Add(itemInstance);
                    }
                    foreach (var item in itemInstance.GetService<ItemsManagementService>().GetUngroupedChilds(requestChilds, GroupType))
                        list.Add(item);
                }
                else
                {
                    list.Add(itemInstance);
                }
            }

            // res is only cleared and refilled when its contents differ, so an unchanged list
            // keeps its items in place.
            if (!res.SequenceEqual(list))
            {
                res.Clear();
                res.AddRange(list);
            }
        }

        /// <summary>
        /// A SiblingIndex change inside a group reorders the flattened list, and so does a change
        /// with no property type given; either drops the cache here and in every ancestor.
        /// </summary>
        private void groupItem_ChildItemPropertyChanged(ItemInstance sender, NotifyItemPropertyChangedEventEventArgs e)
        {
            if (e.PropertyType == null || e.PropertyType == CommonProperties.SiblingIndex)
            {
                ResetUngroupedChilds(true);
            }
        }

        /// <summary>
        /// Does nothing while sibling-index changes are locked or when nothing is cached. Otherwise
        /// it unsubscribes from every registered group, drops both caches and raises
        /// "UngroupedChilds" so the list is re-read. It then repeats on the parent. That climb
        /// stops at the first ancestor with nothing cached, because that ancestor's own early
        /// return ends it.
        /// </summary>
        private void ResetUngroupedChilds(bool resetParent)
        {
            if (_lockSiblingIndexChanges)
                return;
            if (_ungroupedChilds == null && _groupFolders == null)
                return;

            if (_groupFolders != null)
            {
                foreach (ItemInstance groupFolder in _groupFolders)
                {
                    groupFolder.ChildItemLinkChanged -= groupItem_ChildItemLinkChanged;
                    groupFolder.ChildItemPropertyChanged -= groupItem_ChildItemPropertyChanged;
                }
                _groupFolders = null;
            }
            _ungroupedChilds = null;
            ItemInstance.NotifyPropertyChanged("UngroupedChilds");

            if (resetParent && ItemInstance.Parent != null)
                ItemInstance.Parent.ManagementService.ResetUngroupedChilds(true);
        }

        /// <summary>
        /// Only Own links on the Backward direction, when added or removed, change what a group
        /// holds; either case drops the cache up the chain.
        /// </summary>
        private void groupItem_ChildItemLinkChanged(ItemInstance sender, NotifyItemLinkChangedEventEventArgs e)
        {
            if (e.LinkType == CommonLinks.Own && e.Action == NotifyItemLinkChangedAction.AddLink && e.Direction == LinkDirection.Backward)
                ResetUngroupedChilds(true);
            if (e.LinkType == CommonLinks.Own && e.Action == NotifyItemLinkChangedAction.RemovedLink && e.Direction == LinkDirection.Backward)
                ResetUngroupedChilds(true);
        }

        /// <summary>
        /// Groups this service subscribed to while building the ungrouped list; null after a reset.
        /// </summary>
        ItemInstanceCollection _groupFolders;

        bool _lockNotifications;
        Dictionary<String, ItemInstance> _refNameToChild;

        /// <summary>
        /// Generates the name of the child by.
        /// </summary>
        /// <param name="child">The child.</param>
        /// <param name="childDef">The child def.</param>
        /// <returns></returns>
        public Func<ItemInstance, ChildItemDef, string> ChildNameCreationFunc;

        #endregion Левое имя

        #region Позиция и поедшие из под елки
        static bool alreadyLogged;

        private bool? _hasDefRule;



        #endregion Позиция и поедшие из под елки

        #region Index

        /// <summary>
        /// While set, ResetUngroupedChilds does nothing and ChildAdded appends new children to the
        /// ungrouped list instead of placing them by position.
        /// </summary>
        bool _lockSiblingIndexChanges;
        bool _inUpdateChilds;

        #endregion Index

        /// <summary>
        /// универсальный счетчик для блокирования удаления
        /// </summary>
        internal int _lockDelete;

        ChildItemDef _groupChilds;
        SortedDictionary<AvailableDefsName, GroupDef> _availableDefs;

        /// <summary>
        /// Children sorted by SiblingIndex; null until GetOrderedChilds(true) builds it. ChildAdded
        /// and ChildRemoved then keep it current and raise collection events.
        /// </summary>
        ItemInstanceCollection _orderedChilds;


        /// <summary>
        /// Gives null when nothing is cached and requestChilds is false, so callers must handle
        /// null. When building, siblings with indexes 2, 0, 1 come out as 0, 1, 2; List.Sort is
        /// unstable, so equal indexes may come in any order.
        /// </summary>
        public ItemInstanceCollection GetOrderedChilds(bool requestChilds)
        {
            if (_orderedChilds == null & requestChilds)
            {
                // Sorting a copy leaves the instance's own Childs collection in its original
                // order.
                var list = new List<ItemInstance>(ItemInstance.Childs);
                list.Sort((left, right) => Math.Sign(left.SiblingIndex - right.SiblingIndex));

                if (_orderedChilds == null)
                    _orderedChilds = new ItemInstanceCollection(list);
            }

            return _orderedChilds;
        }

        ItemInstanceCollection _ungroupedChilds;

        /// <summary>
        /// Handles three kinds of Own link events. Before an unrecorded Backward link is added, the
        /// other side's service assigns or checks SiblingIndex. After a Backward link is added, the
        /// new item's parent drops its ungrouped cache. After a Forward link is removed, this item
        /// may delete itself once it has no children left.
        /// </summary>
        private void ItemInstance_ItemLinkChanged(ItemInstance sender, NotifyItemLinkChangedEventEventArgs e)
        {
            if (e.LinkType == CommonLinks.Own)
            {
                if (e.Action == NotifyItemLinkChangedAction.AddingLink && e.Direction == LinkDirection.Backward && (!e.IsRecordedAction))
                    e.OtherItem.ManagementService.ChildAdding(e.Item);
                else if (e.Action == NotifyItemLinkChangedAction.AddLink && e.Direction == LinkDirection.Backward)
                {
                    if (e.Item.Parent != null)
                        e.Item.Parent.ManagementService.ResetUngroupedChilds(true);
                }
                else if (e.Action == NotifyItemLinkChangedAction.RemovedLink && e.Direction == LinkDirection.Forward && !e.IsRecordedActionInScope(ItemInstance) && !ItemInstance.DeletingItem && ItemInstance.Childs.Count == 0 && _lockDelete == 0)
                {
                    // Self-deletion needs four things: the item is not already deleting, nothing
                    // holds _lockDelete, the removal lies outside a recorded scope for this item,
                    // and its position definition marks it AutoCreate with no MinCount.
                    ItemPositionData pos = ItemPosition;
                    if ((pos.ItemDef != null) && ((pos.ItemDef.Rules & ChildItemDef.ManagementRules.AutoCreate) != 0) && (pos.ItemDef.MinCount == null))
                        Delete(e.IsRecordedAction, e.RecordedActionContext, false);
                }
            }
        }

        /// <summary>
        /// Treats siblingIndex as a position in _orderedChilds and returns the next entry that is
        /// neither null nor a group, or null at the end. With ordered [A, G, B] and G a group,
        /// index 0 gives B.
        /// </summary>
        ItemInstance GetNextItem(int siblingIndex)
        {
            if (siblingIndex >= ItemInstance.OrderedChilds.Count - 1)
                return null;
            ItemInstance next = _orderedChilds[siblingIndex + 1];
            while (next == null || next.ItemType.Is (CommonItems.GroupItem) )
            {
                siblingIndex++;
                if (siblingIndex >= _orderedChilds.Count - 1)
                    return null;
                next = _orderedChilds[siblingIndex + 1];
            }
            return next;
        }

        /// <summary>
        /// For an unrecorded removal of an initialized child while notifications are unlocked,
        /// later siblings are shifted down. For example, removing index 1 from 0 to 3 turns 2 and 3
        /// into 1 and 2. The cached ungrouped lists are then dropped and a removed group is
        /// unsubscribed. Whatever the path, the child is taken out of the ordered cache, and a
        /// Remove event is raised with its old position.
        /// </summary>
        internal void ChildRemoved(ItemInstance child, bool isRecordedAction)
        {
            if (!isRecordedAction && !LockNotifications)
            {
                if (child.Inited)
                {
                    int removedIndex = child.SiblingIndex;

                    // Изиенение индекса элементов, которые были после удаленного
                    foreach (ItemInstance item in ItemInstance.Childs)
                    {
                        if (item.SiblingIndex > removedIndex)
                            item.SetPropertyInternal(CommonProperties.SiblingIndex, item.SiblingIndex - 1, -1, true, true);
                    }

                    // When this reset runs it clears _ungroupedChilds, so the removal below
                    // applies only if the reset was skipped or this branch was not taken.
                    ResetUngroupedChilds(true);

                    if (child.ItemType.Is(CommonItems.GroupItem))
                    {
                        child.ChildItemLinkChanged -= groupItem_ChildItemLinkChanged;
                        child.ChildItemPropertyChanged -= groupItem_ChildItemPropertyChanged;
                        if (_groupFolders != null)
                            _groupFolders.Remove(child);
                    }

                }
            }
            int orderedIndex = _orderedChilds != null ? _orderedChilds.IndexOf(child) : -1;
            if (orderedIndex >= 0)
            {
                _orderedChilds.RemoveAt(orderedIndex);
                _orderedChilds.RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, child, orderedIndex));
            }
            if (_ungroupedChilds != null)
            {
                // A removed group also takes its flattened contents out of this list.
                _ungroupedChilds.Remove(child);
                if (child.ItemType.Is(CommonItems.GroupItem))
                {
                    foreach (ItemInstance subchild in child.UngroupedChilds)
                        _ungroupedChilds.Remove(subchild);
                }
                if (ItemInstance.Parent != null)
                    ItemInstance.Parent.ManagementService.ResetUngroupedChilds(true);
            }
        }

        /// <summary>
        /// Runs before the ownership link is added. A child without a SiblingIndex goes to the end:
        /// with 3 children it gets index 3. A preset index above the child count throws. An index
        /// equal to or below the count is accepted, and the other siblings are not renumbered here.
        /// </summary>
        void ChildAdding(ItemInstance child)
        {
            int childsCount = ItemInstance.Childs.Count;

            var val = child.FindPropertyValue(CommonProperties.SiblingIndex);
            if (val == null)
                child.SiblingIndex = childsCount;
            else
            {
                var sIndex = (int)val;
                if (sIndex > childsCount)
                    throw new InvalidOperationException(String.Format("{0} : SiblingIndex {1} > ChildsCount {2}", child, val, childsCount));
            }
        }

        /// <summary>
        /// Only updates the caches that already exist. The child must have a SiblingIndex by now.
        /// It goes in front of the first ordered entry with a larger index, so it lands after any
        /// equal ones. For example, indexes [0, 1, 3] plus a new 2 puts it at position 2. Without a
        /// larger entry it is appended, and either way an Add event is raised.
        /// </summary>
        internal void ChildAdded(ItemInstance child)
        {
            if (_orderedChilds != null)
            {
                object indexValue = child.FindPropertyValue(CommonProperties.SiblingIndex);
                if (indexValue == null)
                    throw new InvalidOperationException(String.Format("{0} : Не определен SiblingIndex", child));
                int index = (int)indexValue;
                bool isFound = false;
                for (int i = 0; i < _orderedChilds.Count && ! isFound; i++)
                {
                    if (_orderedChilds[i].SiblingIndex > child.SiblingIndex)
                    {
                        _orderedChilds.Insert(i, child);
                        _orderedChilds.RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, child, i));
                        isFound = true;
                    }
                }
                if(!isFound)
                {
                    _orderedChilds.Add(child);
                    _orderedChilds.RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, child, _orderedChilds.Count - 1));
                }

                // A non-group child is appended when it is the last sibling or while indexes are
                // locked. Otherwise it goes in front of the next non-group sibling. If that
                // sibling is not in the list, a trace is written and the child goes to the front.
                if (_ungroupedChilds != null && ! child.ItemType.Is(CommonItems.GroupItem))
                {
                    if (index == ItemInstance.Childs.Count - 1 || _lockSiblingIndexChanges)
                        _ungroupedChilds.Add(child);
                    else
                    {
                        ItemInstance nextel = GetNextItem(index);
                        if (nextel != null)
                        {
                            int nextUngroupedId = _ungroupedChilds.IndexOf(nextel);
                            if (nextUngroupedId < 0)
                            {
                                TimedTrace.WriteTimed("Не найден элемент _ungroupedChilds.IndexOf(nextel) : {0} \n\t _ungroupedChilds:{1} \n\t _orderedChilds:{2}", nextel, CollectionUtils.GetArrayString(_ungroupedChilds), CollectionUtils.GetArrayString(_orderedChilds));
                                nextUngroupedId = 0;
                            }
                            _ungroupedChilds.Insert(nextUngroupedId, child);
                        }
                        else
                            _ungroupedChilds.Add(child);
                    }
                }
            }
            // A new group child is subscribed whenever an ungrouped list is cached, so changes
            // inside it reset that list.
            if (child.ItemType.Is(CommonItems.GroupItem) && _ungroupedChilds != null)
            {
                child.ChildItemLinkChanged += groupItem_ChildItemLinkChanged;
                child.ChildItemPropertyChanged += groupItem_ChildItemPropertyChanged;
                if (_groupFolders != null)
                    _groupFolders.Add(child);
            }
        }


        /// <summary>
        /// Resolves requested values by weight. MinValue, MaxValue and IsReadOnly come from the
        /// position's property definition at weight 10. Value requests are then matched by property
        /// type. Finally, a definition allowing requested values can override the result.
        /// </summary>
        private void ItemInstance_PropertyRequested(ItemInstance sender, PropertyRequestedEventArgs e)
        {
            if (ItemInstance == e.Item && (e.PropertyDefAttribute == PropertyDefAttribute.MinValue || e.PropertyDefAttribute == PropertyDefAttribute.MaxValue || e.PropertyDefAttribute == PropertyDefAttribute.IsReadOnly))
            {
                ChildItemDef def = ItemInstance.ManagementService.ItemPosition.ItemDef;
                if (def != null && def.Properties != null)
                {
                    PropertyDef prDef = def.FindProperty(e.PropertyType);
                    if(prDef != null)
                    {
                        if (e.PropertyDefAttribute == PropertyDefAttribute.MinValue && prDef.MinValue.HasValue)
                            e.SetValue(prDef.MinValue.Value, ValueWeightDefValue, null, null, null , false);
                        else if (e.PropertyDefAttribute == PropertyDefAttribute.MaxValue && prDef.MaxValue.HasValue)
                            e.SetValue(prDef.MaxValue.Value, ValueWeightDefValue, null, null, null, false);
                        else if (e.PropertyDefAttribute == PropertyDefAttribute.IsReadOnly && prDef.ReadOnly.HasValue)
                            e.SetValue(prDef.ReadOnly.Value, ValueWeightDefValue, null, null, null, false);
                    }
                }
            }
            // Every attribute other than Value ends here.
            if (e.PropertyDefAttribute != PropertyDefAttribute.Value)
                return;

            ItemInstance inst = ItemInstance;
            ItemType itemType = inst.ItemType;
            PropertyType pType = e.PropertyType;
            ItemInstance parent = inst.Parent;

            // Items controlled by their parent, or whose definition allows only one instance, get
            // a formatted name from the definition at weight 20. Otherwise RefName is used at
            // weight 15. The type's display name applies at the configured weight if nothing
            // higher was set.
            if (pType == CommonProperties.DisplayName)
            {
                // поиск имени по умолчанию
                if ((ControlledByParent || ItemPosition?.ItemDef?.MaxCount?.CanBeMultiple == false) && e.ValueWeight < DisplayNameValueWeight)
                {
                    ItemPositionData pos = ItemPosition;
                    ChildItemDef child = pos.ItemDef;
                    if (child != null)
                    {
                        // allowTypeName is false, so a definition without its own display name
                        // gives no type-name fallback here, except through a {Property:...}
                        // format.
                        String dp = FormatDisplayName(child, false, false);
                        if (! String.IsNullOrEmpty(dp))
                            e.SetValue(dp, DisplayNameValueWeight, pos.ControllingParent);
                    }
                }
                // поиск имени по RefName
                else if (e.ValueWeight < ValueWeightDisplayNameByRefName)
                {
                    String dp = (String)inst.FindPropertyValue(CommonProperties.RefName);
                    if (!String.IsNullOrEmpty(dp))
                        e.SetValue(dp, ValueWeightDisplayNameByRefName, inst);
                }

                // если ничего не обпределили то запрашиваем системное.
                if (e.ValueWeight < Config.DisplayNameWeight)
                    e.SetValue(e.Item.ItemType.DisplayName, Config.DisplayNameWeight);
            }
            else if (pType == CommonProperties.RefName)
            {
                // поиск имени по умолчанию - в объявлением
                if (e.ValueWeight <= RefNameValueWeight)
                {
                    ItemPositionData pos = ItemPosition;
                    ChildItemDef child = pos.ItemDef;
                    if (child != null)
                    {
                        String dp = child.RefName;
                        if (!String.IsNullOrEmpty(dp))
                            e.SetValue(dp, RefNameValueWeight, pos.ControllingParent);
                    }
                }

                // поиск имени по DisplayName
                if (e.ValueWeight < ValueWeightRefNameByDisplayName)
                {
                    PropertyInstance pr = inst.FindProperty(CommonProperties.DisplayName, false);
                    if (pr == null && CommonProperties.DisplayName.LocalizedPropertyType != null)
                    {
                        pr = inst.FindProperty(CommonProperties.DisplayName.LocalizedPropertyType, false);
                    }
                    ItemInstance val_holder = null;
                    string val = null;
                    if (pr == null)
                    {
                        // поиск генерации имени по умолчанию - в объявлением
                        ItemPositionData pos = ItemPosition;
                        ChildItemDef childItemDef = pos.ItemDef;
                        if (childItemDef != null && childItemDef.NeutralDisplayName != null)
                        {
                            val_holder = pos.ControllingParent;
                            val = FormatDisplayName(childItemDef, true);
                        }
                    }
                    else
                    {
                        val_holder = inst;
                        val = (String)pr.Value;
                    }
                    if (val != null)
                        e.SetValue(ItemInstance.CorrectRefName(val), ValueWeightRefNameByDisplayName, val_holder, null);
                    else
                    {
                        if (e.ValueWeight < Config.DisplayNameWeight)
                            e.SetValue(ItemInstance.CorrectRefName(itemType.NeutralDisplayName), Config.DisplayNameWeight);
                    }
                }
            }
            else if (pType == CommonProperties.FullName)
            {
                // The root and its direct children use their own DisplayName; deeper items prepend
                // the parent's FullName. Root > P > X gives "P.X", because the root's name is
                // never included.
                if (e.ValueWeight <= FullNameValueWeight)
                    e.SetValue(parent == null || parent.Parent == null ? inst.DisplayName : (parent.FullName + "." + inst.DisplayName), FullNameValueWeight);
            }
            else if (pType == CommonProperties.ItemType)
                e.SetValue(itemType.TypeName, ValueWeightMax);
            else if (pType == CommonProperties.Id)
                e.SetValue(inst.Id, ValueWeightMax);
            else if (pType.TypeName == "SubItemsCount" )
                e.SetValue(LoggingService.Debug ? inst.GetAllChilds(true, false).Count() : 0, ValueWeightMax);
            else if (pType == CommonProperties.ProjectName)
            {
                e.SetValue(inst.ProjectInstance.Name, DisplayNameValueWeight);
            }
            else if (e.ValueWeight < ValueWeightDefValue)
            {
                ItemPropertiesSetService propertiesSetService = inst.GetService<ItemPropertiesSetService>();
                if (propertiesSetService != null)
                {
                    PropertyDef prDef = propertiesSetService.FindProperty(pType);
                    if (prDef != null)
                    {
                        var val = prDef.Value;
                        if (val != null)
                        {
                            e.SetValue(val, ValueWeightDefValue, inst);
                        }
                    }
                }
            }
            
            // Runs after all branches above, so a definition value can override them. Read-only
            // definitions use 150 and writable ones 80, and each applies only if it beats the
            // current weight.
            if (ItemInstance == e.Item)
            {
                ItemPositionData m = ItemInstance.ManagementService.ItemPosition;
                ChildItemDef def = m.ItemDef;
                if (def != null && def.Properties != null && def.AllowToRequestPropValues)
                {
                    PropertyDef prDef = def.FindProperty(e.PropertyType);
                    if (prDef != null)
                    {
                        var val = prDef.Value;
                        if (val != null)
                        {
                            int weight = prDef.EffectiveReadOnly ? ValueWeightPropertyDefReadOnlyValue : ValueWeightPropertyDefValue;
                            if (weight > e.ValueWeight)
                                e.SetValue(val, weight, m.ControllingParent);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Формирует имя компонента согласно правилу или описанию компонента
        /// </summary>
        /// <param name="childDef"></param>
        /// <param name="isNeutral">если используется для получения свойства указывает что надо использовать DisplayName в нейтральном формате</param>
        /// <returns></returns>
        public String FormatDisplayName(ChildItemDef childDef, bool isNeutral = false, bool allowTypeName = true)
        {
            // Picks the neutral or localized name and falls back to the type's name when allowed.
            // A missing or fixed format returns the bare name. Otherwise the name is numbered with
            // IndexWithSameDefId plus DisplayNameNumberBase: an item with two earlier same-DefId
            // siblings and base 1 gets number 3.
            String childDisplayName;
            if (isNeutral)
                childDisplayName = childDef.NeutralDisplayName;
            else
                childDisplayName = childDef.DisplayName;
            if (childDisplayName == null && allowTypeName && childDef.ItemType != null)
            {
                // Использовать имя типа по умолчанию для this.ItemInstance
                if (isNeutral)
                    childDisplayName = childDef.ItemType.NeutralDisplayName;
                else
                    childDisplayName = childDef.ItemType.DisplayName; // Свойство по умолчанию
            }

            String disPlName = childDef.DisplayNameFormat;
            if (disPlName == null || disPlName == FixedDisplayNameFormat)
                return childDisplayName;
            #region {Property: ...}
            // A format "{Property:NameFormat}" drops its braces and keeps the text after the first
            // colon, "NameFormat". That property on this item then supplies the real format.
            if (disPlName.StartsWith("{Property:"))
            {
                String name = disPlName.Substring(1, disPlName.Length - 2).Split(':')[1];
                disPlName = ItemInstance.GetPropertyValue<String>(name);

                // In this branch the type-name fallback applies even when allowTypeName is false.
                if (childDisplayName == null && childDef.ItemType != null)
                {
                    if (isNeutral)
                        childDisplayName = childDef.ItemType.NeutralDisplayName;
                    else
                        childDisplayName = childDef.ItemType.DisplayName;
                }
                if (disPlName == null || disPlName == FixedDisplayNameFormat)
                    return childDisplayName;
            }
            #endregion

            if (childDisplayName == null)
                return null;
            // {ItemDef.DisplayName}{IndexWithSameDefId}
            return FormatDisplayName(childDisplayName, disPlName, IndexWithSameDefId + childDef.DisplayNameNumberBase);
        }

        /// <summary>
        /// Counts earlier siblings in the parent's OrderedChilds that share this DefId. With
        /// siblings [A(5), B(7), C(5)], C gets 1. The root gives 0, and an item absent from its
        /// parent's ordered list throws.
        /// </summary>
        public int IndexWithSameDefId
        {
            get
            {
                int defId = DefId;
                if (ItemInstance.Parent == null )
                    return 0;
                int indx = 0;

                foreach (ItemInstance child in ItemInstance.Parent.OrderedChilds )
                {
                    if ( child == ItemInstance )
                        return indx;
                    if (child.ManagementService.DefId == defId)
                        indx++;
                }
                throw new InvalidOperationException();
            }
        }
    }
}
