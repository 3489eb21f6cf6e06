/*
 * Represents one item of a project tree: its locally stored property values, its links to other
 * items grouped by link type and direction, and a parent pointer kept in step with the backward
 * Own link. Loading is lazy: most accessors call EnsureLoaded, which asks the owning
 * ProjectInstance to load the item and throws if it is still not inited afterwards; LoadServices
 * is what marks it inited. A property read tries the local value, then attached property groups,
 * then a per-item cache, then PropertyRequested handlers on the item and its ancestors, then the
 * property type's own defaults. Changes to the item, its properties and its links raise events on
 * the item and bubble matching Child* events up the parent chain, with
 * ProjectInstance.CurrentItemNotification set to the current event args while handlers run and
 * restored afterwards. Equality is by reference, and meeting two live instances that share an Id
 * throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Remoting;
using System.Text;
using System.Threading;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Conditions;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Properties;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Base.PropertiesPresenter;
using AlvaVio.Framework.Core.Services.Item.Inheritance;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement;
using AlvaVio.Framework.Core.Services.Item.PropertiesSet;
using AlvaVio.Framework.Core.Services.Item.Theme;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Project.LongOperations;
using AlvaVio.Framework.Core.Services.Project.ProjectCache;
using AlvaVio.Framework.Core.Services.Project.UndoRedo;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Library;
using AlvaVio.Library.Gui;
using AlvaVio.Library.Linq;

namespace AlvaVio.Framework.Core.DataModel.Instances
{
	/// <summary>
	/// Документ
	/// </summary>
	public class ItemInstance: InstanceBase, IEquatable<ItemInstance>
	{
		#region Свойства

		/// <summary>
		/// Separator of reference paths: FindChildByRefName and GetChildRefPath split or build on
		/// it, CombineRefName and FullRefName join with it, and CorrectRefName turns it into '_'
		/// inside single names.
		/// </summary>
		public const char RefPathDelimiter = '/';
		/// <summary>
		/// Separator of display-name paths: CombineFullName joins with it, GetRelativePath uses it
		/// between display names, and CorrectDisplayName turns it into '_' inside single names.
		/// </summary>
		public const char FullNameDelimiter = '.';
		/// <summary>
		/// Path segment meaning "go to the parent" when FindChildByRefName resolves a path, and the
		/// segment GetRelativePath emits once per level it climbs from the source item.
		/// </summary>
		public const string RefPathParentLink = "..";
		/// <summary>
		/// Path segment meaning "stay on this item"; FindChildByRefName accepts it both as the
		/// whole path and as one segment inside a longer path.
		/// </summary>
		public const string RefPathThisLink = ".";
		
		/// <summary>
		/// Backing field of ProjectInstance; assigning through the property also moves the item
		/// between memory-service registrations when leak checking is on.
		/// </summary>
		private ProjectInstance _projectInstance;
		private Int64 _id;
		/// <summary>
		/// Set to true only by LoadServices; while false, EnsureLoaded triggers a load, and
		/// CachedFullName, ToString and the navigation helpers treat the item as not loaded.
		/// </summary>
		protected bool _inited;
		/// <summary>
		/// Parent pointer, set by AddLink and cleared by RemoveLink for the backward Own link and
		/// by Dispose; the tree walks read it directly without loading the ancestors.
		/// </summary>
		protected ItemInstance _parent;
		/// <summary>
		/// Shared placeholder instance built with the default constructor, so it has Id 0, no
		/// project and is never inited.
		/// </summary>
		internal static readonly ItemInstance NotDefined = new ItemInstance();

		/// <summary>
		/// Two dictionaries indexed by (int)LinkDirection, both created in the constructor; each
		/// maps a link type to the list of items at the other end. GetLinksCollection and
		/// TryGetLinksCollection lock this array while touching the dictionaries.
		/// </summary>
		private readonly Dictionary<LinkType, List<ItemInstance>>[] _links = new Dictionary<LinkType, List<ItemInstance>>[2];

		/// <summary>
		/// Property instances stored on this item itself, keyed by property type; values of
		/// localizable properties are stored under the type's LocalizedPropertyType, not under the
		/// neutral type.
		/// </summary>
		public readonly Dictionary<PropertyType, PropertyInstance> _properties = new Dictionary<PropertyType, PropertyInstance>();
		/// <summary>
		/// Values GetPropertyValue worked out from handlers or defaults, kept with their source
		/// item and weight; ResetCache removes single entries and ClearCache empties it.
		/// </summary>
		private readonly Dictionary<PropertyType, CacheItem> _propsCache = new Dictionary<PropertyType, CacheItem>();
		/// <summary>
		/// Cached SiblingIndex taken from the local property; null means the next read goes to the
		/// property again.
		/// </summary>
		private int? _siblingIndex;
		/// <summary>
		/// Static flag that is true only while UnregisterMethod runs; Equals then returns false for
		/// two instances with the same Id instead of throwing.
		/// </summary>
		private static bool _skipCheckId;
		private InheritorItemService _inheritorService;
		private ItemsManagementService _managementService;
		private PropertiesPresenterService _propertiesService;
		/// <summary>
		/// Cache of Childs; it holds the same list object that lives in _links for the forward Own
		/// link, so later link changes show through it. Dispose sets it back to null.
		/// </summary>
		private List<ItemInstance> _childs;

		/// <summary>
		/// When true, OnLoaded raises no ItemChanged event.
		/// </summary>
		public bool LockUpdateChilds;
		public static bool DenyCorrectSelection;
		public bool IsInvalid;

		/// <summary>
		/// Set when OnDelete starts; a second OnDelete on the same item writes a trace about
		/// recursive deletion but still proceeds.
		/// </summary>
		private bool _deletingItem;

		public override TypeBase TypeBase
		{
			// The type is set during loading, so reading it before that forces EnsureLoaded first.
			get
			{
				if (_typeBase == null)
					EnsureLoaded();
				return base.TypeBase;
			}
			set { base.TypeBase = value; }
		}

		public override ServiceHolder Services
		{
			get
			{
				// Throws for a disposed item before anything else; an item whose services are not
				// created yet is loaded first.
				CheckNotDisposed();
				if (_services == null)
					EnsureLoaded();
				return base.Services;
			}
		}


		public ItemInstance()
		{
			// Both direction slots are filled here, so _links[(int)direction] is never null for
			// the lifetime of the instance.
			_links[(int) LinkDirection.Forward] = new Dictionary<LinkType, List<ItemInstance>>();
			_links[(int) LinkDirection.Backward] = new Dictionary<LinkType, List<ItemInstance>>();
		}

		public override void RegisterMethod()
		{
			// Registration is skipped when no MemoryService is installed.
			var memoryService = SystemServices.Instance.GetService<MemoryService>();
			if (memoryService != null)
				memoryService.RegisterItemInstance(this);
		}

		public override void UnregisterMethod()
		{
			// Raised around the unregistration so that Equals calls made during it do not throw on
			// matching Ids.
			_skipCheckId = true;
			var memoryService = SystemServices.Instance.GetService<MemoryService>();
			if (memoryService != null)
				memoryService.UnregisterItemInstance(this);
			_skipCheckId = false;
		}

		/// <summary>
		/// Returns at once for a loaded item; otherwise waits for a pending write, asks the project
		/// to load just this item, and throws InvalidOperationException with the Id if it is still
		/// not inited, which also happens when the item has no project.
		/// </summary>
		public void EnsureLoaded()
		{
			if (_inited) return;

			// Blocks on PendingWriteOperationEvent, if one is set, before the load request is
			// issued.
			WaitForPendingWriteOperation();

			if (LoggingService.Enable)
				LoggingService.Log("EnsureLoaded item='{0}' in \n {1}", this, new StackTrace());

			if (!_inited)
			{
				ProjectInstance?.RequestItems(new[] {this}, null, true, null);
			} 

			if (!_inited)
				throw new InvalidOperationException("Элемент не найден : " + _id);

		}

		/// <summary>
		/// While non-null, reads wait on it in WaitForPendingWriteOperation, ChildsLoaded reports
		/// false, and HasLinks reports true for forward Own links without loading.
		/// </summary>
		public ManualResetEvent PendingWriteOperationEvent;

		public void WaitForPendingWriteOperation()
		{
			// The field is copied to a local, so setting it to null from another thread between
			// the null check and WaitOne cannot turn into a null dereference.
			var ev = PendingWriteOperationEvent;
			if(ev!=null)
			{
				if (LoggingService.Enable)
					LoggingService.Log("WaitForPendingWriteOperation item='{0}' op='{1}' in \n {2}", this, PendingWriteOperationEvent, new StackTrace());

				using (new CursorChanger(false))
				{
					try
					{
						// Any exception thrown by the wait is logged and swallowed, and the caller
						// continues as if the wait had finished.
						ev.WaitOne();
					}
                    catch (Exception x)
					{
						TimedTrace.WriteException(false, x);
					}
				}
			}
		}

		public ProjectInstance ProjectInstance
		{
			get { return _projectInstance; }
			// With MemoryService.EnableCheckLeaks on, the item is unregistered from the memory
			// service before the project changes and registered again after, as long as the new
			// value is not null.
			set
			{
				if(_projectInstance != null && MemoryService.EnableCheckLeaks)
				{
					var memoryService = SystemServices.Instance.GetService<MemoryService>();
					if (memoryService != null)
						memoryService.UnregisterAllItemInstance(this);
				}
				_projectInstance = value;
				if (value != null && MemoryService.EnableCheckLeaks)
				{
					var memoryService = SystemServices.Instance.GetService<MemoryService>();
					if (memoryService != null)
						memoryService.RegisterAllItemInstance(this);
				}
			}
		}

		#endregion

		#region События

		/// <summary>
		/// ItemChanged, ItemPropertyChanged and ItemLinkChanged fire for this item only; the Child*
		/// variants fire on every ancestor, from the direct parent up to the root, when a
		/// descendant raises the matching event.
		/// </summary>
		public event NotifyItemChangedEventHandler ItemChanged;
		public event NotifyItemChangedEventHandler ChildItemChanged;

		public event NotifyItemPropertyChangedEventHandler ItemPropertyChanged;
		public event NotifyItemPropertyChangedEventHandler ChildItemPropertyChanged;

		public event NotifyItemLinkChangedEventHandler ItemLinkChanged;
		public event NotifyItemLinkChangedEventHandler ChildItemLinkChanged;

		/// <summary>
		/// Lets handlers supply a property value that is not stored locally; handlers on ancestors
		/// receive the same args through ChildPropertyRequested, and a positive ValueWeight on the
		/// args means a value was supplied.
		/// </summary>
		public event PropertyRequestedEventHandler PropertyRequested;
		public event PropertyRequestedEventHandler ChildPropertyRequested;

		#endregion

		#region Базовые методы доступа

		public Int64 Id
		{
			get { return _id; }
			set { _id = value; }
		}

		/// <summary>
		/// Метод доступа к тип.
		/// </summary>
		public ItemType ItemType
		{
			// Casts TypeBase, so reading it loads the item first if the type is not known yet.
			get { return (ItemType)TypeBase; }
		}

		/// <summary>
		/// Built lazily: each enumeration reads the live dictionaries and creates fresh
		/// LinkInstance objects, forward links first and then backward links, after loading and
		/// after any pending write.
		/// </summary>
		public IEnumerable<LinkInstance> Links
		{
			get
			{
				EnsureLoaded();
				WaitForPendingWriteOperation();
				return _links[(int) LinkDirection.Forward]
					.SelectMany(pair => pair.Value.Select(item => new LinkInstance(pair.Key, this, item, LinkDirection.Forward)))
					.Concat(_links[(int) LinkDirection.Backward]
					.SelectMany(pair => pair.Value.Select(item => new LinkInstance(pair.Key, this, item, LinkDirection.Backward))));
			}
		}

		/// <summary>
		/// Hands out the live dictionary for one direction, not a copy, so changes made by the
		/// caller go straight into the item's link state.
		/// </summary>
		internal Dictionary<LinkType, List<ItemInstance>> GetAllLinksInternal(LinkDirection direction)
		{
			EnsureLoaded();
			WaitForPendingWriteOperation();
			return _links[(int)direction];
		}


		/// <summary>
		/// Like Links but drops Own entries in both directions, i.e. the parent link and the child
		/// links of the tree.
		/// </summary>
		public IEnumerable<LinkInstance> LinksExceptOwn
		{
			get
			{
				EnsureLoaded();
				return _links[(int)LinkDirection.Forward]
					.Where(pair => pair.Key != CommonLinks.Own)
					.SelectMany(pair => pair.Value.Select(item => new LinkInstance(pair.Key, this, item, LinkDirection.Forward)))
					.Concat(_links[(int)LinkDirection.Backward]
					.Where(pair => pair.Key != CommonLinks.Own)
					.SelectMany(pair => pair.Value.Select(item => new LinkInstance(pair.Key, this, item, LinkDirection.Backward))));
			}
		}

		public override void LoadServices()
		{
			// The flag is set before the Inited event is raised, so handlers can call accessors on
			// this item without EnsureLoaded starting another load.
			base.LoadServices();
			_inited = true;
			_inheritorService = GetService<InheritorItemService>();
			InvokeItemChanged(new NotifyItemChangedEventEventArgs(this, NotifyItemChangedAction.Inited));
		}

		public PropertyInstance FindProperty(PropertyType propertyType)
		{
			// Looks only at values stored on this item; nothing is inherited from parents,
			// handlers or defaults.
			return FindProperty(propertyType, true);
		}

		public PropertyInstance FindProperty(PropertyType propertyType, bool tryLocalized)
		{
			// A null type yields null rather than throwing.
			if (propertyType == null)
				return null;

			EnsureLoaded();

			PropertyInstance property;
			// When localization applies, the stored localized instance wins; without one the
			// neutral instance is returned, so a neutral value serves as a fallback.
			if (tryLocalized && IsLocalizableProperty(propertyType) && _properties.TryGetValue(propertyType.LocalizedPropertyType, out property))
				return property;

			_properties.TryGetValue(propertyType, out property);
			return property;
		}

		/// <summary>
		/// False when the type has no localized counterpart. For ByCondition types the Localizable
		/// attribute is asked through GetDefaultPropertyValue, so a PropertyRequested handler can
		/// switch it per item; with no handler it falls back to Localizable == Always, which is
		/// false for a ByCondition type. Any other mode with a localized counterpart returns true.
		/// </summary>
		public bool IsLocalizableProperty(PropertyType propertyType)
		{
			if (propertyType.LocalizedPropertyType == null)
				return false;
			if (propertyType.Localizable == PropertyType.LocalizableType.ByCondition)
			{
				var loc = GetDefaultPropertyValue(propertyType, PropertyDefAttribute.Localizable);
				if (loc == null || !(bool) loc)
					return false;
			}
			return true;
		}

		/// <summary>
		/// With throwError false an unknown name gives a null type, and FindProperty(null) returns
		/// null.
		/// </summary>
		public PropertyInstance FindProperty(string propertyType, bool throwError = true)
		{
			return FindProperty(ItemType.GetPropertyType(propertyType, throwError));
		}

		/// <summary>
		/// Uses only the local value: defaultValue is returned when no instance is stored, but a
		/// stored instance whose Value is null is still cast to T.
		/// </summary>
		public T FindPropertyValue<T>(PropertyType propertyType, T defaultValue)
		{
			PropertyInstance propertyInstance = FindProperty(propertyType);
			return propertyInstance == null ? defaultValue : (T) propertyInstance.Value;
		}

		public object FindPropertyValue(PropertyType propertyType)
		{
			var inst = FindProperty(propertyType);
			return inst?.Value;
		}

		public object FindPropertyValue(string propertyType)
		{
			return FindPropertyValue(ItemType.GetPropertyType(propertyType, true));
		}

		public IEnumerable<PropertyInstance> GetProperties()
		{
			EnsureLoaded();
			return _properties.Values;
		}

		public T GetPropertyValue<T>(PropertyType propertyType)
		{
			// Reads through the full inheritance chain and then converts with ConversionUtils.
			return ConversionUtils.Convert<T>(GetPropertyValue(propertyType));
		}

		/// <summary>
		/// Get property value by string name of PropertyType.
		/// </summary>
		public object GetPropertyValue(string propertyTypeName)
		{
			// Passing false means an unknown name returns null here instead of throwing.
			var pt = ItemType.GetPropertyType(propertyTypeName, false);
			if (pt == null)
				return null; //Нет такого свойства в таком типе
			return GetPropertyValue(pt);
		}

		/// <summary>
		/// Возвращает значение первого найденного свойства.
		/// Начало поиска с текущего объекта, затем просматриваются род.объекты 
		/// (см. так же: FindProperty)
		/// </summary>
		public object GetPropertyValue(PropertyType propertyType)
		{
			ItemInstance item = null;
			return GetPropertyValue(propertyType, ref item);
		}

		public object GetPropertyValue(PropertyType propertyType, ref ItemInstance sourceItem)
		{
			object[] tags = null;
			int weight;
			return GetPropertyValue(propertyType, ref sourceItem, ref tags, out weight);
		}

		/// <summary>
		/// Возвращает значение первого найденного свойства.
		/// Начало поиска с текущего объекта, затем просматриваются род.объекты 
		/// (см. так же: FindProperty)
		/// </summary>
		public object GetPropertyValue(PropertyType propertyType, ref ItemInstance sourceItem, ref object[] tags, out int weight)
		{
			// Resolution order is: local value, attached value, cache, then
			// GetDefaultPropertyValue; sourceItem and weight report where the answer came from,
			// and local or attached answers both report weight 150.
			CheckNotDisposed();


			// A stored instance with a null Value counts as absent, so the search continues past
			// it.
			var prop = FindProperty(propertyType);
			if (prop?.Value != null)
			{
				sourceItem = this;
				weight = 150;
				return prop.Value;
			}

			{
				object attachedValue = null;

				// Attached groups are asked only for types marked CanBeAttached; the service may
				// set sourceItem to the item that holds the value.
				if (propertyType.CanBeAttached)
				{
					var attachedService = GetService<ItemPropertiesSetService>();
					if (attachedService != null)
						attachedValue = attachedService.GetAttachedPropertyValue(propertyType.TypeName, ref sourceItem);
				}
				if (attachedValue != null)
				{
					weight = 150;
					return attachedValue;
				}
			}

			CacheItem cache;
			// A cached entry is used unless the item it came from has been disposed; entries with
			// a null source item stay valid.
			if (UsePropertyCache && _propsCache.TryGetValue(propertyType, out cache))
			{
				if (cache.SourceItem == null || !cache.SourceItem.Disposed)
				{
					// With debug logging on, every cache hit is recomputed; on a mismatch the
					// difference is traced, the entry is dropped and the fresh value is returned
					// instead of the cached one.
					if (LoggingService.Debug)
					{
						ItemInstance sourceItemReal = null;
						object[] tagsReal = null;
						int weightReal;
						object valueReal = GetDefaultPropertyValue(propertyType.NeutralPropertyType, ref sourceItemReal, ref tagsReal, out weightReal);

						if (!Equals(valueReal, cache.Value))
						{
							TimedTrace.WriteTimedWithStackAndShow(
								String.Format(
									"Недостоверное кешированное значение {0}:{1} {2}(действительное={3}, weight={4}, source={5}, oldSource={6})", this,
									propertyType.TypeName, cache.Value,  valueReal, weightReal, sourceItemReal, cache.SourceItem));

							_propsCache.Remove(propertyType);
							sourceItem = sourceItemReal;
							weight = weightReal;
							return valueReal;
						}
					}

					sourceItem = cache.SourceItem;
					weight = cache.Weight;
					return cache.Value;
				}
			}

			// The computation runs on propertyType.NeutralPropertyType, while the cache below is
			// keyed by propertyType as requested.
			var result = GetDefaultPropertyValue(propertyType.NeutralPropertyType, ref sourceItem, ref tags, out weight);

			// Null results are cached as well, so handlers are not asked again until ResetCache or
			// ClearCache removes the entry; a handler can prevent caching by placing DenyCacheTag
			// first in its tags.
			if (UsePropertyCache && !propertyType.DenyCacheValue)
			{
				if (tags == null || tags.FirstOrDefault() != PropertyRequestedEventArgs.DenyCacheTag)
					_propsCache[propertyType] = new CacheItem {Value = result, SourceItem = sourceItem, Weight = weight};
			}

			// Every tag reported by the answering handler is recorded in the project cache service
			// against this item and property type.
			if (tags != null)
			{
				foreach (var tag in tags)
				{
					ProjectInstance.ProjectCacheService.AddTaggedPropEntry(tag, this, propertyType);
				}
			}

			return result;
		}

		public object GetDefaultPropertyValue(PropertyType propertyType, PropertyDefAttribute propertyDefAttribute = PropertyDefAttribute.Value)
		{
			ItemInstance sourceItem = null;
			object[] tags = null;
			int weight;
			return GetDefaultPropertyValue(propertyType, ref sourceItem, ref tags, out weight, propertyDefAttribute);
		}

		/// <summary>
		/// Raises PropertyRequested on this item and then on its ancestors; a positive resulting
		/// weight means a handler answered and its value, source and tags are returned. Otherwise
		/// the answer comes from the static definition on the property type for the requested
		/// attribute.
		/// </summary>
		public object GetDefaultPropertyValue(PropertyType propertyType, ref ItemInstance sourceItem, ref object[] tags, out int weight, PropertyDefAttribute propertyDefAttribute = PropertyDefAttribute.Value)
		{
			EnsureLoaded();

			var eventArgs = new PropertyRequestedEventArgs(this, propertyType, propertyDefAttribute);
			
			{
				weight = InvokePropertyRequested(eventArgs);
				// Zero or negative weight means no handler supplied a value.
				if (weight > 0)
				{
					sourceItem = eventArgs.SourceItem;
					tags = eventArgs.Tags;
					return eventArgs.Value;
				}
			}

			//В свойстве задано значение по умолчанию
			switch (propertyDefAttribute)
			{
				// Example: asking for MinValue when the type defines none returns null; IsReadOnly
				// and Localizable always return a bool from the type.
				case PropertyDefAttribute.Value:
					return propertyType.InitialValue;
				case PropertyDefAttribute.MinValue:
					return propertyType.MinValue == null ? null : (object) propertyType.MinValue.Value;
				case PropertyDefAttribute.MaxValue:
					return propertyType.MaxValue == null ? null : (object) propertyType.MaxValue.Value;
				case PropertyDefAttribute.IsReadOnly:
					return propertyType.ReadOnly;
				case PropertyDefAttribute.Localizable:
					return propertyType.Localizable == PropertyType.LocalizableType.Always;
			}

			return null; //Нет значения по умолчанию
		}

		/// <summary>
		/// The autogeneric get accessor.
		/// This accessor returns typed property value as object by typed condition
		/// through PropertyType instance.
		/// </summary>
		public T GetPropertyValue<T>(string propertyTypeName)
		{
			// Attached groups are checked first; the found flag separates "found, value equals
			// default(T)" from "not found". An unknown property name returns default(T) rather
			// than throwing.
			var attachedService = GetService<ItemPropertiesSetService>();
			if (attachedService != null)
			{
				ItemInstance __attachedContainer = null;
				bool found;
				var attachedValue = attachedService.GetAttachedPropertyValue<T>(propertyTypeName, ref __attachedContainer, out found, default(T));
				if (found)
					return attachedValue;
			}

			var pt = ItemType.GetPropertyType(propertyTypeName, false);
			if (pt == null)
			{
				//Нет такого свойства в таком типе
				return default(T);
			}

			return GetPropertyValue<T>(pt);
		}


		/// <summary>
		/// Only a non-null attached value short-circuits; checkAttached false goes straight to the
		/// item type, and an unknown name returns null.
		/// </summary>
		public object GetBoxedPropertyValue(string propertyTypeName, bool checkAttached = true)
		{

			if (checkAttached)
			{
				var attachedService = GetService<ItemPropertiesSetService>();
				if (attachedService != null)
				{
					ItemInstance __attachedContainer = null;
					var attachedValue = attachedService.GetAttachedPropertyValue(propertyTypeName, ref __attachedContainer);
					if (attachedValue != null)
						return attachedValue;
				}
			}
			var pt = ItemType.GetPropertyType(propertyTypeName, false);
			if (pt == null)
			{
				//Нет такого свойства в таком типе
				return null;
			}

			return GetPropertyValue(pt);
		}

		/// <summary>
		/// Always raises events, with neither explicit nor merge options.
		/// </summary>
		public void SetProperty(PropertyType propertyType, object value)
		{
			{
				SetProperty(propertyType, value, true);
			}
		}


		public void SetProperty(PropertyType propertyType, object value, bool fireEvent, bool explicitProperty = false, bool allowMergeToPrevious = false)
		{
			EnsureLoaded();

			// If any combined property group maps this property name to a wrapper item, the write
			// goes to that wrapper's group property instead, the properties presenter is refreshed
			// and nothing is stored on this item.
			var attachedService = GetService<ItemPropertiesSetService>();
			if (attachedService != null)
			{
				var groups = attachedService.Config.CombinedPropertyItemsGroups;
				foreach (var group in groups)
				{
					var itemWrapper = group.GetItemWrapper(this, propertyType.TypeName);
					if (itemWrapper != null)
					{
						itemWrapper.SetProperty(group.ItemProperty, value, fireEvent, explicitProperty, allowMergeToPrevious);
						Properties.RefreshProperties();
						return;
					}
				}
			}

			PropertyType type;
			// The value is written under the localized type whenever the property is localizable
			// for this item, unless explicitProperty asks for the exact type given.
			if (explicitProperty || !IsLocalizableProperty(propertyType))
				type = propertyType;
			else
				type = propertyType.LocalizedPropertyType;

			// A new instance is registered before SetValue runs; if SetValue throws, the catch
			// removes it again so a failed write leaves no empty entry, then rethrows.
			bool added = false;
			PropertyInstance property;
			if (!_properties.TryGetValue(type, out property))
			{
				property = (PropertyInstance) type.CreateInstance();
				property.Item = this;
				added = true;
				_properties.Add(type, property);
			}
			try
			{
				property.SetValue(value, fireEvent, allowMergeToPrevious);

				// With fireEvent false the cached value for the written type is dropped here, so
				// later reads see the new value instead of a cached one.
				if (!fireEvent)
				{
					ResetCache(type, value);
				}

			}
			catch (Exception e)
			{
				TimedTrace.WriteException(false, e, property, value, added);

				if (added)
					_properties.Remove(type);

				throw;
			}
		}

		/// <summary>
		/// Raw write that bypasses attached groups and localization: the given type is used as is,
		/// the instance is created when missing, and valueVersion is passed through to the
		/// instance.
		/// </summary>
		public void SetPropertyInternal(PropertyType propertyType, object value, Int64 valueVersion, bool fireProjectEvent, bool isRecordedAction = true, ItemInstance recordedActionContext = null)
		{
			object oldValue = null;
			
			PropertyInstance property;
			if (!_properties.TryGetValue(propertyType, out property))
			{
				property = (PropertyInstance)propertyType.CreateInstance();
				property.Item = this;
				_properties.Add(propertyType, property);
			}
			else
			{
				oldValue = property.Value;
			}
			// A null value removes and disposes the instance, yet SetValueInternal and the change
			// events still run on it, so listeners see the transition to null.
			if(value == null)
			{
				_properties.Remove(propertyType);
				property.Dispose();
			}

			property.SetValueInternal(value, valueVersion);

			// The new value passed on is what the instance holds after the write, not the raw
			// argument; OnPropertyChanged returns early when a non-null old value equals it.
			OnPropertyChanged(propertyType, oldValue, property.Value, isRecordedAction, recordedActionContext);

			if (fireProjectEvent)
				ProjectInstance.OnItemPropertyChanged(property, oldValue);
		}

		/// <summary>
		/// The same raw write with the next value version, recorded and announced to the project.
		/// </summary>
		public void SetPropertyInternal(PropertyType propertyType, object value, bool isRecordedAction = true, ItemInstance recordedActionContext = null)
		{
			SetPropertyInternal(propertyType, value, -1, true, isRecordedAction, recordedActionContext);
		}

		/// <summary>
		/// Group wrappers get the write through their string-named setter; otherwise the name must
		/// exist on the item type, because throwError is true.
		/// </summary>
		public void SetProperty(string propertyTypeName, object value)
		{
			var attachedService = GetService<ItemPropertiesSetService>();
			if (attachedService != null)
			{
				var groups = attachedService.Config.CombinedPropertyItemsGroups;
				foreach (var group in groups)
				{
					var itemWrapper = group.GetItemWrapper(this, propertyTypeName);
					if (itemWrapper != null)
					{
						itemWrapper.SetProperty(group.ItemProperty.TypeName, value);
						return;
					}
				}
			}

			var pt = ItemType.GetPropertyType(propertyTypeName, true);

			{
				SetProperty(pt, value);
			}
		}

		/// <summary>
		/// Collects local property values first, then the values that combined property groups
		/// resolve for this item. Keys are added with SortedDictionary.Add, so a key produced twice
		/// throws ArgumentException.
		/// </summary>
		public SortedDictionary<string, object> GetAllPropertiesValues(bool byDisplayName = false)
		{
			var result = new SortedDictionary<string, object>();

			// Keys are display names or type names, depending on byDisplayName.
			Func<KeyValuePair<PropertyType, PropertyInstance>, string> getKey = pt => byDisplayName ? pt.Key.DisplayName : pt.Key.TypeName;

			foreach(var pair in _properties)
			{
				result.Add(getKey(pair), pair.Value.Value);
			}

			var attachedService = GetService<ItemPropertiesSetService>();
			if(attachedService == null)
				return result;

			var groups = attachedService.Config.CombinedPropertyItemsGroups;

			Func<ItemInstance, string> getKey2 = ii => byDisplayName ? ii.DisplayName : ii.RefName;

			ItemInstance dummy = null;
			foreach (var group in groups)
			{
				ItemInstanceCollection prefferedItems = null;
				// When a group's local path finds nothing, continue skips the whole group,
				// including its global Path.
				if (group.LocalPath != null)
				{
					var localItem = group.LocalPath.FindOne(this, null);
					if(localItem == null)
						continue;
					prefferedItems = localItem.UngroupedChilds;

					foreach (var ungrouppedChild in prefferedItems)
					{
						result.Add(getKey2(ungrouppedChild),
							ungrouppedChild.GetPropertyValue(group.ItemProperty, ref dummy));
					}
				}
				if (group.Path != null)
				{
					var foundGlobalItems = group.Path.FindMultiple(this);
					foreach (var item in foundGlobalItems)
					{
						// A global item whose key matches one of the local ungrouped children is
						// skipped, so the local item's value wins.
						if(prefferedItems != null && prefferedItems.FirstOrDefault(x => getKey2(x) == getKey2(item))!=null)
						{
							continue;
						}
						result.Add(getKey2(item), item.GetPropertyValue(group.ItemProperty, ref dummy));
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Сбрасывает свойство в пустое значение (без записи свойства в список BreakInheritanceProperties).
		/// Описание параметров 
		/// </summary>
		/// <param name="onlyAttached"> - не сбрасывает, если свойству нет однозначного соответствия</param>
		public bool ResetProperty(string PropertyTypeName, bool onlyAttached = false)
		{
			// A matching group wrapper resets its own group property and returns true.
			var attachedService = GetService<ItemPropertiesSetService>();
			if (attachedService != null)
			{
				var groups = attachedService.Config.CombinedPropertyItemsGroups;
				foreach (var group in groups)
				{
					var itemWrapper = group.GetItemWrapper(this, PropertyTypeName);
					if (itemWrapper != null)
					{
						itemWrapper.ResetProperty(group.ItemProperty);
						Properties.RefreshProperties();
						return true;
					}
				}
			}

			// With onlyAttached the local value is never touched; otherwise the name must exist,
			// since throwError is true.
			if (onlyAttached) return false;
			var pt = ItemType.GetPropertyType(PropertyTypeName, true);
			return pt != null && ResetProperty(pt);
		}

		/// <summary>
		/// Removes the stored instances for a property. Because FindProperty prefers the localized
		/// instance, the first pass removes that one and the second pass finds and removes the
		/// neutral one. Example: with both the localized and neutral values stored, both are
		/// removed; with only the neutral one, the first pass removes it and the second finds
		/// nothing. Returns false when nothing was stored.
		/// </summary>
		public bool ResetProperty(PropertyType propertyType)
		{
			var attachedService = GetService<ItemPropertiesSetService>();
			if (attachedService != null)
			{
				var groups = attachedService.Config.CombinedPropertyItemsGroups;
				foreach (var group in groups)
				{
					var itemWrapper = group.GetItemWrapper(this, propertyType.TypeName);
					if (itemWrapper != null)
					{
						itemWrapper.ResetProperty(group.ItemProperty);
						Properties.RefreshProperties();
						return true;
					}
				}
			}
			var prop = FindProperty(propertyType);

			if (prop != null)
			{
				// The instance leaves the dictionary before its value is cleared, so the catch can
				// put the same instance back before rethrowing.
				try
				{
					_properties.Remove(prop.PropertyType);
					prop.Value = null;
					prop.Dispose();
				}
				catch (Exception e)
				{
					TimedTrace.WriteException(false, e, prop);
					//пробуем откатить действие
					_properties.Add(prop.PropertyType, prop);
					throw;
				}

				if (propertyType.LocalizedPropertyType != null)
				{
					prop = FindProperty(propertyType);
					if (prop != null)
					{
						_properties.Remove(prop.PropertyType);
						prop.Value = null;
						prop.Dispose();
					}
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Отображаемое имя 
		/// </summary>
		public string DisplayName
		{
			get
			{
				// Cached in _displayName until ResetCache or ResetDisplayName clears it.
				return _displayName ?? (_displayName = GetPropertyValue<string>(CommonProperties.DisplayName));
			}
			set
			{
				// The rename runs inside a transaction that is committed only when SetProperty
				// succeeds; the value is trimmed before storing.
				using (Transaction tran = ActionManager.CreateTransaction(String.Format(Resources.ItemInstance_DisplayName_Переименовать___0___в___1__, FullName, value), true))
				{
					var newDisplayName = value.Trim();
					// The replacement repeats until the pair no longer occurs, so runs of any
					// length collapse.
					while (newDisplayName.Contains("  ")) //Неразрывный пробел ASCII 160
						newDisplayName = newDisplayName.Replace("  ", " ");

					try
					{
						SetProperty(CommonProperties.DisplayName, newDisplayName);
					}
					catch (Exception ex)
					{
						// On failure the message is shown through IUIService when one is
						// available, and the exception is rethrown so the transaction is disposed
						// without Commit.
						TimedTrace.WriteException(false, ex);
						var uiService = this.ProjectInstance.GetService<IUIService>();
						if(uiService != null)
							uiService.Show("Недопустимое имя", ex.Message);
						throw;
					}

					if (newDisplayName != value) //Поменяли имя вообще - надо сбросить кэширвоанное значение
						_displayName = null;

					tran.Commit();
				}
			}
		}

		/// <summary>
		/// Расширение отображаемого имени (уникальное в группе).
		/// Используется, например, в именне движка. 
		/// </summary>
		public string ExtendedDisplayName
		{
			get { return GetPropertyValue<string>(CommonProperties.ExtendedDisplayName); }
		}

		/// <summary>
		/// Полное отображаемое имя документа.
		/// Формируется конкатенацией отображаемых имен
		/// ассоциированных объектов связей и при наличии отображаемого имени документа.
		/// </summary>
		public string FullName
		{
			get
			{
				// A disposed item returns an empty string instead of reading properties.
				return _disposed ? "" : (_fullName ?? (_fullName = GetPropertyValue<string>(CommonProperties.FullName)));
			}
		}

		/// <summary>
		/// Builds a name only from local or cached display names, so it never asks handlers or
		/// defaults; a not-inited item shows as "&lt;Id&gt;". Items whose parent has no parent use
		/// their own name, or "&lt;type (Id)&gt;" when it is missing; deeper items prepend the
		/// parent's CachedFullName and '.'. Example: root R, child A, grandchild B gives "A.B" for
		/// B, without R.
		/// </summary>
		public string CachedFullName
		{
			get
			{
				if (!_inited)
				{
					return string.Format("<{0}>", _id);
				}
				var displayName = _displayName ?? (string) FindPropertyValue(CommonProperties.DisplayName);
				return _parent?._parent == null
					? displayName ?? string.Format("<{0} ({1})>", TypeBase.DisplayName, _id)
					: _parent.CachedFullName + "." + displayName;
			}
		}

		/// <summary>
		/// Часть полного имени из двух первых элементов. 
		/// Для облегчения манипулирования при записи службой.
		/// </summary>
		public string ShortName
		{
			get
			{
				// An item without a parent returns its own DisplayName; otherwise the parent's
				// DisplayName, '.', and its own.
				return Parent == null ? DisplayName : _parent.DisplayName + "." + DisplayName;
			}
		}

		private string _subTypeName;

		public string SubTypeName
		{
			get
			{
				// A missing value is stored as an empty string, so the lookup is not repeated on
				// every read.
				return _subTypeName ?? (_subTypeName = this.GetPropertyValue<string>(CommonProperties.SubTypeName) ?? String.Empty);
			}
		}

		/// <summary>
		/// Only a locally stored value is cached; when the index comes through inheritance or
		/// defaults it is recomputed on every read, and a null answer is logged and reported as 0.
		/// </summary>
		public int SiblingIndex
		{
			get
			{
				if (!_siblingIndex.HasValue)
				{
					var siblingIndexProp = FindPropertyValue(CommonProperties.SiblingIndex);
					if (siblingIndexProp == null)
					{
						var dummy = GetPropertyValue(CommonProperties.SiblingIndex);
						if (dummy == null && LoggingService.Enable)
							LoggingService.Log("{0} : Не определен SiblingIndex", this);
						return dummy == null ? 0 : (int)dummy;
					}
					_siblingIndex = (int)siblingIndexProp;
				}
				return _siblingIndex.Value;
			}
			// Goes through SetProperty; ResetCache then stores the new value in _siblingIndex.
			set { SetProperty(CommonProperties.SiblingIndex, value);}
		}

		/// <summary>
		/// Sets the cached index without writing the property or raising events.
		/// </summary>
		public void SetSiblingIndexCache(int siblingIndex)
		{
			_siblingIndex = siblingIndex;
		}


		private string _refName;
		/// <summary>
		/// Cache of DisplayName; ResetDisplayName and ResetCache set it to null.
		/// </summary>
		public string _displayName;
		private string _fullName;

		/// <summary>
		/// Программное имя 
		/// </summary>
		public string RefName
		{
			get
			{
				// Cached until ResetCache clears it for RefName, DisplayName, DefId or an
				// all-properties change.
				return _refName ?? (_refName = this.GetPropertyValue<string>(CommonProperties.RefName));
			}
		}

		/// <summary>
		/// Example: "a/b" becomes "a_b", so the name cannot be split as a path; null is returned
		/// unchanged.
		/// </summary>
		public static string CorrectRefName(string name)
		{
			return name == null ? name : name.Replace(ItemInstance.RefPathDelimiter, '_');
		}

		/// <summary>
		/// Example: "a.b" becomes "a_b"; null is returned unchanged.
		/// </summary>
		public static string CorrectDisplayName(string name)
		{
			return name == null ? name : name.Replace(ItemInstance.FullNameDelimiter, '_');
		}

		/// <summary>
		/// Есть ли в объекте указанный тип ссылок
		/// </summary>
		public bool HasLinks(LinkType linkType, LinkDirection direction)
		{
			// GetLinksCollection creates an empty list for the link type when none exists, so this
			// check also registers the entry.
			if (PendingWriteOperationEvent != null && linkType == CommonLinks.Own && direction == LinkDirection.Forward)
				return true; //Если добалитляем, но еще не перезагрузились - то только создаваемые
			EnsureLoaded();
			return GetLinksCollection(linkType, direction).Count > 0;
		}

		public bool HasChilds
		{
			get { return HasLinks(CommonLinks.Own, LinkDirection.Forward); }
		}

		public ItemInstance FollowFirstLink(string linkType, bool forward)
		{
			return FollowLink(TypesManager.Instance.GetLinkType(linkType), forward ? LinkDirection.Forward : LinkDirection.Backward).FirstOrDefault();
		}

		/// <summary>
		/// Loads this item, then asks the project to load the link targets if any of them is not
		/// inited yet, and returns the live list from _links rather than a copy. A null link type
		/// throws ArgumentException.
		/// </summary>
		public List<ItemInstance> FollowLink(LinkType linkType, LinkDirection direction = LinkDirection.Forward, Action<ItemReaderRequest> postAction = null)
		{
			if (linkType == null)
				throw new ArgumentException("Не допустимо задавать linkType == null");

			WaitForPendingWriteOperation();

			EnsureLoaded();
			var collection = GetLinksCollection(linkType, direction);
			{
				int count;
				lock (collection)
				{
					// Counted under a lock on the list itself, the same lock other callers can
					// take on a collection returned from here.
					count = collection.Count(item => !item.Inited);
				}

				if (count > 0)
				{
					// With a postAction the request is issued in its callback form and the action
					// is handed over; without one the blocking form is used.
					if(postAction!=null)
						ProjectInstance.RequestItems(new[] { this }, new[] { new ItemReaderRequestFollowLinks(linkType, direction, 1) }, false, true, postAction);
					else
						ProjectInstance.RequestItems(new[] { this }, new[] { new ItemReaderRequestFollowLinks(linkType, direction, 1) }, true, null);
				}
			}
			return collection;
		}

		public List<ItemInstance> FollowLink(string linkType, bool isForward)
		{
			return FollowLink(TypesManager.Instance.GetLinkType(linkType), isForward ? LinkDirection.Forward : LinkDirection.Backward);
		}

		/// <summary>
		/// Creates, registers and announces an empty list for a link type seen for the first time;
		/// the dictionary access runs under the _links lock, but the returned list is used by
		/// callers outside that lock.
		/// </summary>
		public List<ItemInstance> GetLinksCollection(LinkType linkType, LinkDirection direction)
		{
			List<ItemInstance> items;
			lock (_links)
			{
				if (!_links[(int)direction].TryGetValue(linkType, out items))
				{
					items = new List<ItemInstance>();
					_links[(int)direction].Add(linkType, items);
					NotifyPropertyChanged("Links");
				}
			}
			return items;
		}

		/// <summary>
		/// Unlike GetLinksCollection it never creates an entry and returns null for a link type
		/// that was never used.
		/// </summary>
		public List<ItemInstance> TryGetLinksCollection(LinkType linkType, LinkDirection direction)
		{
			List<ItemInstance> items;
			lock (_links)
			{
				if (!_links[(int)direction].TryGetValue(linkType, out items))
				{
					return null;
				}
			}
			return items;
		}

		public ItemInstance FindChildBySubtypeName(string subTypeName)
		{
			// Searches ordered children, so children are loaded through the management service.
			return OrderedChilds.FirstOrDefault(c => c.SubTypeName == subTypeName);
		}

		/// <summary>
		/// Resolves a '/'-separated path of reference names. Example: from item A, "../x/y" goes to
		/// A's parent, then its child x, then x's child y; any missing segment gives null.
		/// </summary>
		public ItemInstance FindChildByRefName(string refName)
		{
			// A null path is traced and treated like "." rather than failing.
			if (refName == null)
			{
				TimedTrace.WriteTimedWithStackAndShow("FindChildByRefName(null) {0}", FullName);
				return this;
			}
			if (refName == ".")
				return this;
			// A leading '/' restarts the search at the project's root item with the rest of the
			// path.
			if (refName.StartsWith("/")) // рутовый поиск
				return _projectInstance.RootItem.FindChildByRefName(refName.Substring(1));
			
			// Only the first segment is resolved here; the remainder goes to a recursive call on
			// the item found.
			var pos = refName.IndexOf(ItemInstance.RefPathDelimiter);
			var thisChildName = pos < 0 ? refName : refName.Substring(0, pos);

			ItemInstance child;
			// Child names are compared ordinally, so matching is case-sensitive.
			if (thisChildName == ItemInstance.RefPathParentLink)
				child = Parent;
			else if (thisChildName == ItemInstance.RefPathThisLink)
				child = this;
			else
				child = Childs.FirstOrDefault(instance => string.Compare(instance.RefName, thisChildName, StringComparison.Ordinal) == 0);

			if (child == null)
				return null;
			if (pos >= 0)
				return child.FindChildByRefName(refName.Substring(pos + 1));
			return child;
		}

		/// <summary>
		/// Like FindChildByRefName but a segment not found under the current item is retried from
		/// its parent, and so on up to the top. Because the recursion also rises, later segments
		/// may resolve above the item reached by earlier ones. Null or empty paths return this; "."
		/// and a leading '/' have no special meaning here.
		/// </summary>
		public ItemInstance FindChildByRefNameRising(string refName)
		{
			if (string.IsNullOrEmpty(refName)) return this;

			var pos = refName.IndexOf('/');
			var thisChildName = pos < 0 ? refName : refName.Substring(0, pos);

			var child = thisChildName == ".." ? Parent : Childs.FirstOrDefault(instance => string.Compare(instance.RefName, thisChildName, StringComparison.Ordinal) == 0);

			if (child == null)
			{
				// Не нашли -- повторяем операцию для родителя пока не найдем
				return Parent != null ? Parent.FindChildByRefNameRising(refName) : null;
			}

			if (pos >= 0)
				return child.FindChildByRefNameRising(refName.Substring(pos + 1));
			return child;
		}

		/// <summary>
		/// With onlyLoaded, children that are not inited are skipped; the filter runs lazily on
		/// each enumeration.
		/// </summary>
		public IEnumerable<ItemInstance> FindChildsByRefName(string refName, bool onlyLoaded = false)
		{
			return OrderedChilds.Where(instance => instance != null && (!onlyLoaded || instance._inited) && instance.RefName == refName);
		}

		/// <summary>
		/// Выполняет поиск объекта по путевому выражению.
		/// 	Путь разделяется на основе разделителя "." (точка)
		/// выполняет поиск объекта с таким ссылочным именем
		/// из всех дочерних документа.
		/// Продолжает поиск по части пути для найденного документа.
		/// Если по какому-то указанному имени объект не найден возвращает null.
		/// Если найден элемент, соответствующий последнему пути возвращает его.
		/// </summary>
		public ItemInstance FindOne(string path)
		{
			// The path is parsed against this item's type and evaluated with this item as the
			// starting point.
			return ItemXPath.Parse(path, ItemType).FindOne(this, null);
		}

		public IEnumerable<ItemInstance> FindMultiple(string path)
		{
			return ItemXPath.Parse(path, ItemType).FindMultiple(this);
		}

		public ItemInstance this[string refName]
		{
			get { return FindChildByRefName(refName); }
		}
		/// <summary>
		/// String-dispatched lookups: an unknown function name or a missing required parameter
		/// returns null rather than throwing.
		/// </summary>
		public object this[string function, string parametr1, string parametr2]
		{
			get 
			{
				// FindParent checks this item itself first and accepts derived types.
				if(function == "FindParent")
				{
					if(string.IsNullOrEmpty(parametr1))
						return null;
					var type = TypesManager.Instance.GetItemType(parametr1);

					if(type == null)
						return null;

					var result = FindParent(type);
					return result;
				}
				else if(function == "FollowLink")
				{
					if(string.IsNullOrEmpty(parametr1))
						return null;
					if(string.IsNullOrEmpty(parametr2))
						return null;
					var type = TypesManager.Instance.GetLinkType(parametr1);

					if(type == null)
						return null;
					LinkDirection dir;
					// The direction name is parsed case-insensitively; an unknown name returns
					// null, and only the first target of the link is returned.
					if (!Enum.TryParse(parametr2, true, out dir))
						return null;
					var result = FollowLink(type, dir).FirstOrDefault();
					return result;
				}
				else if(function == "Link")// Only gets related items for links which are only has one source and one target.
				{
					if (string.IsNullOrEmpty(parametr1))
						return null;
					if (string.IsNullOrEmpty(parametr2))
						return null;
					var firstType = TypesManager.Instance.GetLinkType(parametr1);
					if (firstType == null)
						return null;
					var secondType = TypesManager.Instance.GetLinkType(parametr2);
					if (secondType == null)
						return null;
					// Returns the first LinkInstance, in either direction, whose type is either of
					// the two given types, not the item at its other end.
					var links = Links.ToList();

					var link = links.FirstOrDefault(c => c.LinkType == firstType || c.LinkType == secondType);
					return link;
				}
				else if(function == "FindParentWithService")
				{
					if(string.IsNullOrEmpty(parametr1))
						return null;
					// The service is looked up on this item, then its ancestors, then the project;
					// the result is the item owning it, and an owner that is not an ItemInstance
					// yields null.
					var type = TypesManager.Instance.ResolveType(parametr1);

					if(type == null)
						return null;

					var result = FindService(type, false);
					if (result == null)
						return null;
					return ((ServiceBase) result).Instance as ItemInstance;
				}
				else if(function == "HasParent")
				{
					if(string.IsNullOrEmpty(parametr1))
						return null;
					if(Parent == null)
						return false;

					// Compares RefName of strict ancestors only, so this item's own name never
					// matches; the result is a boxed bool.
					for(var parent = Parent;parent != null;parent = parent.Parent)
					{
						if(parent.RefName == parametr1)
							return true;
					}
					return false;
				}
				else if(function == "AttachedParameter")
				{
					if (string.IsNullOrEmpty(parametr1))
						return null;

					// Gets or creates the local item named by parametr1 under "Parameters" through
					// ConditionalDescriptor.
					var attached = ConditionalDescriptor.GetOrCreateLocalItem(this, parametr1, "Parameters");
					return attached;
				}

				return null;
			}
		}
		public IEnumerable<ItemInstance> this[string function, string parametr]
		{
			get
			{
				if(function == "Linear")
				{
					if(parametr == null)
						return null;

					// Example: "A-B" collects linear children of type A followed by those of type
					// B.
					var paramsWithNames = parametr.Split('-');
					var resultList = new List<ItemInstance>();
					foreach(var param in paramsWithNames)
					{
						resultList.AddRange(ManagementService.GetLinearChilds(true, TypesManager.Instance.GetItemType(param), false));
					}

					return resultList;
				}
				return null;
			}
		}
        /// <summary>
        /// Maps thisChild, a descendant of this item, to the item at the same position under
        /// otherParent, one level at a time. At each level the immediate child on the way is found;
        /// the same sibling index in otherParent is tried first and accepted if its RefName
        /// matches, otherwise the child's position among same-named siblings is reused. Example:
        /// children [a, b, b] with the second b wanted uses the second b of otherParent when index
        /// 2 there is not a b.
        /// </summary>
        public ItemInstance FindSameChildByRefName(ItemInstance otherParent, ItemInstance thisChild, bool onlyLoaded = false, bool useCache = false)
        {
            // Recursion ends when the wanted item has been reached, returning its counterpart.
            if (thisChild == this)
                return otherParent;

            // With onlyLoaded, gives up unless otherParent and all of its immediate children are
            // loaded.
            if (onlyLoaded && !otherParent.ImmediateChildsLoaded)
                return null;

            ItemInstance result = null;
            var parent = GetImmediateChild(thisChild);
            var thisRefName = parent.RefName;
            var index = parent.SiblingIndex;
            var ch = otherParent.OrderedChilds;
            var chCount = ch.Count;
            // An index of -1 or beyond the other side's child count skips the fast path.
            if (index != -1 && index < chCount)
            {
                var second = ch[index];
                if (second.RefName == thisRefName)
                {
                    result = parent.FindSameChildByRefName(second, thisChild, onlyLoaded, useCache);
                    return result;
                }
            }
            var i = 0;
            var thisIndex = -1;

            // The position among this side's same-named siblings is computed only once the other
            // side has at least one candidate; no match at that position leaves null.
            foreach (var item in otherParent.FindChildsByRefName(thisRefName, onlyLoaded))
            {
                if (thisIndex < 0)
                {
                    thisIndex = FindChildsByRefName(thisRefName, onlyLoaded).IndexOf(parent);
                }
                if (thisIndex == i)
                {
                    result = parent.FindSameChildByRefName(item, thisChild, onlyLoaded, useCache);
                    break;
                }
                i++;
            }
            return result;
        }

		/// <summary>
		/// Climbs _parent from child until the item whose parent is this; a direct child is
		/// returned as is, and anything that is not a descendant throws ArgumentException.
		/// </summary>
		public ItemInstance GetImmediateChild(ItemInstance child)
		{
			child.EnsureLoaded();
			var result = child;
			while (result != null && result._parent != this)
			{
				result = result._parent;
			}
			if (result == null)
				throw new ArgumentException("Элемент " + child + " не является дочерним в " + this);
			return result;
		}

		/// <summary>
		/// checkRegister true compares exactly; false compares ordinally ignoring case.
		/// </summary>
		public ItemInstance FindChildByDisplayName(string displayName, bool checkRegister)
		{
			return
				checkRegister
					? Childs.FirstOrDefault(instance => instance.DisplayName == displayName)
					: Childs.FirstOrDefault(instance => string.Equals(instance.DisplayName, displayName, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// The query is normalised by fixName; an exact match on the raw child names is tried
		/// first, then a case-insensitive match against names normalised the same way, on RefName
		/// or DisplayName as selected.
		/// </summary>
		public ItemInstance FindChildByDisplayName(string name, FixNameHandler fixName, bool useRefName)
		{
			fixName(ref name);

			if(useRefName)
			{
				ItemInstance ret = Childs.FirstOrDefault(instance => instance.RefName == name);

				if(ret != null)
					return ret;

				return Childs.FirstOrDefault(instance =>
				{
					var item = instance.RefName;
					fixName(ref item);
					return string.Equals(item, name, StringComparison.OrdinalIgnoreCase);
				});
			}
			else
			{
				ItemInstance ret = Childs.FirstOrDefault(instance => instance.DisplayName == name);

				if(ret != null)
					return ret;

				return Childs.FirstOrDefault(instance =>
				{
					var item = instance.DisplayName;
					fixName(ref item);
					return string.Equals(item, name, StringComparison.OrdinalIgnoreCase);
				});
			}
		}

        /// <summary>
        /// Same matching rules as FindChildByDisplayName but returns every match, lazily.
        /// </summary>
        public IEnumerable<ItemInstance> FindChildsByDisplayName(string displayName, bool checkRegister)
        {
            return
                checkRegister
                    ? Childs.Where(instance => instance.DisplayName == displayName)
                    : Childs.Where(instance => string.Equals(instance.DisplayName, displayName, StringComparison.OrdinalIgnoreCase));
        }

        public ItemInstance FindChildByDisplayName(string displayName)
		{
			return FindChildByDisplayName(displayName, true);
		}

		/// <summary>
		/// A null start item yields null; a name without '.' is a single lookup.
		/// </summary>
		public static ItemInstance FindChildByAbsolutePath(ItemInstance inst, ref string nodeName, FixNameHandler fixName, bool useRefName = false)
		{
			if(inst == null)
				return null;

			if(!nodeName.Contains('.'))
			{
				return inst.FindChildByDisplayName(nodeName, fixName, useRefName);
			}

			// Example: "A.B" finds child A of inst, then child B of A; the first missing segment
			// returns null.
			string[] nodes = nodeName.Split('.');

			for(int i = 0;i<nodes.Length;i++)
			{
				inst = inst.FindChildByDisplayName(nodes[i], fixName, useRefName);

				if(inst==null)
					return null;
			}
			return inst;
		}

		#endregion

		#region Иерарахия

		public ItemInstance Parent
		{
			get
			{
				// The parent pointer is only trustworthy after loading, hence EnsureLoaded here.
				EnsureLoaded();
				return _parent;
			}
		}

		/// <summary>
		/// Коллекция дочерних объектов 
		/// </summary>
		public List<ItemInstance> Childs
		{
			get
			{
				// Loads the children on first access and keeps the live list from _links.
				return _childs ?? (_childs = FollowLink(CommonLinks.Own, LinkDirection.Forward, null));
			}
		}

		public ItemInstanceCollection OrderedChilds
		{
			get
			{
				return GetOrderedChilds();
			}
		}

		protected virtual ItemInstanceCollection GetOrderedChilds()
		{
			// Null when the item has no ItemsManagementService; subclasses may override the
			// ordering.
			return ManagementService == null ? null : ManagementService.GetOrderedChilds(true);
		}

		public ItemsManagementService ManagementService
		{
			// Cached once found; while the lookup returns null it is repeated on every access.
			get { return _managementService ?? (_managementService = GetService<ItemsManagementService>()); }
		}

		public PropertiesPresenterService Properties
		{
			// Cached once found; a null lookup is repeated on every access.
			get { return _propertiesService ?? (_propertiesService = GetService<PropertiesPresenterService>()); }
		}

		#region Доступ к свойствам element[proptype]

		/// <summary>
		/// Read-only string view of property values, backed by GetBoxedPropertyValue with attached
		/// groups included; null values stay null.
		/// </summary>
		public class StringPropertiesIndexer
		{
            ItemInstance _item;

            public StringPropertiesIndexer(ItemInstance item)
            {
                _item = item;
            }

			public string this[string propertyTypeName]
			{
				get
				{
					var val = _item.GetBoxedPropertyValue(propertyTypeName);
					return val == null ? null : val.ToString();
				}
			}

			/// <summary>
			/// Example: "a,b" gives ["a", "b"] with no trimming; a missing value gives an empty
			/// array.
			/// </summary>
			public string[] GetSplitted(string propertyTypeName)
			{
				var val = _item.GetBoxedPropertyValue(propertyTypeName);
				if (val == null)
					return new string[0];
				return val.ToString().Split(',');
			}
		}

		/// <summary>
		/// Each access creates a new wrapper around this item.
		/// </summary>
		public StringPropertiesIndexer StringProperties => new StringPropertiesIndexer(this);
		#endregion

		public override string ToString()
		{
			try
			{
				// The detailed form is used only when the item is inited and its display name is
				// already cached, so formatting an item does not trigger loading.
				if(_inited && _displayName != null)
					return string.Format("'{0}' (Id={1} Тип={2})", CachedFullName, Id, ItemType == null ? "[null]" : ItemType.TypeName);
				return string.Format("Not inited (Id={0})", Id);
			}
			catch(Exception exception)
			{
				TimedTrace.WriteException(false, exception);
				return "error:" + exception.Message;
			}
		}

		/// <summary>
		/// Cleanup runs only on the first call, while base.Dispose runs every time.
		/// </summary>
		public override void Dispose()
		{
			if (!_disposed)
            {
                // Unload is raised first, while properties and links are still in place for
                // handlers.
                InvokeItemChanged(new NotifyItemChangedEventEventArgs(this, NotifyItemChangedAction.Unload));

                // Clearing hover walks Links to remove hover flags from linked items, so it must
                // run before the link dictionaries are cleared below.
                IsSelected = false;
                IsHovered = false;

                // Each property instance is unregistered before the dictionary is emptied.
                foreach (var pair in _properties)
				{
					pair.Value.Unregister();
				}
				_properties.Clear();
                _childs = null;
                _links[(int)LinkDirection.Forward].Clear();
                _links[(int)LinkDirection.Backward].Clear();
				_parent = null;
			}
			base.Dispose();
		}

		/// <summary>
		/// Searches this item (when testThis and not disposed), then each ancestor, then the
		/// project; a missing or disposed project gives default(T).
		/// </summary>
		public override T FindService<T>(bool testThis)
		{
			if (testThis && !Disposed)
			{
				var service = GetService<T>();
				if (service != null)
					return service;
			}

			if (Parent != null)
			{
				var service = _parent.FindService<T>(true);
				if (service != null)
					return service;
			}

			if (ProjectInstance == null || ProjectInstance.Disposed)
				return default(T);

			return ProjectInstance.GetService<T>();
		}

		/// <summary>
		/// Same search order as the generic FindService, by runtime type.
		/// </summary>
		public override object FindService(Type type, bool testThis)
		{
			if (testThis && !Disposed)
			{
				var service = GetService(type);
				if (service != null)
					return service;
			}

			if (Parent != null)
			{
				var service = _parent.FindService(type, true);
				if (service != null)
					return service;
			}

			return ProjectInstance.GetService(type);
		}

		/// <summary>
		/// Returns the instance that owns service T rather than the service: this item, the nearest
		/// ancestor that has it, or the project; null when none does.
		/// </summary>
		public override InstanceBase FindServiceElement<T>(bool testThis)
		{
			if (testThis && !Disposed)
			{
				var service = GetService<T>();
				if (service != null)
					return this;
			}

			if (_parent != null)
			{
				// Returns the element up the chain (or the project) that owns the service.
				var service = _parent.FindService<T>(true);
				if (service != null)
					return _parent.FindServiceElement<T>(true);
			}

			var service_1 = ProjectInstance.GetService<T>();
			if(service_1 == null)
				return null;
			return ProjectInstance;
		}
		/// <summary>
		/// Возвращает родительский документ соответствующий указанному типу и отношению.
		/// </summary>
		public ItemInstance FindParent(string type, bool strictCompare)
		{
			return FindParent(TypesManager.Instance.GetItemType(type), strictCompare);
		}

		/// <summary>
		/// Walks strict ancestors through _parent; includeThis also accepts otherInstance being
		/// this item itself. A null argument returns false.
		/// </summary>
		public bool HasParent(ItemInstance otherInstance, bool includeThis)
		{
			EnsureLoaded();
			if (otherInstance == null)
				return false;
			if (includeThis && this == otherInstance)
				return true;

			var parent = _parent;
			while(parent != null && parent != otherInstance)    
				parent = parent._parent;

			return parent == otherInstance;
		}

		/// <summary>
		/// Возвращает родительский документ соответствующий указанному типу и отношению.
		/// </summary>
		public ItemInstance FindParent(ItemType type, bool strictCompare = false)
		{
			// The search starts at this item itself; strictCompare requires the exact type,
			// otherwise Is also accepts derived types. Null when no item in the chain matches.
			EnsureLoaded();
			var result = this;
			if (strictCompare)
			{
				while (result != null && result.ItemType != type)
					result = result._parent;
			}
			else
			{
				while (result != null && !result.ItemType.Is(type))
					result = result._parent;
			}
			return result;
		}

		/// <summary>
		/// Walks all the way to the top and keeps the last match, i.e. the outermost. Example: X of
		/// type T inside Y of type T inside a root returns Y when called on X.
		/// </summary>
		public ItemInstance FindTopParent(ItemType type, bool strictCompare = false)
		{
			EnsureLoaded();
			ItemInstance topParent = null;
			var par = this;
			if (strictCompare)
			{
				while (par != null)
				{
					if (par.ItemType == type)
						topParent = par;
					par = par._parent;
				}
			}
			else
			{
				while (par != null)
				{
					if (par.ItemType.Is(type))
						topParent = par;
					par = par._parent;
				}
			}

			return topParent;
		}

		/// <summary>
		/// Same as FindParent but an item matches when its type is any of the given types.
		/// </summary>
		public ItemInstance FindParent(ItemType[] types, bool strictCompare)
		{
			EnsureLoaded();
			var par = this;
			if (strictCompare)
			{
				while (par != null && !types.Contains(par.ItemType))
					par = par._parent;
			}
			else
			{
				while (par != null && !types.Any(type => par.ItemType.Is(type)))
					par = par._parent;
			}
			return par;
		}
		#endregion

		#region Дополнительные атрибуты добавочные к DOC

		private bool _isVirtualSelected;
		/// <summary>
		/// Состояние "Выделенности" - DON'T USE it AS Selected
		///  - only for item is selected element's link child
		/// </summary>
		public bool IsVirtualSelected
		{
			get { return _isVirtualSelected; }
			// Raises the change notification on every set, even when the value does not change.
			set
			{
				_isVirtualSelected = value;
				NotifyPropertyChanged("IsVirtualSelected");
			}
		}

		private bool _isSelected;

		/// <summary>
		/// Состояние "Выделенности"
		/// </summary>
		public bool IsSelected
		{
			get { return _isSelected; }
			set
			{
				// Acts only on a real change; the flag is set before the project check, so without
				// a project the flag changes silently and SelectionService is not told.
				if (_isSelected != value)
				{
					_isSelected = value;
					if (_projectInstance == null)
						return;
					var service = _projectInstance.GetService<SelectionService>();
					if (service != null)
					{
						if (value)
							service.AddToSelection(this);
						else
							service.RemoveFromSelection(this);
					}
					NotifyPropertyChanged("IsSelected");
				}
			}
		}

		private bool _isHovered;

		/// <summary>
		/// Состояние "Обводимости" (обведенный мышью элемент)
		/// </summary>
		public bool IsHovered
		{
			get { return _isHovered; }
			set
			{
				// On a change, SelectionService is updated and hover flags are spread over non-Own
				// links; without a project it returns after setting the field, before any of this.
				if (_isHovered != value)
				{
					_isHovered = value;
					if (_projectInstance == null)
						return;
					var service = _projectInstance.GetService<SelectionService>();
					if (service != null)
					{
						if (value)
							service.AddToHover(this);
						else
							service.RemoveFromHover(this);
					}
					// Hovering sets MouseHover on this item; items at the other end of incoming
					// links get AnyLinkChildHover and items at the other end of outgoing links get
					// AnyLinkParentHover.
					if (value)
					{
						_selectionState |= SelectionState.MouseHover;
						foreach (var link in Links.Where(c => c.LinkType != CommonLinks.Own))
						{
							// The flags are written to the field directly, bypassing the
							// SelectionState setter, so NotifyHov raises the notifications
							// instead.
							if (link.Source != this)
							{
								link.Source._selectionState |= SelectionState.AnyLinkChildHover;
								link.Source.NotifyHov();
							}
							else if (link.Target != this)
							{
								link.Target._selectionState |= SelectionState.AnyLinkParentHover;
								link.Target.NotifyHov();
							}
						}
					}
					else
					{
						// Un-hovering removes exactly the flags the hovering branch added.
						_selectionState &= ~SelectionState.MouseHover;
						foreach (var link in Links.Where(c => c.LinkType != CommonLinks.Own))
						{
							if (link.Source != this)
							{
								link.Source._selectionState &= ~SelectionState.AnyLinkChildHover;
								link.Source.NotifyHov();
							}
							else if (link.Target != this)
							{
								link.Target._selectionState &= ~SelectionState.AnyLinkParentHover;
								link.Target.NotifyHov();
							}
						}
					}
					NotifyHov();

				}
			}
		}

		/// <summary>
		/// Mask applied with &amp; to the other item's selection state in BeforeRemoveLink while
		/// this item is hovered.
		/// </summary>
		const SelectionState _removeState = (SelectionState) ~0xFFDE;

		/// <summary>
		/// Announces both SelectionState and IsHovered, since hover changes alter both.
		/// </summary>
		private void NotifyHov()
		{
			NotifyPropertyChanged(nameof(SelectionState));
			NotifyPropertyChanged(nameof(IsHovered));
		}

		private SelectionState _selectionState;

		/// <summary>
		/// Notifies only when the value actually changes.
		/// </summary>
		public SelectionState SelectionState
		{
			get { return _selectionState; }
			set
			{
				if (_selectionState != value)
				{
					_selectionState = value;
					NotifyPropertyChanged("SelectionState");
				}
			}
		}


		/// <summary>
		/// Read from the project on every access.
		/// </summary>
		public ActionManager ActionManager
		{
			get
			{
				return ProjectInstance.ActionManager;
			}
		}
		#endregion

		#region Занимаемся слиянием

		private long _version;
		
		/// <summary>
		/// Plain stored value; nothing in this class changes it.
		/// </summary>
		public long Version
		{
			get { return _version; }
			set { _version = value; }
		}

		public bool Inited
		{
			get { return _inited; }
		}


		/// <summary>
		/// - True если загружены дочерние документы
		/// </summary>
		public bool ChildsLoaded
		{
			get
			{
				// Does not look at the children themselves: true once the item is inited and has
				// no pending write.
				if (!_inited)
					return false;
				if(PendingWriteOperationEvent != null)
					return false;

				return true;
			}
		}

		/// <summary>
		/// Recursive over the Own links already present in _links; nothing is loaded, so an
		/// unloaded descendant anywhere makes it false.
		/// </summary>
		public bool AllChildsLoaded
		{
			get
			{
				if (ChildsLoaded)
				{
					return GetLinksCollection(CommonLinks.Own, LinkDirection.Forward).All(child => child.AllChildsLoaded);
				}
				return false;
			}
		}

		/// <summary>
		/// Checks this item and its direct children only, not deeper levels.
		/// </summary>
		public bool ImmediateChildsLoaded
		{
			get
			{
				return ChildsLoaded && GetLinksCollection(CommonLinks.Own, LinkDirection.Forward).All(child => child.ChildsLoaded);
			}
		}

		/// <summary>
		/// Lazy iterator: nothing runs, including the load request, until enumeration starts.
		/// onlyLoaded false loads the whole subtree up front and walks ordered children; onlyLoaded
		/// true walks the raw link lists and descends only into loaded items, yielding nothing if
		/// this item is not loaded. Example: children A and B, A with child C, yields A, B, C.
		/// </summary>
		public IEnumerable<ItemInstance> GetAllChilds(bool onlyLoaded = false, bool includeThis = false)
		{
			// Реализация обхода в ширину.
			// Можно переделать через рекурсию, но стек..

			if (!onlyLoaded || ChildsLoaded)
			{
				if(!onlyLoaded)
					ProjectInstance.RequestItems(new[] { this }, ItemReaderRequestFollowLinks.AllChilds, true, true, null);
				var list = new Queue<ItemInstance>();

				// includeThis yields this item first, and its children follow through the normal
				// loop.
				if(includeThis)
					list.Enqueue(this);
				else
				{
					foreach(var child in onlyLoaded ? (IEnumerable<ItemInstance>)GetLinksCollection(CommonLinks.Own, LinkDirection.Forward) : OrderedChilds)
						list.Enqueue(child);
				}

				while (list.Count > 0)
				{
					var cur = list.Dequeue();
					yield return cur;
					if(onlyLoaded)
					{
						if (cur.ChildsLoaded)
						{
							foreach (
								var child in cur.GetLinksCollection(CommonLinks.Own, LinkDirection.Forward))
								list.Enqueue(child);
						}
					}
					else
					{
						foreach (var child in cur.OrderedChilds)
							list.Enqueue(child);
					}
				}
			}
		}
		#endregion

		#region Занимаемся изменениями свойств и связей

		/// <summary>
		/// Raises Create and then Created, each on the item and then on its ancestors; the parent
		/// is captured once for both.
		/// </summary>
		internal void OnCreated()
		{
			var parent = _parent;
			var args = new NotifyItemChangedEventEventArgs(this, NotifyItemChangedAction.Create);
			InvokeItemChanged(args);
			
            parent?.InvokeChildItemChanged(args);

			args = new NotifyItemChangedEventEventArgs(this, NotifyItemChangedAction.Created);
			InvokeItemChanged(args);

            parent?.InvokeChildItemChanged(args);
		}

        public bool DeletingItem { get { return _deletingItem; } }

		/// <summary>
		/// Raises Delete with the recording context; CurrentItemNotification is set for the
		/// duration of the handlers and restored in finally, so nested notifications unwind
		/// correctly.
		/// </summary>
		internal void OnDelete(bool isRecordedAction = false, ItemInstance recordedActionContext = null, ISet<ItemInstance> recordedActionContextItems = null, NotifyItemEventFlags flags = NotifyItemEventFlags.None)
		{
			// A second call on the same item is only traced, not blocked.
			if (_deletingItem)
			{ 
				TimedTrace.WriteTimedWithStackAndShow($"!!!Рекурсивное удаление {this}");
            }

            _deletingItem = true;

            var args = new NotifyItemChangedEventEventArgs(this, NotifyItemChangedAction.Delete)
            {
                IsRecordedAction = isRecordedAction,
                RecordedActionContext = recordedActionContext,
                RecordedActionContextItems = recordedActionContextItems,
                Flags = flags
            };

            var evn = ProjectInstance.CurrentItemNotification;
			try
			{
				ProjectInstance.CurrentItemNotification = args;

				InvokeItemChanged(args);
				_parent?.InvokeChildItemChanged(args);
			}
			finally
			{
				ProjectInstance.CurrentItemNotification = evn;
			}
		}

		/// <summary>
		/// Same pattern as OnDelete with BeforeDelete, but it does not mark the item as being
		/// deleted.
		/// </summary>
		public void OnBeforeDelete(bool isRecordedAction = false, ItemInstance recordedActionContext = null, ISet<ItemInstance> recordedActionContextItems = null, NotifyItemEventFlags flags = NotifyItemEventFlags.None)
		{
			var args = new NotifyItemChangedEventEventArgs(this, NotifyItemChangedAction.BeforeDelete)
			{
				IsRecordedAction = isRecordedAction,
				RecordedActionContext = recordedActionContext,
				RecordedActionContextItems = recordedActionContextItems,
				Flags = flags
			};

			var evn = ProjectInstance.CurrentItemNotification;
			try
			{
				ProjectInstance.CurrentItemNotification = args;

				InvokeItemChanged(args);
				_parent?.InvokeChildItemChanged(args);
			}
			finally
			{
				ProjectInstance.CurrentItemNotification = evn;
			}
		}

		/// <summary>
		/// Same pattern with Deleted; it carries no event flags.
		/// </summary>
		internal void OnDeleted(bool isRecordedAction = false, ItemInstance recordedActionContext = null, ISet<ItemInstance> recordedActionContextItems = null)
		{
			var args = new NotifyItemChangedEventEventArgs(this, NotifyItemChangedAction.Deleted)
			{
				IsRecordedAction = isRecordedAction,
				RecordedActionContext = recordedActionContext,
				RecordedActionContextItems = recordedActionContextItems
			};
			
			var evn = ProjectInstance.CurrentItemNotification;
			try
			{
				ProjectInstance.CurrentItemNotification = args;

				InvokeItemChanged(args);
				_parent?.InvokeChildItemChanged(args);
			}
			finally
			{
				ProjectInstance.CurrentItemNotification = evn;
			}
		}

		/// <summary>
		/// Raises a load notification with the reason and context item, unless LockUpdateChilds is
		/// set.
		/// </summary>
		public void OnLoaded(NotifyLoadItemReason reason, ItemInstance contextItem = null)
		{
			if (!LockUpdateChilds)
				InvokeItemChanged(new NotifyLoadItemChangedEventEventArgs(this, reason) { ContextItem = contextItem });
		}

		/// <summary>
		/// Notifies that every property may have changed.
		/// </summary>
		public void OnPropertyChanged()
		{
			// A null property type means all properties: ResetCache clears every cached name and
			// value, and all name-related bindings are notified.
			OnPropertyChanged(null, null, null);
		}

		public void OnPropertyChanged(PropertyType propType, object oldValue, object newValue, bool isRecordedAction = false, ItemInstance recordedActionContext = null, ItemInstance originalItem = null, ISet<ItemInstance> recordedActionContextItems = null)
		{
			// Returns early only when a non-null old value equals the new one; changes from null
			// always go through.
			if (oldValue != null && oldValue.Equals(newValue))
				return;

			ResetCache(propType, newValue);
			// Sibling index changes are also forwarded to the management service together with the
			// recorded-action flag.
			if (propType == CommonProperties.SiblingIndex)
				ManagementService.OnSiblingIndexChanged(oldValue, newValue, isRecordedAction);

			OnPropertyChangedInternal(propType, oldValue, newValue, isRecordedAction, recordedActionContext, originalItem, recordedActionContextItems);
		}
		
		/// <summary>
		/// Name-related types (DisplayName, RefName, DefId) or null clear the cached names, the
		/// whole property cache and the full names of loaded descendants; any other type drops only
		/// its own cache entry.
		/// </summary>
		internal void ResetCache(PropertyType propType, object newValue)
		{
			
			if (propType == null || propType == CommonProperties.DisplayName || propType == CommonProperties.RefName || propType == CommonProperties.DefId)
			{
				_subTypeName = null;
				_refName = null;
				ResetDisplayName();
			}
			else
			{
				_propsCache.Remove(propType);
			}

			if (propType == null || propType == CommonProperties.SubTypeName)
			{
				_subTypeName = null;
			}

			if (propType == null || propType == CommonProperties.SiblingIndex)
			{
				// Example: SiblingIndex changing to 3 sets the cache to 3 directly; a null value
				// or an all-properties reset sets it to null so it is read again.
				if (newValue != null && propType == CommonProperties.SiblingIndex)
					_siblingIndex = (int) newValue;
				else
					_siblingIndex = null;
			}

		}

        private void OnPropertyChangedInternal(PropertyType propType, object oldValue, object newValue,
			bool isRecordedAction, ItemInstance recordedActionContext = null, ItemInstance originalItem = null, ISet<ItemInstance> recordedActionContextItems = null)
		{
			// The args name originalItem when one is given, otherwise this item.
			var eventArgs = new NotifyItemPropertyChangedEventEventArgs(
				originalItem ?? this, NotifyItemPropertyChangedAction.SetProperty, propType, oldValue, newValue)
				{
					IsRecordedAction = isRecordedAction, 
					RecordedActionContext = recordedActionContext,
					RecordedActionContextItems = recordedActionContextItems
				};

			// Order: own handlers, then the binding notification for the property name, then
			// ancestors' ChildItemPropertyChanged, all while CurrentItemNotification points at
			// these args.
			var evn = ProjectInstance.CurrentItemNotification;
			try
			{
				ProjectInstance.CurrentItemNotification = eventArgs;

				InvokeItemPropertyChanged(eventArgs);
				if (propType != null)
					NotifyPropertyChanged(propType.TypeName);
				_parent?.InvokeChildItemPropertyChanged(eventArgs);
			}
			finally
			{
				ProjectInstance.CurrentItemNotification = evn;
			}
		}

		/// <summary>
		/// Appends without a duplicate check, so adding the same item twice stores it twice; a
		/// backward Own link also becomes the parent pointer.
		/// </summary>
		public void AddLink(LinkType linkType, LinkDirection direction, ItemInstance otherItem)
		{
			var links = GetLinksCollection(linkType, direction);
			links.Add(otherItem);
			if (linkType == CommonLinks.Own && direction == LinkDirection.Backward)
				_parent = otherItem;
		}

		public void OnLinkAdded(NotifyItemLinkChangedEventEventArgs args)
		{
		    var evn = ProjectInstance.CurrentItemNotification;
		    try
		    {
		        ProjectInstance.CurrentItemNotification = args;

		        InvokeItemLinkChanged(args);
		        _parent?.InvokeChildItemLinkChanged(args);

		        // "Item[]" is the standard name for indexer changes, so bindings on the indexers
		        // refresh along with Links.
		        NotifyPropertyChanged("Links");
		        NotifyPropertyChanged("Item[]");
		    }
		    finally
		    {
		        ProjectInstance.CurrentItemNotification = evn;
		    }
		}

		/// <summary>
		/// Only this item's own handlers are told; nothing bubbles to ancestors.
		/// </summary>
		public void OnLinkAdding(NotifyItemLinkChangedEventEventArgs args)
		{
			CheckNotDisposed(true);

			var evn = ProjectInstance.CurrentItemNotification;
			try
			{
				ProjectInstance.CurrentItemNotification = args;

				InvokeItemLinkChanged(args);
			}
			finally
			{
				ProjectInstance.CurrentItemNotification = evn;
			}
		}

		/// <summary>
		/// Lets handlers veto a new link by setting Cancel: ancestors are asked only if this item's
		/// handlers did not cancel, and bubbling stops at the first ancestor that does. Returns
		/// true when the link may be added.
		/// </summary>
		public bool OnCheckLinkAdd(LinkType linkType, LinkDirection direction, ItemInstance otherItem, bool isRecordedAction = false, ItemInstance recordedActionContext = null, ISet<ItemInstance> recordedActionContextItems = null)
		{
			var args = new NotifyItemLinkChangedEventEventArgs(this, NotifyItemLinkChangedAction.CheckAddLink,
			                                                   linkType, direction, otherItem)
			{
				IsRecordedAction = isRecordedAction,
				RecordedActionContext = recordedActionContext,
				RecordedActionContextItems = recordedActionContextItems
			};
			var evn = ProjectInstance.CurrentItemNotification;
			try
			{
				ProjectInstance.CurrentItemNotification = args;

				InvokeItemLinkChanged(args);
				// Ancestors see the check only after this item's handlers allowed it.
				if (!args.Cancel)
				{
					_parent?.InvokeChildItemLinkChanged(args);
			    }

			    return !args.Cancel;
			}
			finally
			{
				ProjectInstance.CurrentItemNotification = evn;
			}
		}

		/// <summary>
		/// The parent is captured before handlers run, since handlers may change the links.
		/// </summary>
		internal void BeforeRemoveLink(NotifyItemLinkChangedEventEventArgs args)
		{
			var parent = _parent;

			var evn = ProjectInstance.CurrentItemNotification;
			try
			{
				ProjectInstance.CurrentItemNotification = args;

				InvokeItemLinkChanged(args);
				parent?.InvokeChildItemLinkChanged(args);
				// Applies the removal mask to the other item's selection state while this item is
				// hovered.
				if (IsHovered)
					args.OtherItem.SelectionState &= _removeState;
			}
			finally
			{
				ProjectInstance.CurrentItemNotification = evn;
			}
		}

		public void RemoveLink(LinkType linkType, LinkDirection direction, ItemInstance otherItem)
		{
			// The parent pointer is cleared before the list removal; List.Remove drops only the
			// first matching entry.
			if (linkType == CommonLinks.Own && direction == LinkDirection.Backward)
				_parent = null;

			var links = GetLinksCollection(linkType, direction);
			links.Remove(otherItem);
		}

		internal void AfterRemoveLink(NotifyItemLinkChangedEventEventArgs args)
		{
			var evn = ProjectInstance.CurrentItemNotification;
			try
			{
				ProjectInstance.CurrentItemNotification = args;

				InvokeItemLinkChanged(args);
				// After a backward Own link is removed, _parent is already null, so the former
				// parent from the args receives the child event instead.
				var parent = _parent;
				if (parent == null && args.LinkType == CommonLinks.Own && args.Direction == LinkDirection.Backward)
					parent = args.OtherItem;

				parent?.InvokeChildItemLinkChanged(args);
				NotifyPropertyChanged("Links");
				NotifyPropertyChanged("Item[]");
			}
			finally
			{
				ProjectInstance.CurrentItemNotification = evn;
			}
		}

		/// <summary>
		/// Drops this item's cached filter results, keyed by Id; without a project nothing happens.
		/// </summary>
		private void ResetCachedFilterResults()
		{
			if (this.ProjectInstance == null)
				return;
			var cache =
				this.ProjectInstance.GetService<ProjectCacheService>();
			if (cache.CachedResults.ContainsKey(this.Id))
				cache.CachedResults.Remove(this.Id);
		}

		/// <summary>
		/// Before dropping this item's cached filter results, each cached filter still registered
		/// is told about the change when all properties changed (null name) or the changed property
		/// is the one it watches.
		/// </summary>
		private void ResetCachedFilterResultsWithPropNotify(string propTypeName, object oldVal, object newval)
		{
			if (this.ProjectInstance == null)
				return;

			var cache =
				this.ProjectInstance.GetService<ProjectCacheService>();
			Dictionary<string, bool?> _dict;

			if (cache.CachedResults.TryGetValue(this.Id, out _dict))
			{
				foreach (var i in _dict)
				{
					Filter _filter;
					if (Filter.AllFilters.TryGetValue(i.Key, out _filter))
					{
						if (propTypeName == null || propTypeName == _filter.PropertyNameToNotify())
							_filter.OnContextChanged(this, propTypeName, oldVal, newval);
					}
				}
				cache.CachedResults.Remove(this.Id);
			}
		}

		private void InvokeItemPropertyChanged(NotifyItemPropertyChangedEventEventArgs e)
		{
			CheckNotDisposed();

			// Name-related bindings are refreshed for DisplayName or RefName changes and for
			// all-properties changes.
			if (e.PropertyType == null || e.PropertyType == CommonProperties.DisplayName
				|| e.PropertyType == CommonProperties.RefName)
			{
				NotifyPropertyChanged(nameof(DisplayName));
				NotifyPropertyChanged(nameof(UngroupedName));
				NotifyPropertyChanged(nameof(FullName));
				NotifyPropertyChanged(nameof(RefName));
			}

			if (e.PropertyType == null || e.PropertyType == CommonProperties.ExtendedDisplayName)
				NotifyPropertyChanged(nameof(ExtendedDisplayName));

			if (e.PropertyType == null || e.PropertyType == CommonProperties.SiblingIndex)
				NotifyPropertyChanged(nameof(SiblingIndex));
			
			// Handlers run before the filter cache is cleared, so filters are told about the
			// change after listeners have seen it.
			ItemPropertyChanged?.Invoke(this, e);
			ResetCachedFilterResultsWithPropNotify(e.PropertyType?.TypeName, e.OldValue, e.NewValue);
		}

		/// <summary>
		/// Every link event also clears this item's cached filter results.
		/// </summary>
		private void InvokeItemLinkChanged(NotifyItemLinkChangedEventEventArgs args)
		{
			CheckNotDisposed(true);
			ItemLinkChanged?.Invoke(this, args);
			ResetCachedFilterResults();
		}
		
		/// <summary>
		/// Every item event also clears this item's cached filter results.
		/// </summary>
		public void InvokeItemChanged(NotifyItemChangedEventEventArgs args)
		{
			CheckNotDisposed(true);
			ItemChanged?.Invoke(this, args);
			ResetCachedFilterResults();
		}

		/// <summary>
		/// Recurses up the _parent chain, so each ancestor raises ChildItemChanged in turn.
		/// </summary>
		internal void InvokeChildItemChanged(NotifyItemChangedEventEventArgs e)
		{
			CheckNotDisposed(true);
			ChildItemChanged?.Invoke(this, e);

			_parent?.InvokeChildItemChanged(e);
		}

		private void InvokeChildItemPropertyChanged(NotifyItemPropertyChangedEventEventArgs e)
		{
			if (ChildItemPropertyChanged != null)
				ChildItemPropertyChanged(this, e);

			if (_parent != null)
				_parent.InvokeChildItemPropertyChanged(e);
		}

		internal void InvokeChildItemLinkChanged(NotifyItemLinkChangedEventEventArgs e)
		{
			if (ChildItemLinkChanged != null)
				ChildItemLinkChanged(this, e);

			// Stops bubbling once any handler sets Cancel.
			if (!e.Cancel && _parent != null)
				_parent.InvokeChildItemLinkChanged(e);
		}

		/// <summary>
		/// Lets each ancestor's handlers answer in turn; the weight returned is whatever the args
		/// hold after the topmost ancestor.
		/// </summary>
		private int InvokeChildPropertyRequested(PropertyRequestedEventArgs e)
		{
			if (ChildPropertyRequested != null)
				ChildPropertyRequested(this, e);

			if (_parent != null)
				return _parent.InvokeChildPropertyRequested(e);
			return e.ValueWeight;
		}

		/// <summary>
		/// Own handlers first; ancestors are asked only when StopProcessing is not set.
		/// </summary>
		private int InvokePropertyRequested(PropertyRequestedEventArgs e)
		{
			if (PropertyRequested != null)
				PropertyRequested(this, e);

			if (!e.StopProcessing && _parent != null)
				return _parent.InvokeChildPropertyRequested(e);
			return e.ValueWeight;
		}

		#endregion

		#region Служебное

		/// <summary>
		/// Replaces any instance already stored for that type, without events or a cache reset.
		/// </summary>
		public void AddProperty(PropertyInstance property)
		{
			property.Item = this;
			_properties[property.PropertyType] = property;
		}


		#endregion

		#region Implementation of IEquatable<ItemInstance>

		/// <summary>
		/// Indicates whether the current object is equal to another object of the same type.
		/// </summary>
		/// <returns>
		/// true if the current object is equal to the <paramref name="other"/> parameter; otherwise, false.
		/// </returns>
		/// <param name="other">An object to compare with this object.</param>
		public bool Equals(ItemInstance other)
		{
			// Identity only: the same reference is equal and nothing else is.
			if (this == other)
				return true;

			// Two distinct live instances with the same Id throw instead of returning false,
			// unless either is disposed or unregistration is running.
			if (other.Id == Id && !_skipCheckId && !_disposed && !other._disposed)
				throw new InvalidOperationException("Разные экземпляры с одним Id " + this + " и " + other);

			return false;
		}

		/// <summary>
		/// Throws InvalidOperationException describing the first difference in Id, type,
		/// serialisable property instances or links; Except relies on the Equals of
		/// PropertyInstance and LinkInstance.
		/// </summary>
		public void CheckDeepEquals(ItemInstance other)
		{
			if (this == other)
				return;

			if (other.Id != Id)
				throw new InvalidOperationException("Отличие в Id : " + Id + " -> " + other.Id);
			if (TypeBase != other.TypeBase)
				throw new InvalidOperationException("Отличие в Type : " + TypeBase + " -> " + other.TypeBase);

			// Properties whose type is marked NonSerialized take no part in the comparison.
			var props = _properties.Where(c => !c.Key.NonSerialized).Select(c => c.Value).ToArray();
			var deletedProps = props.Except(other._properties.Values);
			if (deletedProps.Any())
				throw new InvalidOperationException("Удалены свойства : " + CollectionUtils.GetArrayString(deletedProps));

			var otherProps = other._properties.Where(c => !c.Key.NonSerialized).Select(c => c.Value).ToArray();
			var addedProps = otherProps.Except(_properties.Values);
			if (addedProps.Any())
				throw new InvalidOperationException("Добавлены свойства : " + CollectionUtils.GetArrayString(addedProps));
			
			var deletedLinks = Links.Except(other.Links);
			if (deletedLinks.Any())
				throw new InvalidOperationException("Удалены отношения : " + CollectionUtils.GetArrayString(deletedLinks));

			var addedLinks = other.Links.Except(Links);
			if (addedLinks.Any())
				throw new InvalidOperationException("Добавлены отношения : " + CollectionUtils.GetArrayString(addedLinks));
		}

		#endregion

		#region Implementation of IEquatable<DocumentInstance>

		/// <summary>
		/// Indicates whether the current object is equal to another object of the same type.
		/// </summary>
		/// <returns>
		/// true if the current object is equal to the <paramref name="other"/> parameter; otherwise, false.
		/// </returns>
		/// <param name="other">An object to compare with this object.</param>
		public override bool Equals(object obj)
		{
			// Requires the exact runtime type ItemInstance, so an instance of a subclass is never
			// equal through this overload.
			if (obj == null)
				return false;
			if (this == obj)
				return true;
			if (obj.GetType() != typeof(ItemInstance))
				return false;
			return Equals((ItemInstance) obj);
		}

		/// <summary>
		/// The hash depends only on Id, cast to int.
		/// </summary>
		public override int GetHashCode()
		{
			// Не должно быть коллизий у этого метода
			return (int) Id;
		}

		#endregion

		/// <summary>
		/// Builds the reference path from this item down to child. Example: this P with P→A→B gives
		/// "A/B"; child itself gives "."; a child outside the subtree throws ArgumentException.
		/// </summary>
		public string GetChildRefPath(ItemInstance child)
		{
			if (child == this)
				return ".";
			var res = new StringBuilder(child.RefName);
			var par = child._parent;
			while (par != this)
			{
				res.Insert(0, ItemInstance.RefPathDelimiter);
				res.Insert(0, par.RefName);
				par = par._parent;
				if (par == null)
					throw new ArgumentException("Элемент не дочерний для " + this);
			}
			return res.ToString();
		}

		/// <summary>
		/// Example: ("a", "b") gives "a/b"; an empty path returns childName alone, and a null child
		/// name with a non-empty path throws.
		/// </summary>
		public static string CombineRefName(string path, string childName)
		{
			if (String.IsNullOrEmpty(path))
				return childName;
			if (childName == null)
				throw new ArgumentException("Пустое программное имя (родительский элемент - " + path + ")");

			return path + ItemInstance.RefPathDelimiter + childName;
		}

		/// <summary>
		/// Example: ("a", "") gives "a", ("", "b") gives "b", ("a", "b") gives "a.b".
		/// </summary>
		public static string CombineFullName(string path, string childName)
		{
			if (String.IsNullOrEmpty(path))
				return childName;
			if (String.IsNullOrEmpty(childName))
				return path;

			return path + ItemInstance.FullNameDelimiter + childName;
		}

		/// <summary>
		/// Depth-first: by default children are visited before the item, with firstChilds false the
		/// item comes first. Childs loads children as needed.
		/// </summary>
		public void NavigateChilds(Action<ItemInstance> action, bool firstChilds = true, bool allowModifications = false)
		{
			if (!firstChilds)
				action(this);

			// With allowModifications the children are copied first, so the action may add or
			// remove children during the walk.
			foreach (var child in allowModifications ? (IEnumerable<ItemInstance>)Childs.ToArray() : Childs)
				child.NavigateChilds(action, firstChilds, allowModifications);

			if (firstChilds)
				action(this);
		}

		/// <summary>
		/// Never loads anything: items that are not inited are skipped, and children are visited
		/// only when ChildsLoaded is true.
		/// </summary>
		public void NavigateLoadedChilds(Action<ItemInstance> action, bool firstChilds = true)
		{
			if (!Inited)
				return;

			if (!firstChilds)
				action(this);

			if (ChildsLoaded)
			{
				var childs = GetLinksCollection(CommonLinks.Own, LinkDirection.Forward);
				foreach (var child in childs)
				{
					if (child.Inited)
						child.NavigateLoadedChilds(action, firstChilds);
				}
			}

			if (firstChilds)
				action(this);
		}

		/// <summary>
		/// Pre-order; returning false from the action skips that item's whole subtree.
		/// </summary>
		public void NavigateChildsWithCondition(Func<ItemInstance, bool> action)
		{
			if (!action(this))
				return;

			foreach (var child in Childs)
				child.NavigateChildsWithCondition(action);
		}

		/// <summary>
		/// True when child is this item or any descendant of it, walking up from child.
		/// </summary>
		public bool IsChild(ItemInstance child)
		{
			child.EnsureLoaded();
			while (child != null)
			{
				if (this == child)
					return true;

				child = child._parent;
			}
			return false;
		}

		/// <summary>
		/// Walks up from this item, not from child: true if child is reached first, false as soon
		/// as an item of child's type is met first, or when the top is reached.
		/// </summary>
		public bool IsChild(ItemInstance child, TypeBase ParentType)
		{
			child.EnsureLoaded();
			var thisParent = this;
			while (thisParent != null)
			{
				if (thisParent == child)
					return true;

				if (thisParent.ItemType == child.ItemType)
					return false;

				thisParent = thisParent._parent;
			}

			return false;
		}

		/// <summary>
		/// Includes this item itself when it matches; searchDepth 0 means no limit.
		/// </summary>
		public IEnumerable<ItemInstance> GetChildElements(ItemType type, bool strict = false, int searchDepth = 1)
		{
			var res = new List<ItemInstance>();
			GetChildElements(this, ref res, type, strict, searchDepth, 0);
			return res;
		}

		/// <summary>
		/// Определение образа по типу
		/// </summary>
		public IEnumerable<ItemInstance> GetUngrouppedChildElements(ItemType type, bool strict = true)
		{
			// strict defaults to true here, unlike GetChildElements, so only the exact type
			// matches unless asked otherwise.
			if (!strict)
				return UngroupedChilds.Where(item => item.ItemType.Is(type));
			return UngroupedChilds.Where(item => item.ItemType == type);
		}

		private static void GetChildElements(ItemInstance inst, ref List<ItemInstance> list, ItemType type, bool strict, int searchDepth, int currentDepth)
		{
			if (strict)
			{
				if (inst.ItemType == type)
					list.Add(inst);
			}
			else
			{
				if (inst.ItemType.Is(type))
					list.Add(inst);
			}

			// Example with searchDepth 1: this item is checked at depth 0 and its children at
			// depth 1; grandchildren are not reached because 1 is not less than 1.
			if (searchDepth == 0 || (currentDepth < searchDepth))
			{
				foreach (var child in inst.OrderedChilds)
				{
					GetChildElements(child, ref list, type, strict, searchDepth, currentDepth + 1);
				}
			}
		}


		/// <summary>
		/// Climbs past group items to the first non-group item; if the top is reached while still
		/// on a group item, this item is returned.
		/// </summary>
		internal ItemInstance FindGroupParent()
		{
			var item = this;
			while (item.ItemType.Is(CommonItems.GroupItem))
			{
				if (item._parent == null)
					return this;
				item = item._parent;
			}
			return item;
		}

		public ItemInstanceCollection UngroupedChilds
		{
			get { return ManagementService.GetUngroupedChilds(true, CommonItems.GroupItem);}
		}

		/// <summary>
		/// Computed by the management service on every read.
		/// </summary>
		public string UngroupedName
		{
			get { return ItemsManagementService.GetFullUngroupedName(this); }
		}

		public ItemInstance UngroupedParent
		{
			get
			{
				return ItemsManagementService.GetUngroupedParent(this);
			}
		}

		public ItemInstance UngroupedHost
		{
			get
			{
				// Climbs past group items through Parent, which loads each ancestor; null when
				// every item up to the top is a group item.
				var item = this;
				while (item != null && item.ItemType.Is(CommonItems.GroupItem))
					item = item.Parent;
				return item;
			}
		}

		public ItemInstance UngroupedItem
		{
			get
			{
				// Same climb as UngroupedHost but through _parent, loading only this item.
				EnsureLoaded();
				var item = this;
				while (item != null && item.ItemType.Is(CommonItems.GroupItem))
					item = item._parent;
				return item;
			}
		}

		public IEnumerable<ItemInstance> ParentsList
		{
			get
			{
                // Being an iterator, loading happens on the first MoveNext, not when the property
                // is read; this item itself is not yielded.
                EnsureLoaded();
                var instance = _parent;
                while (instance != null)
                {
                    yield return instance;
                    instance = instance._parent;
                }
            }
		}
		public IEnumerable<ItemInstance> ParentsListWithSelf
		{
			get
			{
				// Yields this item first, then each ancestor up to the top.
				EnsureLoaded();
                var instance = this;
                while (instance != null)
                {
                    yield return instance;
                    instance = instance._parent;
                }
            }
		}

		public string FullNameWithId
		{
			get
			{
				return string.Format("'{0}' [Id={1}]", FullName, Id);
			}
		}

		public string FullNameWithIdType
		{
			get
			{
				return string.Format("'{0}' [Id={1} {2}]", FullName, Id, ItemType.TypeName);
			}
		}
		public void ClearCache()
		{
			_propsCache.Clear();
		}

		/// <summary>
		/// Clears this item's display name and property cache, then full names and caches across
		/// the loaded subtree, and notifies DisplayName.
		/// </summary>
		public void ResetDisplayName()
		{
			ClearCache();
			_displayName = null;
			ResetDisplayNameInChilds();
			NotifyPropertyChanged(nameof(DisplayName));
		}

		/// <summary>
		/// Items that are not inited are skipped along with their subtrees, since their names were
		/// never built.
		/// </summary>
		private void ResetDisplayNameInChilds()
		{
			ClearCache();
			_fullName = null;
			NotifyPropertyChanged(nameof(FullName));
			var childs = GetLinksCollection(CommonLinks.Own, LinkDirection.Forward);
			foreach (var child in childs)
			{
				if (child._inited)
					child.ResetDisplayNameInChilds();
			}
		}

		/// <summary>
		/// Устанавливает новое значени тип. При этом не копируются значения свойств,
		/// не относящихся к новому типу документа.
		/// Также не копируются и не создаются реляционные ссылки, в том числе иерархические (Own).
		/// </summary>
		/// <param name="newItemType">Новый тип</param>
		/// <param name="fireProjectEvent"></param>
		/// <param name="isRecordedAction"></param>
		/// <param name="recordedActionContext"></param>
		/// <param name="flags"></param>
		public void ChangeItemType(ItemType newItemType, bool fireProjectEvent = true, bool isRecordedAction = false, ItemInstance recordedActionContext = null, NotifyItemEventFlags flags = NotifyItemEventFlags.None)
		{
			// Runs inside a transaction: BeforeTypeChanged, type switch, service rebinding,
			// project and item notifications, then an all-properties refresh; a throw before
			// Commit leaves the transaction uncommitted.
			using (Transaction tran = ProjectInstance.ActionManager.CreateTransaction(String.Format("Смена типа элемента '{0}' с '{1}' на '{2}'", FullName, ItemType.NameWithDisplayName, newItemType.NameWithDisplayName)))
			{
				InvokeItemChanged(new NotifyItemChangedEventEventArgs(this, NotifyItemChangedAction.BeforeTypeChanged) { IsRecordedAction = isRecordedAction, RecordedActionContext = recordedActionContext, Flags = flags });
				
				var oldType = ItemType;
				TypeBase = newItemType;

				// Existing services described by the new type get the new configuration; the rest
				// are disposed if disposable and removed. The array copy allows removal while
				// iterating.
				foreach (var serv in Services.OfType<ServiceBase>().ToArray())
				{
					var sdef = ItemType.GetServiceDef(serv.GetType());
					if (sdef != null)
					{
						serv.ServiceConfig = (ServiceBaseConfig) sdef.ServiceConfig;
					}
					else
					{
						var dispService = serv as IDisposable;
						dispService?.Dispose();
						Services.RemoveService(serv.GetType());
					}
				}
				foreach (TypeServiceDef sdef in ItemType.ServiceDefs)
				{
					// A service definition counts as present when a service is registered under
					// its first registered type; otherwise it is loaded now.
					if (Services.GetService(sdef.RegisterTypes[0]) == null)
					{
						LoadServiceDef(sdef);
					}
				}

				if (fireProjectEvent)
					ProjectInstance.InvokeProjectChanged(new NotifyProjectItemTypeChangeEventArgs(NotifyProjectChangeAction.ItemTypeChanged, this, oldType));
				var args = new NotifyItemTypeChangedEventEventArgs(this, oldType){ IsRecordedAction = isRecordedAction, RecordedActionContext = recordedActionContext, Flags = flags };
				InvokeItemChanged(args);
				_parent?.InvokeChildItemChanged(args);

				// Only this item and its loaded descendants are refreshed; each gets an
				// all-properties change, which clears caches and refreshes bindings.
				GetAllChilds(true, true).Each(item => item.OnPropertyChanged(null, null, null, true));
				
				tran.Commit();
			}
		}

		/// <summary>
		/// Resolves a '.'-separated display-name path with ordinal, case-sensitive comparison.
		/// Example: "A.B" finds child A and then A's child B; "." returns this item.
		/// </summary>
		public ItemInstance FindChildByFullDisplayName(string displayName)
		{
			if (displayName == ".")
				return this;

			int pos = displayName.IndexOf(".", StringComparison.Ordinal);
			var thisChildName = pos < 0 ? displayName : displayName.Substring(0, pos);

			var child = Childs.FirstOrDefault(instance => string.Compare(instance.DisplayName, thisChildName, StringComparison.Ordinal) == 0);

			if (child == null)
				return null;
			if (pos >= 0)
				return child.FindChildByFullDisplayName(displayName.Substring(pos + 1));
			return child;
		}

		/// <summary>
		/// Returns item1 when item2 is in its subtree, otherwise the nearest ancestor of item1 that
		/// contains item2; items in different trees throw InvalidOperationException. Example:
		/// siblings A and B under P give P.
		/// </summary>
		public static ItemInstance GetCommonParent(ItemInstance item1, ItemInstance item2)
		{
			if (item1.IsChild(item2))
				return item1;

			foreach (var tmp in item1.ParentsList)
			{
				if (tmp.IsChild(item2))
					return tmp;
			}

			throw new InvalidOperationException();
		}

		/// <summary>
		/// Builds a path from this item to target: target's names up to the common ancestor,
		/// prefixed by one ".." per level between this item and that ancestor. Example: source
		/// P/A/X and target P/B/Y give "../../B.Y" with display names or "../../B/Y" with reference
		/// names.
		/// </summary>
		public string GetRelativePath(ItemInstance target, bool useDisplayName = true)
		{
			var source = this;

				var result = new StringBuilder();
				var searchable = source; //из какого элемента ведется отчсчет
				var searchableParentWithSameType = ItemInstance.GetCommonParent(source, target);

				// When the common ancestor is the project root, the absolute FullName or
				// FullRefName of the target is returned instead.
				if(searchableParentWithSameType == ProjectInstance.RootItem)
				{
					if(!useDisplayName)
						return target.FullRefName;
					return target.FullName;
				}

				//Строка ../tableitem/rows
				while (target != searchableParentWithSameType)
				{
					if (useDisplayName)
					{
						if(result.Length > 0)
							result.Insert(0, FullNameDelimiter);
						result.Insert(0, target.DisplayName);
					}
					else
					{
						if (result.Length > 0)
							result.Insert(0, RefPathDelimiter);
						result.Insert(0, target.RefName);
					}
					target = target.Parent;
				}
				// The ".." segments are always joined with the reference separator, even when
				// display names are used for the target part.
				while (searchable != searchableParentWithSameType)
				{
					if(result.Length > 0)
						result.Insert(0, RefPathDelimiter);
					result.Insert(0, RefPathParentLink);
					searchable = searchable.Parent;
				}

				return result.ToString();
		}

		public string FullRefName
		{
			get
			{
				// A direct child of the root is given the delimiter followed by its own name.
				if (Parent == ProjectInstance.RootItem)
					return RefPathDelimiter + RefName;

				// Every item that has a parent contributes "/" and its RefName, so the root itself
				// contributes nothing. Example: root→A→B gives "/A/B", and the root alone gives
				// "".
				var cur = this;
				var result = new StringBuilder();
				while (cur.Parent != null)
				{
					result.Insert(0, RefPathDelimiter + cur.RefName);
					cur = cur._parent;
				}
				return result.ToString();
			}
		}

		/// <summary>
		/// Filled only by LoadServices, so it is null for an item that was never loaded.
		/// </summary>
		public InheritorItemService InheritorService => _inheritorService;


		private ThemeService _themeService;

		public ThemeService ThemeService
		{
			// Cached once found; while the lookup returns null it is repeated on every access.
			get { return _themeService ?? (_themeService = GetService<ThemeService>()); }
		}


		/// <summary>
		/// Unpacks the recording details from an existing notification and passes them to the main
		/// overload.
		/// </summary>
		public void OnPropertyChanged(PropertyType propertyType, object oldValue, object newValue, NotifyItemEventEventArgs notifyEvent)
		{
			OnPropertyChanged(propertyType, oldValue, newValue, notifyEvent.IsRecordedAction, notifyEvent.RecordedActionContext, null, notifyEvent.RecordedActionContextItems);
		}

		public bool HasFeauture(string feauture)
		{
			var value = this.GetBoxedPropertyValue("Feauture." + feauture, true);
			// Only an explicit false stored as "Feauture.<name>" turns a feature off; any other
			// value, including true or no value, defers to the project's management service.
			if (Equals(value, false))
				return false;

			var result = ProjectInstance.ManagementService.HasFeauture(feauture);
			return result;
		}


		/// <summary>
		/// An Id of 0, such as that of the NotDefined placeholder, counts as not valid.
		/// </summary>
		public bool IsValid => Id != 0;

		/// <summary>
		/// Counts ancestors, loading each one through Parent: the root gives 0 and its direct
		/// children give 1.
		/// </summary>
		public int Depth
		{
			get
			{
				int depth = 0;
				var p = Parent;
				while(p != null)
				{
					p = p.Parent;
					depth++;
				}

				return depth;
			}
		}
		/// <summary>
		/// Global switch for every instance: when false, GetPropertyValue neither reads nor writes
		/// _propsCache.
		/// </summary>
		public static bool UsePropertyCache = true;

		/// <summary>
		/// Shared zero-length array.
		/// </summary>
		public static readonly ItemInstance[] EmptyList = new ItemInstance[0];
		/// <summary>
		/// One cached answer of GetPropertyValue: its value, the item it came from and its weight;
		/// a null SourceItem means the entry is never invalidated by disposal.
		/// </summary>
		struct CacheItem
		{
			public object Value;
			public ItemInstance SourceItem;
			public int Weight;

			public override string ToString()
			{
				// Shows the source item's full name with Id and type when there is one, otherwise
				// the value alone or "<null>".
				if (SourceItem != null)
					return string.Format("{0} ({1})", Value, SourceItem.FullNameWithIdType);
				else
				{
					if (Value == null)
						return "<null>";
					else
						return Value.ToString();
				}
			}
		}
	}
}
