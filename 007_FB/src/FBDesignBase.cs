using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

using AlvaVio.Library;
using AlvaVio.Library.Interop;
using AlvaVio.Library.Interop.WinAPI;
using AlvaVio.Library.Persistence;
using SelbeLia.Common;
using SelbeLia.Common.Events;
using SelbeLia.FB;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Rights;
using SelbeLiaLib;
using SelbeLia.Interfaces;
using FB.FBAttributes;
using FB.Persist;

namespace FB
{
    /// <summary>
    /// Класс - реализация ФБ, соответствующая режиму проектирования (design-time).
    /// </summary>
	[Serializable, ComVisible(true), Guid("6A2FFC0B-DF81-42e9-9BF6-E9B285A8D9E9")]
	public partial class FBDesignBase : PersistStreamImpl, IBrowseFB, ISpecifyPropertyPages, IFBControl, IFunkBlock, IComponent, IDisposable, IObjectOperationControl, IFBEvents, IFB, IFBContentControl, ISupportInitialize
    {
        /// <summary>
        /// Элемент ФБ, являющийся корневой группой.
        /// </summary>
        [NonSerialized]
        protected FBGroup _root;

        /// <summary>
        /// Использует ли ФБ режим взаимодействия от ФБ.
        /// </summary>
        /// <seealso cref="FB.PinDef.IsMultiPinMode"/>
        [NonSerialized]
        protected bool _useMultiPinMode;

        [NonSerialized]
        private uint _alarmID;
        [NonSerialized]
        private IAlarmReceiver _alarmReceiver;

        [NonSerialized]
        private bool _objectInitialized;

        [NonSerialized]
        protected bool _pinMapChanged;

        /// <summary>
        /// Хранит запись об изменениях ФБ.
        /// </summary>
	    protected ArrayList _changedItems;

        [NonSerialized]
        private ISite _site;

        private BitArray _eventsStatus;

        /// <summary>
        /// Коллекция с сопоставлениями <see cref="FB.ItemDef.ID"/> -> <see cref="FB.ItemDef"/>.
        /// </summary>
        [NonSerialized]
        protected Dictionary<int,ItemDef> _mapIDtoItem = new Dictionary<int,ItemDef>();

        /// <summary>
        /// Коллекция с сопоставлениями <see cref="FB.ItemDef.ID"/> -> порядковый номер элемента.
        /// </summary>
        [NonSerialized]
        protected Hashtable _globalIndexByID = new Hashtable();

	    [NonSerialized]
	    private int _nextID = 1024;

        /// <summary>
        /// Конструктор класса.
        /// </summary>
	    public FBDesignBase()
        {
	        _root = new FBGroup(this);
	        _mapIDtoItem[_root.ID] = _root;
	    }

        #region IFBControl...

        /// <summary>
        /// Корневой элемент ФБ, предполагается, что всегда группа.
        /// </summary>
        [Browsable(false), XmlIgnore]
        public FBGroup Root
        {
            get { return _root; }
        }

        /// <summary>
        /// Использует ли ФБ режим взаимодействия от ФБ.
        /// </summary>
        /// <seealso cref="FB.PinDef.IsMultiPinMode"/>
        [Browsable(false), XmlIgnore]
        public bool UseMultiPinMode
        {
            get { return _useMultiPinMode; }
        }

        /// <summary>
        /// Интерфейс ТИ, соответствующий ФБ.
        /// </summary>
        [Browsable(false), XmlIgnore]
        public ITreeItemHlp TreeItemHlp
        {
            get { return _treeItem; }
        }

        /// <summary>
        /// Получить массив всех Pin'ов.
        /// </summary>
        /// <returns>массив описателей PIN'ов</returns>
        public PinDef[] GetAllPinsAndPouts()
        {
            var result = new ArrayList();
            _root.AddAllPinsAndPouts(result);
            return (PinDef[]) result.ToArray(typeof(PinDef));
        }

        /// <summary>
        /// Получить все элементы ФБ с корневой группой и без.
        /// Коды перечисленных элементов выводятся в порядке обхода в глубину.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ItemDef> GetAllItems(bool includeGroups)
        {
            LinkedList<ItemDef> queue = new LinkedList<ItemDef>();
            foreach (ItemDef it in _root.Items)
                queue.AddLast(it);

            while (queue.Count > 0)
            {
                // Traversal is depth-first pre-order using a deque: each group's children are
                // pushed to the front in reverse so they come out in their original order before
                // the group's later siblings. For root items [A, G(x, y), B] the output is A, G,
                // x, y, B. The root itself is never yielded.
                ItemDef curr = queue.First.Value;
                queue.RemoveFirst();
                if (includeGroups || curr is PinDef)
                    yield return curr;
                // добавляем в начало очереди элементы текущей группы
                if (curr is FBGroup)
                    foreach (ItemDef idef in Enumerable.Reverse(((FBGroup)curr).Items))
                        queue.AddFirst( idef );
            }
        }

        /// <summary>
        /// Загружает корневую группу из описателя персистного состояния.
        /// </summary>
        /// <param name="persist">Описатель персистного состояния.</param>
        public void LoadRoot(FB.Persist.PersistGroup persist)
        {
            // Replacing the root also replaces the root entry in the ID map; entries for the old
            // tree's items are not cleared here.
            _root = (FBGroup)persist.CreateItem(this);
            _mapIDtoItem[_root.ID] = _root;
        }

        /// <summary>
        /// Создает структуру дерева элементов ФБ.
        /// </summary>
        /// <param name="newObject"><c>true</c> - если создается новый объект ФБ, а не загружается объект из римитива</param>
        protected virtual void CreatePinMap(bool newObject) { }

        /// <summary>
        /// Переопределяемая функция.
        /// </summary>
        /// <param name="newObject"><c>true</c> - если создается новый объект ФБ, а не загружается объект из примитива</param>
        protected virtual void PostCreatePinMap(bool newObject) { }

        /// <summary>
        /// Переопределяемая функция, вызывается когда устанавливается менеджер тревог.
        /// </summary>
        protected virtual void OnSetAlarmManager() { }

