/*
 * Reduces one undoable multi-action to the net item, link and property changes, plus clipboard and
 * version-control records, for writing to the store. The constructor names the entry by event type
 * and scans the action tree straight away. ScanMultiAction recurses into nested groups and walks
 * them backwards on Undo, and ScanAction handles each leaf according to its type. Item, link and
 * property changes live in dictionaries keyed by id or by key conversion, so a later change to the
 * same key merges with or cancels an earlier one. Clipboard actions get a ClipboardData whose
 * completion event is attached to the action and, in some cases, to the new items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Project.Clipboard;
using AlvaVio.Framework.Core.Services.Project.UndoRedo;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Action;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using AlvaVio.Framework.DbStore.Services.Store.DbStore.VersionControl;
using AlvaVio.Library;

namespace AlvaVio.Framework.DbStore.Services.Store.DbStore.Actions
{
    public class TransactionEntry
    {
        /// <summary>
        /// Supplies the project instance used to look up items, and the string-length and numeric
        /// limits that AddPropertyChangeAction enforces.
        /// </summary>
        private readonly DbStoreService _dbStoreActionsService;

        public VersionControlData VersionControlData;
        public string Name;
        public long TransactionId;
        public NotifyActionEventType EventType;
        public readonly IMultiAction OriginAction;

        /// <summary>
        /// Keyed by item id. In the plain-action branches a repeat for the same id is merged,
        /// cancelled or traced. In the WriteTransEntry branch, Dictionary.Add throws on an id that
        /// is already present.
        /// </summary>
        private readonly Dictionary<long, ItemData> _itemsData = new Dictionary<long, ItemData>();
        /// <summary>
        /// Keyed by the explicit conversion of each PropertyData to PropertyDataKey, so entries
        /// that convert to equal keys are merged into one.
        /// </summary>
        private readonly Dictionary<PropertyDataKey, PropertyData> _propsEntries = new Dictionary<PropertyDataKey, PropertyData>();
        /// <summary>
        /// Keyed by the explicit conversion of each LinkData to LinkDataKey, so entries with equal
        /// keys merge or cancel.
        /// </summary>
        private readonly Dictionary<LinkDataKey, LinkData> _linksData = new Dictionary<LinkDataKey, LinkData>();
        private readonly List<ClipboardData> _clipboardData = new List<ClipboardData>();

        public TransactionEntry(IMultiAction action, DbStoreService dbStoreActionsService, NotifyActionEventType eventType)
        {
            _dbStoreActionsService = dbStoreActionsService;
            // Undo and redo entries get a prefix in front of the action description; any other
            // event type uses the description as it is.
            if (eventType == NotifyActionEventType.Undo)
                Name = "Откат " + action.Description;
            else if (eventType == NotifyActionEventType.Redo)
                Name = "Возврат " + action.Description;
            else
                Name = action.Description;

            // EventType must be assigned before scanning, because ScanAction reads this field to
            // decide whether plain actions are recorded.
            EventType = eventType;
            OriginAction = action;
            ScanMultiAction(action, eventType);
        }

        /// <summary>
        /// These are live views over the dictionary values, not copies.
        /// </summary>
        public ICollection<ItemData> ItemsData
        {
            get { return _itemsData.Values; }
        }

        public ICollection<LinkData> LinksData
        {
            get { return _linksData.Values; }
        }

        public ICollection<PropertyData> PropertiesData
        {
            get { return _propsEntries.Values; }
        }

        /// <summary>
        /// Returns the live list, so callers see and can change the same instances.
        /// </summary>
        public List<ClipboardData> ClipboardData
        {
            get { return _clipboardData; }
        }

        public DateTime CommitTime { get; set; }

        private void ScanMultiAction(IMultiAction multiAction, NotifyActionEventType eventType)
        {
            // On Undo the group's members are scanned last to first. The same event type is passed
            // down, so nested groups are reversed too.
            IEnumerable<IAction> actions = eventType == NotifyActionEventType.Undo ? multiAction.Reverse() : (IEnumerable<IAction>)multiAction;

            foreach (var actionInGroup in actions)
            {
                // Nested groups recurse, so only leaf actions reach ScanAction.
                if (actionInGroup is IMultiAction)
                {
                    ScanMultiAction((IMultiAction)actionInGroup, eventType);
                    continue;
                }
                ScanAction(actionInGroup, eventType);
            }
        }

        private void ScanAction(IAction action, NotifyActionEventType eventType)
        {
            // This branch runs for every event type, unlike the plain item and link branches
            // below.
            if (action is ClipboardAction)
            {
                var clipboardAction = (ClipboardAction)action;

                // ItemsId holds the ids of the snapshot's root items.
                var clipboardData = new ClipboardData
                {
                    ClipboardActionType = clipboardAction.ActionType,
                    ClipboardId = clipboardAction.ClipboardId,
                    ItemsId = clipboardAction.ItemsSnapsot.RootSnapshots.Select(snapshot => snapshot.ItemId).ToArray(),
                    DeletedLoadedItemsId = clipboardAction.DeletedLoadedItemsId,
                    ClipboardAction = clipboardAction
                };

                // Locking on the action makes attaching the event and marking the items one step
                // for any other code that locks the same action.
                lock (clipboardAction)
                {
                    // Reading CompletedEvent creates the handle here, unsignalled, so anyone who
                    // picks it up from the action waits until the write completes.
                    clipboardAction.PendingWriteOperationEvent = clipboardData.CompletedEvent;

                    // Items are marked only for copies and deletions made as a new action or a
                    // redo.
                    if ((clipboardData.ClipboardActionType == ClipboardActionType.Copy ||
                         clipboardData.ClipboardActionType == ClipboardActionType.Delete) && (eventType == NotifyActionEventType.NewAction ||
                          eventType == NotifyActionEventType.Redo))
                    {
                        // When LoadedOuterLinks is set, no items are marked and NewItemsId stays
                        // null on this ClipboardData.
                        if (clipboardAction.LoadedOuterLinks == null)
                        {
                            // установить признак того, что идет запись действия в БД на новые объекты
                            clipboardAction.NewItemsId.ForEach(itemId =>
                            {
                                // нужно для того, чтобы заблокировать копирование документов, 
                                // которые записываются в настоящей момент в БД 
                                var item = _dbStoreActionsService.ProjectInstance.ItemById(itemId);
                                // Every new item shares the single completion event of this
                                // clipboard write.
                                item.PendingWriteOperationEvent = clipboardData.CompletedEvent;
                            });
                            clipboardData.NewItemsId = clipboardAction.NewItemsId;
                        }
                    }
                }
                ClipboardData.Add(clipboardData);

            }
            else if (action is VersionControlAction)
            {
                VersionControlAction vcAction = (VersionControlAction)action;
                VersionControlData versionControlData = new VersionControlData(vcAction);
                // Only WriteTransEntry copies data. Its removed and added items, links and
                // properties go straight into the dictionaries, bypassing the merge rules used
                // below.
                if (vcAction.ActionType == VersionControlActionType.WriteTransEntry)
                {
                    TransactionInfo info = vcAction.Trans;
                    // сразу добавляем измененные, потом будем их удалять, когда выполняется Redo/Undo
                    foreach (var itemData in info.RemovedItems.Concat(info.AddedItems))
                        _itemsData.Add(itemData.ItemId, itemData);
                    foreach (LinkData linkData in info.RemovedLinks.Concat(info.AddedLinks))
                        _linksData.Add((LinkDataKey)linkData, linkData);
                    foreach (var props in info.Properties)
                        _propsEntries.Add((PropertyDataKey)props, props);

                }
                // If several version-control actions occur, the last one scanned is kept.
                VersionControlData = versionControlData;
            }
            else
            {
                // Plain item, link, property and type actions are recorded only for new actions.
                // Undo and redo entries keep only clipboard and version-control data.
                if (EventType != NotifyActionEventType.NewAction) return;

                if (action is ItemAddedAction)
                {
                    // An ItemRemovedAction maps to Remove and anything else here maps to Add; on
                    // Undo the kind is flipped.
                    EntryActionType entryActionType = action is ItemRemovedAction ? EntryActionType.Remove : EntryActionType.Add;
                    if (eventType == NotifyActionEventType.Undo)
                        entryActionType = entryActionType == EntryActionType.Add ? EntryActionType.Remove : EntryActionType.Add;

                    ItemAddedAction itemAddedAction = (ItemAddedAction)action;

                    ItemData itemData;
                    // A first sighting stores the entry, and the same kind again is only traced.
                    // The opposite kind drops the entry: for example, adding item 7 and then
                    // removing it leaves no item record, although its property entries stay.
                    if (!_itemsData.TryGetValue(itemAddedAction.ItemId, out itemData))
                    {
                        itemData = new ItemData
                        {
                            ItemId = itemAddedAction.ItemId,
                            ItemType = itemAddedAction.ItemType,
                            ActionType = entryActionType
                        };
                        _itemsData.Add(itemAddedAction.ItemId, itemData);
                    }
                    else if (itemData.ActionType == entryActionType)
                    {
                        TimedTrace.WriteTimedWithStackAndShow("Повторная запись {0} об элементе {1}", entryActionType, action);
                    }
                    else
                    {
                        // если присутствует противоречие в действиях, то просто удаляем запись, потому как свойства остаются
                        _itemsData.Remove(itemAddedAction.ItemId);
                    }

                    // Each property of the item becomes an Add (null to value) or a Remove (value
                    // to null). For example, removing an item whose Name is "A" yields a Remove
                    // entry from "A" to null.
                    foreach (var itemAddedActionProp in itemAddedAction.Props)
                    {
                        if (entryActionType == EntryActionType.Add)
                            AddPropertyChangeAction(itemAddedAction.ItemId, itemAddedActionProp.PropertyType, null, itemAddedActionProp.Value);
                        else
                            AddPropertyChangeAction(itemAddedAction.ItemId, itemAddedActionProp.PropertyType, itemAddedActionProp.Value, null);
                    }
                }
                else if (action is ItemPropertyChangeAction)
                {
                    ItemPropertyChangeAction itemPropertyChangeAction = (ItemPropertyChangeAction)action;
                    // On Undo the old and new values are swapped so the entry describes the
                    // reverting change.
                    if (eventType != NotifyActionEventType.Undo)
                        AddPropertyChangeAction(itemPropertyChangeAction.ItemId, itemPropertyChangeAction.PropertyType, itemPropertyChangeAction.OldValue,
                                                itemPropertyChangeAction.NewValue);
                    else
                        AddPropertyChangeAction(itemPropertyChangeAction.ItemId, itemPropertyChangeAction.PropertyType, itemPropertyChangeAction.NewValue,
                                                itemPropertyChangeAction.OldValue);
                }
                else if (action is LinkAddedAction)
                {
                    EntryActionType entryActionType = action is LinkRemovedAction ? EntryActionType.Remove : EntryActionType.Add;
                    if (eventType == NotifyActionEventType.Undo)
                        entryActionType = entryActionType == EntryActionType.Add ? EntryActionType.Remove : EntryActionType.Add;

                    LinkAddedAction linkAddedAction = (LinkAddedAction)action;
                    // The record is built first so that its key can be used for the lookup.
                    var newLink = new LinkData
                    {
                        LinkType = linkAddedAction.LinkType,
                        SourceId = linkAddedAction.SourceId,
                        TargetId = linkAddedAction.TargetId,
                        ActionType = entryActionType
                    };
                    LinkData exsitsLink;
                    // Links follow the same rules as items: new, repeated (traced) or
                    // contradictory (removed).
                    if (!_linksData.TryGetValue((LinkDataKey)newLink, out exsitsLink))
                    {
                        _linksData.Add((LinkDataKey)newLink, newLink);
                    }
                    else if (exsitsLink.ActionType == entryActionType)
                    {
                        TimedTrace.WriteTimedWithStackAndShow("Повторная запись {0} об отношении {1}", entryActionType, action);
                    }
                    else
                    {
                        // в случае Add->Remove и Remove->Add просто отменяем действие
                        _linksData.Remove((LinkDataKey)exsitsLink);
                    }
                }
                else if (action is TextEditAction)
                {
                    TextEditAction textEditAction = (TextEditAction)action;
                    // The old text is derived through GetOldText from NewText; on Undo the two are
                    // swapped.
                    if (eventType != NotifyActionEventType.Undo)
                        AddPropertyChangeAction(textEditAction.ItemId, textEditAction.PropertyType, textEditAction.GetOldText(textEditAction.NewText),
                                                textEditAction.NewText);
                    else
                        AddPropertyChangeAction(textEditAction.ItemId, textEditAction.PropertyType, textEditAction.NewText,
                                                textEditAction.GetOldText(textEditAction.NewText));
                    // NewText is cleared once recorded; from here on the text lives only in the
                    // property entry.
                    textEditAction.NewText = null;
                }
                else if (action is ItemTypeChangeAction)
                {
                    ItemTypeChangeAction typeChangeAction = (ItemTypeChangeAction)action;
                    // On Undo the old and new types are swapped.
                    ItemType newType = eventType == NotifyActionEventType.Undo ? typeChangeAction.OldItemType : typeChangeAction.ItemType;
                    ItemType oldType = eventType == NotifyActionEventType.Undo ? typeChangeAction.ItemType : typeChangeAction.OldItemType;
                    ItemData itemData;
                    // The first type change creates a Change entry holding both types. A later
                    // change only overwrites ItemType, so changes A to B and then B to C give
                    // OldItemType A and ItemType C. An existing Add entry keeps its Add kind and
                    // just takes the new type.
                    if (!_itemsData.TryGetValue(typeChangeAction.ItemId, out itemData))
                    {
                        itemData = new ItemData()
                        {
                            ItemId = typeChangeAction.ItemId,
                            ItemType = newType,
                            OldItemType = oldType,
                            ActionType = EntryActionType.Change
                        };
                        _itemsData.Add(typeChangeAction.ItemId, itemData);
                    }
                    else
                    {
                        itemData.ItemType = newType;
                    }
                }
                else
                {
                    // Unsupported actions are traced and skipped; no exception is thrown.
                    TimedTrace.WriteTimedWithStackAndShow("Действие не поддерживается службой записи в БД : {0}", action);
                }
            }
        }

        /// <summary>
        /// Validates the new value against the service limits, then stores or merges the property
        /// entry under its key.
        /// </summary>
        private void AddPropertyChangeAction(long itemId, PropertyType propType, object oldValue, object newValue)
        {
            // The length limit applies only to string store values. Exceeding it throws
            // ArgumentException before anything is recorded.
            if (propType.StoreValueType == StoreValueType.String && newValue is string &&
                ((string)newValue).Length > _dbStoreActionsService.StrPropertyValueLen)
            {
                // ставим такое исключение, чтобы можно было показать уведомление об ошибке пользователям
                throw new ArgumentException(string.Format("Превышена длина {0} : {1}", _dbStoreActionsService.StrPropertyValueLen, propType.DisplayName));
            }
            // The value is converted to double and compared by magnitude, so a negative value is
            // checked too: -1e20 against a limit of 1e15 throws.
            if (propType.StoreValueType == StoreValueType.Numeric && newValue != null && Math.Abs(ConversionUtils.Convert<double>(newValue)) > _dbStoreActionsService.NumPropertyMaxValue)
            {
                // ставим такое исключение, чтобы можно было показать уведомление об ошибке пользователям
                throw new ArgumentException(String.Format("Превышено допустимое значение {0} : {1}", _dbStoreActionsService.NumPropertyMaxValue, propType.DisplayName));
            }

            EntryActionType entryActionType;
            // The kind comes from nulls: a null old value means Add (even when the new value is
            // null too), a null new value means Remove, and anything else is Change.
            if (oldValue == null) entryActionType = EntryActionType.Add;
            else if (newValue == null) entryActionType = EntryActionType.Remove;
            else entryActionType = EntryActionType.Change;
            var newPropData = new PropertyData
            {
                ItemId = itemId,
                PropertyType = propType,
                OldValue = oldValue,
                NewValue = newValue,
                ActionType = entryActionType
            };

            PropertyData exsitsProp;
            if (!_propsEntries.TryGetValue((PropertyDataKey)newPropData, out exsitsProp))
            {
                _propsEntries.Add((PropertyDataKey)newPropData, newPropData);
                return;
            }

            // Add followed by Remove cancels out: setting a property from null to 5 and then from
            // 5 to null leaves no entry.
            if (exsitsProp.ActionType == EntryActionType.Add && entryActionType == EntryActionType.Remove)
            {
                _propsEntries.Remove((PropertyDataKey)exsitsProp);
                return;
            }
            // The original OldValue is kept and only NewValue is updated, so changes from 1 to 2
            // and then 2 to 3 give one entry from 1 to 3.
            exsitsProp.NewValue = newPropData.NewValue;

            // Remove then Add becomes Change, and Change then Remove becomes Remove. Add followed
            // by Change stays Add, carrying the new value.
            if (exsitsProp.ActionType == EntryActionType.Remove && entryActionType == EntryActionType.Add)
                exsitsProp.ActionType = EntryActionType.Change;
            else if (exsitsProp.ActionType == EntryActionType.Change && entryActionType == EntryActionType.Remove)
                exsitsProp.ActionType = EntryActionType.Remove;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