        /// <summary>
        /// Переопределяемая функция, возвращает событий создаваемых ФБ-ом.
        /// </summary>
        /// <returns></returns>
        public virtual PersistEvent[] GetEvents()
        {
            return null;
        }

        /// <summary>
        /// Переопределяемая функция, возвращает перечень возможных прав для данного ФБ.
        /// </summary>
        /// <returns></returns>
        protected virtual FBRightDefinition[] GetRawRights()
        {
            FBActionsAttribute attr = (FBActionsAttribute)Attribute.GetCustomAttribute(GetType(), typeof(FBActionsAttribute));
            if (attr == null)
                return null;

            var rights = new List<FBRightDefinition>();
            foreach (RightsEnum r in attr.Actions)
            {
                rights.Add(new FBRightDefinition
                {
                    Name = LocalizedEnumConverter.GetDisplayValue(r),
                    ID = Rights.GetRightByEnum(r),
                    CategoryName = Rights.GetRightCategoryByEnum(r)
                });
            }

            return rights.ToArray();
        }

        /// <summary>
        /// Возвращает право по идентификатору.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public FBRightDefinition GetRawRightByID(string id)
        {
            FBRightDefinition[] rightDefs = GetRawRights();
            if (rightDefs != null)
            {
                foreach (FBRightDefinition right in rightDefs)
                {
                    // The id is matched either against the right's own ID or against the ID
                    // derived from its SystemRight, so callers may pass either form.
                    if (id == right.ID.ToString() ||
                        id == Rights.GetRightByEnum(right.SystemRight).ToString())
                    {
                        // For system rights the name, ID and category are refreshed from the enum
                        // before returning, so values coming from the attribute or an override are
                        // replaced by the localized system values.
                        if (right.SystemRight != RightsEnum.None)
                        {
                            right.Name = LocalizedEnumConverter.GetDisplayValue(right.SystemRight);
                            right.ID = Rights.GetRightByEnum(right.SystemRight);
                            right.CategoryName = Rights.GetRightCategoryByEnum(right.SystemRight);
                        }
                        return right;
                    }
                }
            }

            // Throws rather than returning null when no right matches, including when the block
            // defines no rights at all.
            throw new ArgumentException("Не найдено право " + id + " у " + ToString());
        }

        /// <summary>
        /// Возвращает список прав доступных для данного ФБ.
        /// С учетом парвил - РП для манипулирования, право реагирования на тревогу.
        /// </summary>
        /// <returns></returns>
        public RightDefinition[] GetRights()
        {
            FBRightDefinition[] fbrights = GetRawRights();
            // An empty array, never null, is returned when no rights are defined, so callers can
            // always read Length.
            if (fbrights == null || fbrights.Length == 0)
                return new RightDefinition[0];

            List<RightDefinition> rights = new List<RightDefinition>();
            foreach (FBRightDefinition fbright in fbrights)
            {
                RightDefinition right;
                if (fbright.SystemRight != RightsEnum.None)
                {
                    right = new RightDefinition() 
                    {
                        Name = LocalizedEnumConverter.GetDisplayValue(fbright.SystemRight),
                        ID = Rights.GetRightByEnum(fbright.SystemRight),
                        CategoryName = Rights.GetRightCategoryByEnum(fbright.SystemRight)
                    };
                }
                else
                {
                    right = new RightDefinition()
                    {
                        Name = fbright.Name,
                        ID = fbright.ID,
                        CategoryName = fbright.CategoryName
                    };
                }
                
                // A right with a parent also needs its parent right in the list. The parent is
                // looked up in the project's rights list and added once, before the child, so it
                // comes ahead of the child in the result.
                if (fbright.ParentRight != RightsEnum.None)
                {
                    right.ParentID = Rights.GetRightByEnum(fbright.ParentRight);
                    right.ParentName = LocalizedEnumConverter.GetDisplayValue(fbright.ParentRight);
                    // A missing category is taken from the SystemRight. For a right whose
                    // SystemRight is NotRight this asks for the category of NotRight.
                    if (String.IsNullOrEmpty(right.CategoryName))
                      right.CategoryName = Rights.GetRightCategoryByEnum(fbright.SystemRight);

                    // Only one copy of each parent right is added, even when several rights share
                    // it.
                    if (rights.Find(def => def.ID == right.ParentID) == null)
                    {
                        // This needs the tree item and its project to be set; the tree item comes
                        // from put_TreeItem.
                        RightDefinition parentRightDef = TreeItemHlp.Project.RightsList[right.ParentID];
                        rights.Add(new RightDefinition(){ Name = parentRightDef.Name, 
                                                                  ID = parentRightDef.ID, 
                                                                  CategoryName = parentRightDef.CategoryName});                        
                    }
                }

                // Сделано так, что бы не влезать в перечень RightsEnum
                if (fbright.AutomaticActionKind != FBAutomaticActionKind.None)
                    right.Flags |= ERightFlags.rfAllowAutomaticAction;

                rights.Add(right);
            }

            return rights.ToArray();
        }

        /// <summary>
        /// Вызывается для новосозданного объекта.
        /// </summary>
        protected override void InitObject()
        {
            try
            {
                // InitObject may run on an object whose content has already been built. The tree,
                // the change list and the ID map are then reset so CreatePinMap does not add items
                // to the old tree; the map is reseeded with only the new root.
                if (_objectInitialized)
                {
                    // содержимое уже было установлено
                    _root = new FBGroup(this);
                    if (_changedItems != null)
                        _changedItems.Clear();

                    _mapIDtoItem.Clear();
                    _mapIDtoItem[_root.ID] = _root;
                }
                // Order matters: the pin map is built first, then post-processed, then the change
                // event refreshes group sync, the tree item and the global indexes.
                CreatePinMap(true);
                PostCreatePinMap(true);
                FirePinSpaceChanged();
            }
            finally
            {
                // The flag is set in finally, so the object counts as initialized even if building
                // the pin map threw; RecreatePinMap relies on this flag.
                _objectInitialized = true;
            }
        }

        /// <summary>
        /// Вызывается для сконструированного объекта после загрузки внутренних полей.
        /// </summary>
        protected override void OnLoadComplete()
        {
            try
            {
                // Loading order: the base pin map comes first, so that the parent groups of
                // user-changed items exist by ID before LoadChangedItems attaches those items to
                // them.
                CreatePinMap(false);
                LoadChangedItems();
                PostCreatePinMap(false);
                FirePinSpaceChanged();
            }
            finally
            {
                _objectInitialized = true;
            }
        }

        /// <summary>
        /// Переопределяемая функция, возвращает перечень страниц свойств в режиме проектирования.
        /// </summary>
        /// <returns>Перечень страниц свойств.</returns>
        protected virtual Type[] GetPropPages()
        {
            return new Type[] { };
        }

        /// <summary>
        /// Генерирует событие об изменении.
        /// </summary>
        protected virtual void FirePinSpaceChanged()
        {
            // The group is synced before the global indexes are rebuilt, which read the synced
            // tree.
            _root.SyncGroup();

            if (_treeItem != null)
                _treeItem.ReinstallObject();

            // The ID-to-index map is rebuilt after every structural change; get_ItemGlobalIndex
            // throws for pins added since the last rebuild.
            GlobalIndexByIDUpdate();
        }

        /// <summary>
        /// Пересоздает PIN-объекты.
        /// </summary>
        public void RecreatePinMap()
        {
            // неинициализированный объект не может заниматься PIN-объектами
            if (!_objectInitialized)
                return;

            // The changed flag is cleared before rebuilding. Changes raised while CreatePinMap
            // runs set it again for a later EndInit.
            _pinMapChanged = false;
            _root = new FBGroup(this);
            // User-changed items are dropped here and are not reloaded, unlike in OnLoadComplete.
            if (_changedItems != null)
                _changedItems.Clear();

            _mapIDtoItem.Clear();
            _mapIDtoItem[_root.ID] = _root;
            CreatePinMap(false);
            PostCreatePinMap(false);
            FirePinSpaceChanged();
        }

        /// <summary>
        /// Вызывается при начале сохранения объекта.
        /// </summary>
        protected override void OnSaveStarting()
        {
            // User-changed items are collected into _changedItems just before saving, so they go
            // into the persisted state.
            FindChangedItems();
        }

        private void LoadChangedItems()
        {
            if (_changedItems == null)
                return;

            // Each stored item is attached to its parent, looked up by ID. If the parent is
            // missing, ItemByID throws and loading stops.
            foreach (PersistItemBase persistObj in _changedItems)
            {
                // The parent must be a group; the cast throws otherwise.
                FBGroup parent = (FBGroup)ItemByID(persistObj.ParentID);
                ItemDef item = persistObj.CreateItem(this);
                item.IsChanged = true;
                parent.AddItem(item);
            }
        }

        private void FindChangedItems()
        {
            _changedItems = new ArrayList();
            FindChangedItems(_root);

            // An empty change list is stored as null, so LoadChangedItems can skip it.
            if (_changedItems.Count == 0)
                _changedItems = null;
        }

        private void FindChangedItems(FBGroup group)
        {
            foreach (ItemDef def in group)
            {
                // Recursion goes into every group; a changed group is stored without its items,
                // so a changed item inside it is stored once, on its own.
                if (def.IsChanged)
                    _changedItems.Add(PersistItemBase.FromItemDef(def, false, false));
                
                if (def is FBGroup)
                    FindChangedItems((FBGroup)def);
            }
        }

        /// <summary>
        /// Коллекция с сопоставлениями <see cref="FB.ItemDef.ID"/> -> <see cref="FB.ItemDef"/>.
        /// </summary>
        [Browsable(false), XmlIgnore]
        public Dictionary<int, ItemDef> MapIDtoItem
        {
            get { return _mapIDtoItem; }
        }

        /// <summary>
        /// Возвращает на основе имени элемент ФБ.
        /// </summary>
        /// <param name="name">Строка, описывающая имя элемента ФБ.</param>
        /// <returns></returns>
        public ItemDef this[string name]
        {
            get
            {
                ItemDef item = _root;
                // An empty name means the root group. Otherwise the name is a dot-separated path
                // of child names, for example "G.x".
                if (name == "")
                    return item;

                string[] name_parts = name.Split('.');

                foreach (string name_part in name_parts)
                {
                    FBGroup group = item as FBGroup;
                    // A path that goes through a pin, or a segment with no matching child, throws
                    // ArgumentException without a message.
                    if (!(item is FBGroup))
                        throw new ArgumentException();

                    bool found = false;
                    foreach (ItemDef item_child in group)
                    {
                        // Only the first child with a matching name is taken.
                        if (item_child.Name == name_part)
                        {
                            item = item_child;
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                        throw new ArgumentException();
                }

                return item;
            }
        }

        /// <summary>
        /// Возвращает элемент по его идентификатору.
        /// </summary>
        /// <param name="id">Идентификатор искомого элемента.</param>
        /// <returns></returns>
        public ItemDef GetItemByID(int id)
        {
            ItemDef root;
            // The host part of the ID names the parent group. A zero host means a root-level item,
            // which is looked up directly in the map.
            if (ItemDef.GetHost(id) == 0)
            {
                if (!MapIDtoItem.TryGetValue(id, out root))
                    throw new ArgumentException("Не найден корневой элемент с идентификатором " + id);
                return root;
            }

            // For a nested item, the host group is found in the map and its direct children are
            // scanned linearly. The host must be a group, or the cast throws.
            if (!MapIDtoItem.TryGetValue(ItemDef.GetHost(id), out root))
                throw new ArgumentException("Не найден группа с идентификатором " + ItemDef.GetHost(id));
            FBGroup group = (FBGroup)root;
            
            for (int i = 0; i < group.Count; i++)
            {
                ItemDef def = group[i];
                if (def.ID == id)
                    return def;
            }

            throw new ArgumentException("Не найден элемент с идентификатором " + id);
        }
        #endregion

        #region IBrowseFB Members

        void IBrowseFB.BrowseIDs(out uint pdwCount, out int[] ppnIDs)
        {
            this._root.BrowseIDs(out pdwCount, out ppnIDs);
        }

        void IBrowseFB.GetItemDefs(uint dwCount, int[] pnIDs, out FBITEMDEF[] ppItemDefs)
        {
            this._root.GetItemDefs(dwCount, pnIDs, out ppItemDefs);
        }

        void IBrowseFB.GetItem(int nID, out NativePinTypes ppt, out object ppUnkItem)
        {
            this._root.GetItem(nID, out ppt, out ppUnkItem);
        }

        #endregion

        #region ISpecifyPropertyPages Members

        /// <summary>
        /// Данная функция вызывается, функцией FBEdit.OnFBEditPropsInfo, для отображения
        /// страниц свойств.
        /// </summary>
        /// <param name="pPages"></param>
        public void GetPages(out CAUUID pPages)
        {
            new SpecifyPropertyPages(GetPropPages()).GetPages(out pPages);
        }

        #endregion

        #region leftovers

        /// <summary>
        /// These members satisfy the COM interface and do nothing, or return zero or null.
        /// </summary>
        void IFBControl._oldOnInsertInProject() {}
        int IFBControl.get_ItemIndex(int nID) { return 0;}
        void IFBControl.get_ItemDef(int nGroup, int nIndex, out int pnID, out string pbstrName, out ushort pvt, out object pvarDefault)
        {
            pnID = 0;
            pbstrName = null;
            pvt = 0;
            pvarDefault = null;
        }
        void IFBControl.put_ItemSource(int nGroup, int nIndex, ref string pbstrSource) { }
        void IFBControl.RefreshTree()
        {
            FirePinSpaceChanged();
        }

        /// <summary>
        /// Переопределяемая функция вызывается когда устанавливается (в том числе и при привязке ФБ к дереву) и конструируется объект по интерфейсу ITreeItem.
        /// </summary>
        /// <param name="pUnkTreeItem">Ссылка на интерфейс ITreeItem.</param>
        public virtual void put_TreeItem(object pUnkTreeItem)
        {
            // A null tree item means the block is leaving the tree: the helper is dropped and
            // runtime pins are released through Dispose.
            if (pUnkTreeItem != null)
                _treeItem = ITreeItemHlp.CreateTreeItemHlp(pUnkTreeItem as ITreeItem);
            else
            {
                _treeItem = null;
                Dispose();
            }
        }

        void IFBControl.InitSession() { }
        void IFBControl.put_ItemDef(int nGroup, int nIndex, ref string pbstrName, ref ushort pvt, ref object pvarDefault){}
        void IFBControl.RemoveItem(int nID) {}
        int IFBControl.FindItem(int nGroup, string bstrName) { return 0; }
        int IFBControl.CreateID(int nGroup) { return 0; }
        void IFBControl.PrepareToRuntime() {}
        void IFBControl.ClearGroup(int nGroup) {}
        void IFBControl.SetArchivingOnSources() {}
        int IFBControl.get_ItemCount(int nGroup) { return 0;}
        object IFBControl.get_TreeItem()
        {
            return _treeItem == null ? null : _treeItem.TreeItem;
        }
        int IFBControl.AddItem(int nGroup, int nID) {return 0;}
        void IFBControl.get_ItemSource(int nGroup, int nIndex, out string pbstrSource) { pbstrSource = null; }
        uint IFBControl.FBOptions
        {
            get { return (uint)FBOptions; }
        }

        /// <summary>
        /// Опции ФБ, заданные атрибутом FBOptionsAttribute.
        /// </summary>
        [Browsable(false)]
        public FBOptions FBOptions
        {
            get
            {
                FBOptionsAttribute fbOptionsAttr = (FBOptionsAttribute)Attribute.GetCustomAttribute(GetType(), typeof(FBOptionsAttribute));
                return fbOptionsAttr == null ? FBOptions.None : fbOptionsAttr.Options;
            }
        }

        /// <summary>
        /// Реакция на изменение состояния объекта в автомате состояний.
        /// </summary>
        /// <param name="nObjectStateId"> Идентификатор состояния. </param>
        public virtual void OnObjectSateChanged(int nObjectStateId)
        {
        }

        int IFBControl.GroupCount { get { return 0; } }

        void IFBControl.get_ItemShortName(int nPinID, out string pbstrShortName)
        {
            _root.GetItemShortName(nPinID, out pbstrShortName);
        }

        void IFBControl.put_ItemShortName(int nPinID, string bstrShortName)
        {
            // The short name and the full name are both set to the same value.
            ItemDef item = GetItemByID(nPinID);
            item.ShortName = bstrShortName;
            item.Name = bstrShortName;
        }

        #endregion

        #region IFunkBlock

        object IFunkBlock.Item(string bstrName)
        {
            ItemDef id = this[bstrName];
            // Groups are returned as the group object itself; pins are returned as their runtime
            // pin, which the runtime helper must already hold.
            return (id is FBGroup) ? (object)id : ((PinDef)id).RTPinHlp.Pin;
        }

        object IFunkBlock._NewEnum()
        {
            throw new NotSupportedException();
        }

        object IFunkBlock.EnumNames(short nItemType)
        {
            return _root.EnumNamesPinGrp(nItemType);
        }

        int IFunkBlock.Count
        {
            get { throw new NotSupportedException(); }
        }

        string IFunkBlock.Name
        {
            // The name comes from the tree item, and the setter ignores the value.
            get { return _treeItem == null ? null : _treeItem.TreeItem.ShortName; }
            set { }
        }
        #endregion

        #region IComponent members

        /// <summary>
        /// Данное событие возникает при освобождении ФБ.
        /// </summary>
        public event EventHandler Disposed;

        /// <summary>
        /// Используется редактором дерева.
        /// </summary>
        [Browsable(false), XmlIgnore]
        public ISite Site
        {
            get { return _site; }
            set { _site = value; }
        }
        #endregion

        /// <summary>
        /// This flattens all pins depth-first, leaving out the groups themselves.
        /// </summary>
        private ArrayList CreatePinsArray(FBGroup root)
        {
            var pinList = new ArrayList();
            foreach (ItemDef itDef in root.Items)
            {
                if (itDef is FBGroup)
                    pinList.AddRange(CreatePinsArray((FBGroup)itDef));
                else
                    pinList.Add(itDef);
            }
            return pinList;
        }

        /// <summary>
        /// Обновление выпуклых соответствий ID->PIN для ФБ.
        /// </summary>
        protected virtual void GlobalIndexByIDUpdate()
        {
            ArrayList pinList = CreatePinsArray(_root);
            // The list gathered from several levels is sorted using the pins' own comparison, so
            // index order does not depend on nesting. Add throws if two pins share an ID.
            pinList.Sort(); // список многоуровневый -> сортируем

            _globalIndexByID.Clear();
            for (int i = 0; i < pinList.Count; i++)
               _globalIndexByID.Add( ((PinDef)pinList[i]).ID, i);
        }

        /// <summary>
        /// Возвращает выпуклый порядковый номер элемента по его ID.
        /// </summary>
        /// <param name="nPinID"> Pin ID. </param>
        /// <returns> Выпуклый порядковый номер элемента. -1 - если номер неизвестен </returns>
        /// <seealso cref="FB.FBDesignBase.GlobalIndexByIDUpdate"/>
        public int get_ItemGlobalIndex(int nPinID)
        {
            // An ID of -1 returns one past the last index, that is, the pin count.
            if (nPinID == -1)
                return _globalIndexByID.Count; // специальный человеческий случай для ItemDef.GetInvalidItem

            if (!_globalIndexByID.ContainsKey(nPinID))
                throw new ArgumentException("Не могу найти pin по ID=" + nPinID);

            return (int)_globalIndexByID[nPinID];
        }

        /// <summary>
        /// Освобождает RT и DT ресурсы, занимаемые FBDesignBase и всеми PinDef в дереве.
        /// </summary>
        public virtual void Dispose()
        {
            ReleaseRTPins();
        }

        /// <summary>
        /// Освобождает RT ресурсы, занимаемые всеми PinDef в дереве.
        /// </summary>
        protected void ReleaseRTPins()
        {
            if (_root != null)
                _root.ReleaseRTPins();
        }

        /// <summary>
        /// Тип объекта, свойства которого отображаются в редакторе свойств.
        /// </summary>
        [Browsable(false),XmlIgnore]
        public virtual Type TypeForProps {
            get { return GetType(); }
        }

        /// <summary>
        /// Объект, свойства которого отображаются в редакторе свойств.
        /// </summary>
        [Browsable(false), XmlIgnore]
        public virtual object ObjectForProps {
            get { return this; }
        }

        #region IFBEvents
        void IFBEvents.SetAlarmManager(object newVal, uint dwAlarmID)
        {
            _alarmReceiver = (IAlarmReceiver)newVal;
            _alarmID = dwAlarmID;
            // The cached event states are reset with each new alarm manager, so the next
            // SetEventState always reports its state.
            _eventsStatus = null;

            // OnSetAlarmManager is called only when a receiver is set, not when it is cleared.
            if (_alarmReceiver != null)
                OnSetAlarmManager();
        }
        void IFBEvents.get_EventCount(out int pnCount)
        {
            PersistEvent[] events = GetEvents();
            if (events == null)
                pnCount = 0;
            else
                pnCount = events.Length;
        }

        void IFBEvents.get_Event(int nEvent, out string pbstrName, out int pnDefCategory, out uint pdwFlags)
        {
            PersistEvent[] events = GetEvents();

            // A negative index gets past this check, and the array access then throws
            // IndexOutOfRangeException.
            if (events == null || nEvent >= events.Length)
                throw new ArgumentOutOfRangeException("nEvent", nEvent, "Индекс вне диапазона");

            pbstrName = events[nEvent].ResultName;
            pnDefCategory = events[nEvent].ResultCategory;
            pdwFlags = (uint)events[nEvent].ResultFlags;
        }
        uint IFBEvents.AlarmID
        {
            get { return _alarmID; }
        }

        /// <summary>
        /// Был ли проинициализирован объект
        /// </summary>
        protected internal bool ObjectInitialized
        {
            get { return _objectInitialized; }
        }

        /// <summary>
        /// Возвращает очередной идентификатор, который можно присвоить создаваемому элементу.
        /// </summary>
        public int GetNextID()
        {
            // IDs start at 1024 and increase by one. OnItemAdded moves the counter past any larger
            // root-level ID that is already in use.
            return _nextID++;
        }

        /// <summary>
        /// Генерирует событие ФБ.
        /// </summary>
        /// <param name="id">Идентификатор сообщения, который был задан при объявлении события.</param>
        public void FireEvent(int id)
        {
            FireEvent(id, null);
        }

        /// <summary>
        /// Генерирует событие ФБ.
        /// </summary>
        /// <param name="id">Идентификатор сообщения, который был задан при объявлении события.</param>
        /// <param name="message">Текст сообщения.</param>
        public void FireEvent(int id, string message)
        {
            FireEvent(id, message, 0);
        }

        /// <summary>
        /// Генерирует событие ФБ.
        /// </summary>
        /// <param name="id">Идентификатор сообщения, который был задан при объявлении события.</param>
        /// <param name="message">Текст сообщения.</param>
        /// <param name="quality">Качество PIN-переменной, с которой связано это событие.</param>
        public void FireEvent(int id, string message, uint quality)
        {
            // Events are silently dropped when no alarm receiver is set.
            if (_alarmReceiver == null)
                return;

            PersistEvent[] persistEvents = GetEvents();
            if (persistEvents == null)
                throw new InvalidOperationException("Для ФБ не определены сообщения");

            // The position of the event in GetEvents, not its ID, is what gets sent to the
            // receiver, so GetEvents must return the same order each time.
            int index = Array.FindIndex(persistEvents, e => e.ResultID == id);
            if (index < 0)
                throw new ArgumentException("Сообщение с id = " + id + " не найдено");

            PersistEvent persistEvent = persistEvents[index];
            // An empty message is replaced by the event's declared name.
            if (Utils.IsEmpty(message))
                message = persistEvent.ResultName;

            _alarmReceiver.OnFBEvent(_alarmID, message, index, (short)SelbeLia.Common.Events.EventStatus.SimpleEvent, quality);
        }

        /// <summary>
        /// Устанавливает состояние события.
        /// </summary>
        /// <param name="id">Идентификатор состояния, который был задан при объявлении события.</param>
        /// <param name="on">Состояние.</param>
        public void SetEventState(int id, bool on)
        {
            SetEventState(id, on, null);
        }

        /// <summary>
        /// Устанавливает состояние события.
        /// </summary>
        /// <param name="id">Идентификатор состояния, который был задан при объявлении события.</param>
        /// <param name="on">Состояние.</param>
        /// <param name="message">Текст сообщения.</param>
        public void SetEventState(int id, bool on, string message)
        {
            SetEventState(id, on, message, 0);
        }

        /// <summary>
        /// Устанавливает состояние события.
        /// </summary>
        /// <param name="id">Идентификатор состояния, который был задан при объявлении события.</param>
        /// <param name="on">Состояние.</param>
        /// <param name="message">Текст сообщения.</param>
        /// <param name="quality">Качество PIN-переменной, с которой связано это событие.</param>
        public void SetEventState(int id, bool on, string message, uint quality)
        {
            if (this._alarmReceiver == null)
                return;

            PersistEvent[] persistEvents = GetEvents();
            if (persistEvents == null)
                throw new InvalidOperationException("Для ФБ не определены сообщения");

            int index = Array.FindIndex(persistEvents, e => e.ResultID == id);
            if (index < 0)
                throw new ArgumentException("Сообщение с id = " + id + " не найдено");

            // Only state changes are forwarded: a repeated call with the same state is skipped.
            // The bit array is sized from the first GetEvents result and is reset by
            // SetAlarmManager.
            if (this._eventsStatus == null)
                this._eventsStatus = new BitArray(persistEvents.Length);

            if (this._eventsStatus[index] == on)
                return;

            PersistEvent persistEvent = persistEvents[index];
            if (Utils.IsEmpty(message))
                message = persistEvent.ResultName;

            // The cached state is updated before notifying the receiver, so if the receiver
            // throws, the change is not sent again on retry.
            this._eventsStatus[index] = on;
            this._alarmReceiver.OnFBEvent(this._alarmID, message, index, (short)(on ? SelbeLia.Common.Events.EventStatus.EventOn : SelbeLia.Common.Events.EventStatus.EventOff), quality);
        }

        /// <summary>
        /// Возвращает идентификатор события по типу системного события.
        /// </summary>
        /// <param name="e">Системное событие.</param>
        /// <returns></returns>
        public int GetSystemEventID(FBSystemEvent e)
        {
            return PersistEvent.GetSystemID(e);
        }
        #endregion

        /// <summary>
        /// Переопределяемая функция, вызывается для новосозданного объекта при добавлении в дерево.
        /// </summary>
        public virtual void OnInsertInProject()
        {
            // This walks the whole ID map, root group included. Each option writes its properties,
            // and ApplyChange runs once per item, only if something was set.
            foreach (ItemDef def in this._mapIDtoItem.Values)
            {
                FBItemOptions options = def.Options;
                bool changed = false;
                if ((options & FBItemOptions.Archiving) != FBItemOptions.None)
                {
                    def.TreeObject.Properties.SetProperty(
                        SelbeLia.Common.CatID.idDataArchiveCategory, 6, true);
                    changed = true;
                }
                if ((options & FBItemOptions.DisableArchivingByChange) != FBItemOptions.None)
                {
                    def.TreeObject.Properties.SetProperty(
                        SelbeLia.Common.CatID.idDataArchiveBlockingCategory, 32, false);
                    def.TreeObject.Properties.SetProperty(
                        SelbeLia.Common.CatID.idDataArchiveBlockingCategory, 34, true);
                    def.TreeObject.Properties.SetProperty(
                        SelbeLia.Common.CatID.idDataArchiveBlockingCategory, 35, 0);
                    changed = true;
                }
                if ((options & FBItemOptions.SetStoreHotRestart) != FBItemOptions.None)
                {
                    def.TreeObject.Properties.SetProperty(
                        SelbeLia.Common.CatID.idCommonCategory, 17, true);
                    changed = true;
                }
                if (changed)
                    def.TreeObject.ApplyChange();
            }
        }

        /// <summary>
        /// Получить PIN по его id
        /// </summary>
        public PinDef PinByID(int id)
        {
            // This throws KeyNotFoundException for an unknown ID and InvalidCastException when the
            // ID is a group.
            return (PinDef) _mapIDtoItem[id];
        }

        /// <summary>
        /// Получить PIN-объект по id групп пинов
        /// </summary>
        /// <param name="groupID">ID группы</param>
        /// <param name="index">индекс PIN'а</param>
        public PinDef PinByID(int groupID, int index)
        {
            // The ID is composed from the group ID and the index by ItemDef.CreateID.
            return PinByID(ItemDef.CreateID(index, groupID));
        }

        /// <summary>
        /// Получить PIN-объект по id групп пинов
        /// </summary>
        /// <param name="groupID">ID группы</param>
        public List<ItemDef> GetPinsOfGroup(int groupID)
        {
            FBGroup group = _mapIDtoItem[groupID] as FBGroup;
            if (group == null)
                throw new Exception(string.Format("Не корректный groupID={0}", groupID));
            // This returns the group's live list, not a copy.
            return group.Items;
        }

        /// <summary>
        /// Возвращает признак того, что данный ФБ является частью перечисленной в catid категории.
        /// </summary>
        /// <param name="catid">Идентификатор категории.</param>
        /// <returns></returns>
        public virtual bool IsObjectOfCategory(Guid catid)
        {
            if (catid == new Guid("1f1ab72c-796d-42bf-89bd-a0f76a088274"))
            {
                // For this category, any declared actions or any computed rights qualify the
                // block.
                if (Attribute.GetCustomAttribute(GetType(), typeof(FBActionsAttribute)) != null)
                    return true;
                if (GetRights().Length > 0)
                    return true;
            }
            else if (catid == new Guid("8dcebcd8-6b63-442f-8c1e-800df411559d"))
            {
                FBDesignBase fbDesignInstance = this;
                // For this category, a block qualifies only when it has no browsable properties
                // and no custom settings controls.
                PropertyDescriptorCollection customProperties =
                               TypeDescriptor.GetProperties(fbDesignInstance, new Attribute[] { new BrowsableAttribute(true) });

                Type[] customWinFormsSettingTypes = GetCustomWinFormsSettingsControlTypes();
                if (customProperties.Count == 0 && (customWinFormsSettingTypes == null || customWinFormsSettingTypes.Length == 0))
                    return true;
            }

            // Otherwise, and whenever the checks above do not return true, membership falls back
            // to CatID attributes on the type.
            return GetType().GetCustomAttributes(typeof(CatIDAttribute)).Cast<CatIDAttribute>().Any(attr => attr.CatID.Equals(catid));
        }

        /// <summary>
        /// Переопределяемая функция, возвращает перечень типов объектов, представляющих собой контролы на базе System.Windows.Forms.Control,
        /// соответствующих разделу собственных свойств средства доступа к данным.
        /// </summary>
        /// <returns></returns>
        public virtual Type[] GetCustomWinFormsSettingsControlTypes()
        {
            return new Type[] { };
        }

        /// <summary>
        /// Возвращает элемент дерева по его ID
        /// </summary>
        /// <param name="id">id item</param>
        /// <returns>null если элемент не найден</returns>
        public ItemDef ItemByID(int id)
        {
            return ItemByID(id, true);
        }

        /// <summary>
        /// Возвращает элемент дерева по его ID
        /// </summary>
        /// <param name="id">id item</param>
        /// <param name="throwExceprion">если false и элемент не найден возвращает null</param>
        /// <returns></returns>
        public ItemDef ItemByID(int id, bool throwExceprion)
        {
            if (!throwExceprion)
            {
                ItemDef result;
                if (!_mapIDtoItem.TryGetValue(id, out result))
                    return null;
                return result;
            }

            try
            {
                return _mapIDtoItem[id];
            }
            catch (Exception ex)
            {
                // The miss is traced and then rethrown with the block's display name and the ID.
                TimedTrace.WriteException(ex, this, id);
                throw new KeyNotFoundException(this + " : не найден параметр " + id, ex);
            }
        }

        /// <summary>
        /// Возвращает строковое представление ФБ.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            if (_treeItem == null)
                return GetType().FullName;
            else
                return _treeItem.DisplayName;
        }

        /// <summary>
        /// Вызывается, когда элемент добавлен в карту ItemDef-ов
        /// </summary>
        public void OnItemAdded(ItemDef item)
        {
            _mapIDtoItem[item.ID] = item;
            // Only root-level IDs advance the counter. Nested IDs are composed from their host and
            // do not come from GetNextID.
            if (ItemDef.GetHost(item.ID) == 0) // добавлен элемент корневой группы
            {
                if (item.ID >= _nextID)
                    _nextID = item.ID + 1;
            }
        }

        #region IFBContentControl Members
        /// <summary>
        /// Определяет возможность выполнения действия над указанным под-объектом.
        /// </summary>
        /// <param name="nOperation"></param>
        /// <param name="bstrTargetCLSID"></param>
        /// <param name="pTargetItem"></param>
        /// <returns></returns>
        public virtual bool CanPerformOperation(ETreeOperationCode nOperation, string bstrTargetCLSID, ITreeObject pTargetItem)
        {
            ItemDef def = GetItemDefByTreeObject(pTargetItem);
            switch (nOperation)
            {
                case ETreeOperationCode.tocCopy:
                case ETreeOperationCode.tocDelete:
                    // Only user-added items that came from a template may be copied or deleted;
                    // built-in items may not.
                    return def.IsChanged && def.TemplateID != 0;
                case ETreeOperationCode.tocPaste:
                    // Paste is allowed only for data that was copied from a block of the same COM
                    // type, matched by type GUID.
                    return new Guid(bstrTargetCLSID) == GetType().GUID;
            }
            return false;
        }


        /// <summary>
        /// Копирует под-объект в буфер
        /// </summary>
        /// <param name="pChildItem">под-объект, копируемый в буфер</param>
        /// <param name="bstrTargetCLSID">clsid типа объекта, под-объекта которого могут корректно заполнить указанный под-объект. Устанавливает клиент, перед выводом данных в клипборд</param>
        /// <returns>Данные под-объекта, подготовленные для сохранения их в клипбоарде</returns>
        string IFBContentControl.CopyChildToBuf(ITreeObject pChildItem, out string bstrTargetCLSID)
        {
            ItemDef def = GetItemDefByTreeObject(pChildItem);
            if (!def.IsChanged)
                throw new InvalidOperationException("Нельзя копировать данный подэлемент отдельно от объекта " + pChildItem.DisplayName);
            // The target CLSID is this block's type GUID, which CanPerformOperation compares when
            // pasting.
            bstrTargetCLSID = GetType().GUID.ToString("B");
            return def.SaveToString();

        }
        /// <summary>
        /// Удаляет переданный дочерний элемент из дерева.
        /// </summary>
        /// <param name="pChildItem">interface ITreeObject дочернего удаляемого объекта.</param>
        void IFBContentControl.DeleteChild(ITreeObject pChildItem)
        {
            string name = pChildItem.DisplayName;
            ItemDef def = GetItemDefByTreeObject(pChildItem);
            // A user-added item only is removed; removing it from its parent is expected to drop
            // it from the ID map through OnItemRemoved.
            if (!def.IsChanged)
                throw new InvalidOperationException("Нельзя удалить отдельно от объекта " + name);

            def.Parent.RemoveItem(def);

            FirePinSpaceChanged();
            if (TreeItemHlp != null)
                TreeItemHlp.ApplyChange("Удаление " + name);
        }
        /// <summary>
        /// Вставляет под-объект из буфера
        /// </summary>
        /// <param name="pChildItem">under-item</param>
        /// <param name="bstrTargetCLSID">string: clsid of source object ( is this needed ? - always pin ? )</param>
        /// <param name="bstrBuf">Данные под-объекта, подготовленные для сохранения в персистном состоянии объекта</param>
        void IFBContentControl.PasteChildFromBuf(ITreeObject pChildItem, string bstrTargetCLSID, string bstrBuf)
        {
            FBGroup newParent = (FBGroup)GetItemDefByTreeObject(pChildItem);

            PersistItemBase pii = (PersistItemBase)DynamicObject.LoadObjectFromString(bstrBuf);
            // The pasted item gets fresh IDs, so it cannot collide with the source item when
            // pasting into the same block.
            pii.AssignNewID(this);

            // On a name clash at the target level, a unique name is generated from the existing
            // sibling names.
            if (newParent.SafeGetItem(pii.Name) != null)
            { // для данного уровня вложенности уже есть такой элемент.
                ILookup<string, object> indx = newParent.Items.ToLookup(def => def.Name, def => (object)def);
                pii.Name = StringUtils.CreateUniqueName(pii.Name, indx, "", null, false);
            }

            FB.ItemDef i = pii.CreateItem(this);
            i.IsChanged = true;
            newParent.AddItem(i);
            // PostCreatePinMap runs again so subclasses can react to the added item before the
            // change event is fired.
            PostCreatePinMap(false);
            FirePinSpaceChanged();
        }

        /// <summary>
        /// Устанавливает тип значения на under-item
        /// </summary>
        /// <param name="pChildItem"></param>
        /// <param name="vtType"></param>
        void IFBContentControl.SetChildValueType(ITreeObject pChildItem, ushort vtType)
        {
            ItemDef def = GetItemDefByTreeObject(pChildItem);
            def.ValueType = AlvaVio.Library.Interop.COM.GetTypeFromVarType(vtType);
            def.IsChanged = true;
            FirePinSpaceChanged();
            if (TreeItemHlp != null)
                TreeItemHlp.ApplyChange("Изменение типа " + pChildItem.DisplayName);
        }
        /// <summary>
        /// Переименовывает выделенный under-item
        /// </summary>
        /// <param name="pChildItem"></param>
        /// <param name="bstrNewName"></param>
        void IFBContentControl.RenameChild(ITreeObject pChildItem, string bstrNewName)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Возвращает перечень under-items, которые можно создать. (меню Добавить)
        /// </summary>
        /// <param name="pChildItem">выбранный under-item в дереве</param>
        /// <returns>перечень under-items</returns>
        public virtual object get_AvailableChilds(ITreeObject pChildItem)
        {
            var group = (FBGroup) GetItemDefByTreeObject(pChildItem);
            // A group without its own template falls back to the root template. When neither has
            // one, nothing can be added.
            var template = group.Template ?? Root.Template;
            if (template == null || template.Items == null)
                return null;
            return template.Items.ConvertAll(item => item.Name).ToArray();
            // отдаем строки, т.к. в старом коде приходили строки, и текущая реализация редактора дерева
            // пытается отобразить массив строк в виде дерева, а не в виде списка
        }

        /// <summary>
        /// Вызывается при добавлении under-item в дерево
        /// </summary>
        /// <param name="pChildItem"></param>
        /// <param name="name"></param>
        public virtual void CreateChild(ITreeObject pChildItem, string name)
        {
            var group = (FBGroup) GetItemDefByTreeObject(pChildItem);
            var template = group.Template ?? Root.Template;
            // The name must match a template item; Find returns null otherwise, and the call then
            // throws NullReferenceException.
            ItemDef item = template.Items.Find(pi => pi.Name == name).CreateItem(this);
            // The ID is assigned before AddItem, so OnItemAdded registers the item under this new
            // ID.
            item.ID = GetNextID();
            // A unique name is generated from the template name and BasePinAddress, avoiding the
            // names of existing siblings in the group.
            item.Name = CollectionUtils.GenerateUniqueName(name, template.BasePinAddress, s => group.SafeGetItem(s) != null);
            group.AddItem(item);
            item.IsChanged = true;

            // Property defaults from the matching template definition are applied after the item
            // is added to the group.
            if (template.TemplateDefs != null)
            {
                TemplateDef td = template.TemplateDefs.Find(d => d.TemplateID == item.TemplateID);
                if (td != null && td.SetPropertyDefs != null)
                {
                    foreach (SetPropertyDef spd in td.SetPropertyDefs)
                        item.SetPropertyValue(spd.PropID.ToString(), spd.Value);
                }
            }

            PostCreatePinMap(false);
            FirePinSpaceChanged();

            if (TreeItemHlp != null)
                TreeItemHlp.ApplyChange("Добавление " + item.Name);
        }

        /// <summary>
        /// Находит ItemDef по treeItem.
        /// </summary>
        /// <param name="pChildItem">Интересующий объект дерева.</param>
        /// <returns></returns>
        protected ItemDef GetItemDefByTreeObject(ITreeObject pChildItem)
        {
            // The block's own tree item maps to the root group; any other tree object is resolved
            // through its FB ID. This requires _treeItem to be set.
            return ReferenceEquals(pChildItem, _treeItem.TreeItem)
                       ? Root
                       : ItemByID(pChildItem.get_IDByType(EIDType.idtFBID));
        }

        #endregion

        /// <summary>
        /// Вызывается, когда элемент удален из карты ItemDef-ов
        /// </summary>
        public void OnItemRemoved(ItemDef item)
        {
            _mapIDtoItem.Remove(item.ID);
        }
        #region ISupportInitialize Members

        /// <summary>
        /// Функция для оптимизации процесса добавления новых пинов и PIN-групп в случае 
        /// многочисленных изменений структуры складской группы PIN'ов ФБ. В функции делается лишь 
        /// начальная инициализация переменных объекта ФБ.
        /// ВАЖНО: после выполнения программного кода изменения структуры группы PIN'ов, обязательно 
        /// вызывайте функцию EndInit!
        /// </summary>
        /// <seealso cref="FB.FBDesignBase.EndInit"/>
        public void BeginInit()
        {
            // The changed flag is cleared so that EndInit rebuilds only if structural changes were
            // made after BeginInit.
            _pinMapChanged = false;
        }

        /// <summary>
        /// Данная функция вызывается после BeginInit.
        /// Функция для обновления PIN-объектов в случае многочисленных изменений структуры
        /// складской группы PIN'ов ФБ. 
        /// </summary>
        /// <seealso cref="FB.FBDesignBase.BeginInit"/>
        public void EndInit()
        {
            // The pin map is rebuilt once, only if something set the flag. RecreatePinMap does
            // nothing before the object is initialized.
            if (_pinMapChanged)
                RecreatePinMap();
        }

        #endregion
    }
}
