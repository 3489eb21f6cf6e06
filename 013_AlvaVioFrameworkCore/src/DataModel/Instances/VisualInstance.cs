/*
 * Binds a visual element to an optional data item and an optional original context item. Their
 * change notifications are forwarded as the element's own ItemChanged. The element disposes itself
 * when the item is unloaded and unbinds the item when it is deleted. Visual elements form a parent
 * chain, which drives read-only inheritance, service lookup (own services, then the ancestors,
 * then the bound item) and upward type searches. The static factory builds an instance from a
 * visual type. It either places the instance in the parent's visual container or queues it there
 * for disposal, and it can attach a target through the creator service. Registration and
 * unregistration go to the system MemoryService.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Library;
using AlvaVio.Library.Extensions;

namespace AlvaVio.Framework.Core.DataModel.Instances
{
	/// <summary>
	/// Carries the previous and the new bound item when a visual instance's ItemInstance changes.
	/// Disposed items arrive here as null.
	/// </summary>
	public class NotifyItemInstanceChangedEventArgs : EventArgs
	{
		public NotifyItemInstanceChangedEventArgs(ItemInstance oldValue, ItemInstance newValue)
		{
			OldValue = oldValue;
			NewValue = newValue;
		}

		public ItemInstance OldValue { get; private set; }
		public ItemInstance NewValue { get; private set; }
	}

	public class VisualInstance : InstanceBase
	{
		public static long LastId = 0;

		private long _id;
		private bool _isReadonly;
		private ItemInstance _itemInstance;
		private ItemInstance _originalContextItem;
		private FastSmartWeakEvent<NotifyVisualItemChangedEventHandler> _itemChanged;
		private FastSmartWeakEvent<NotifyItemInstanceChangedEventHandler> _instanceChanged;
		/// <summary>
		/// When true, Dispose only clears the bound item and returns, leaving the instance and its
		/// event lists in place.
		/// </summary>
		public bool IsUndisposableInstance = false;

		public long ID
		{
			// An explicit non-zero id wins. Otherwise it is the bound item's id, or the hash of
			// the visual type name when no item is bound. Setting ID to 0 restores the derived
			// value, and unbound instances of one type share it.
			get { return _id != 0 ? _id : (ItemInstance != null ? ItemInstance.Id : VisualType.TypeName.GetHashCode()); }
			set { _id = value; }
		}

		private VisualInstance _parent;

		//дополнительные данные-описание для визуального объекта
		private string _context;

		public string Context
		{
			get { return _context; }
			set
			{
				_context = value;
				NotifyPropertyChanged("Context");
				// Context feeds CheckReadonly, so IsReadonly listeners are told as well.
				NotifyPropertyChanged("IsReadonly");
			}
		}

		public bool IsReadonly
		{
			// Setting false cannot clear read-only state that comes from Context, an original
			// context item or an ancestor.
			get { return CheckReadonly(this); }
			set
			{
				_isReadonly = value;
				NotifyPropertyChanged("IsReadonly");
			}
		}

		/// <summary>
		/// An instance is read-only if its flag is set, a context string is present or an original
		/// context item is bound, on itself or on any ancestor. For example, a child whose
		/// grandparent has a non-empty Context is read-only. A null instance ends the walk with
		/// false.
		/// </summary>
		public static bool CheckReadonly(VisualInstance visInst)
		{
			if (visInst == null) return false;
			if (visInst._isReadonly || !string.IsNullOrEmpty(visInst.Context) || visInst._originalContextItem != null)
				return true;
			return CheckReadonly(visInst.Parent);
		}

		public ItemInstance ItemInstance
		{
			get { return _itemInstance; }
			set
			{
				// Unsubscribe from the old item before the swap so that its later changes no
				// longer reach this instance.
				if (_itemInstance != null)
					_itemInstance.ItemChanged -= _itemInstance_ItemChanged;

				ItemInstance old = _itemInstance;
				// Disposed items count as null on both sides, and a disposed VisualInstance never
				// binds a new item. For example, replacing a disposed item with null raises no
				// InstanceChanged, because both sides compare as null.
				if (old != null && old.Disposed) old = null;
				if (value == null || value.Disposed || Disposed) value = null;
				_itemInstance = value;

				if (_itemInstance != null)
					_itemInstance.ItemChanged += _itemInstance_ItemChanged;

				// InstanceChanged fires only on a real reference change, but the property
				// notifications below fire on every assignment.
				if (!ReferenceEquals(old, value))
					InvokeInstanceChanged(new NotifyItemInstanceChangedEventArgs(old, value));

				NotifyPropertyChanged("ItemInstance");
				NotifyPropertyChanged("IsVirtual");
			}
		}

		public ItemInstance OriginalContextItem
		{
			get { return _originalContextItem; }
			set
			{
				// Follows the same rules as ItemInstance but raises no InstanceChanged. IsReadonly
				// is notified because a bound original context item makes the instance read-only.
				if (_originalContextItem != null)
					_originalContextItem.ItemChanged -= _originalContextItem_ItemChanged;

				ItemInstance old = _originalContextItem;
				if (old != null && old.Disposed) old = null;
				if (value == null || value.Disposed || Disposed) value = null;
				_originalContextItem = value;

				if (_originalContextItem != null)
					_originalContextItem.ItemChanged += _originalContextItem_ItemChanged;

				NotifyPropertyChanged("OriginalContextItem");
				NotifyPropertyChanged("IsReadonly");
			}
		}

		public event NotifyVisualItemChangedEventHandler ItemChanged
		{
			add
			{
				// The handler list is created on the first subscription. Removing a handler before
				// any add does nothing.
				if (_itemChanged == null)
					_itemChanged = new FastSmartWeakEvent<NotifyVisualItemChangedEventHandler>();

				_itemChanged.Add(value);
			}
			remove
			{
				if (_itemChanged != null)
					_itemChanged.Remove(value);
			}
		}

		public event NotifyItemInstanceChangedEventHandler InstanceChanged
		{
			add
			{
				if (_instanceChanged == null)
					_instanceChanged = new FastSmartWeakEvent<NotifyItemInstanceChangedEventHandler>();

				_instanceChanged.Add(value);
			}
			remove
			{
				if (_instanceChanged != null)
					_instanceChanged.Remove(value);
			}
		}

		public void InvokeInstanceChanged(NotifyItemInstanceChangedEventArgs args)
		{
			CheckNotDisposed(true);
			if (_instanceChanged != null)
				_instanceChanged.Raise(this, args);
		}

		/// <summary>
		/// The item's change is re-raised before the element reacts, so subscribers see Unload or
		/// Delete while the binding is still in place.
		/// </summary>
		private void _itemInstance_ItemChanged(object sender, NotifyItemChangedEventEventArgs e)
		{
			if (_itemChanged != null)
				_itemChanged.Raise(this, new NotifyVisualItemChangedEventEventArgs(this, e.Action));

			// Unloading the item disposes the whole visual instance. Deleting only unbinds it,
			// which also raises InstanceChanged with a null new value.
			if (e.Action == NotifyItemChangedAction.Unload)
				Dispose();

			if (e.Action == NotifyItemChangedAction.Delete)
				ItemInstance = null;
		}

		/// <summary>
		/// Changes to the original context item are only forwarded; they never dispose or unbind
		/// anything.
		/// </summary>
		private void _originalContextItem_ItemChanged(object sender, NotifyItemChangedEventEventArgs e)
		{
			if (_itemChanged != null)
				_itemChanged.Raise(this, new NotifyVisualItemChangedEventEventArgs(this, e.Action));
		}

		public ProjectInstance ProjectInstance
		{
			get
			{
				// The project comes from the bound item first, otherwise from the nearest ancestor
				// that can supply one. It is null when the whole chain is unbound.
				if (ItemInstance != null)
					return ItemInstance.ProjectInstance;

				return Parent != null ? Parent.ProjectInstance : null;
			}
		}

		#region InstanceBase

		public override void RegisterMethod()
		{
			// If MemoryService is absent, registration is skipped without error.
			var svc = SystemServices.Instance.GetService<MemoryService>();
			if (svc != null)
				svc.RegisterVisualInstance(this);
		}

		public override void UnregisterMethod()
		{
			var svc = SystemServices.Instance.GetService<MemoryService>();
			if (svc != null)
				svc.UnregisterVisualInstance(this);
		}

		#endregion InstanceBase

		#region Hierarchical

		public VisualInstance Parent
		{
			get { return _parent; }
			set
			{
				_parent = value;
				NotifyPropertyChanged("Parent");
			}
		}

		public VisualType VisualType
		{
			// The cast throws InvalidCastException if TypeBase is not a VisualType.
			get { return (VisualType)TypeBase; }
		}

		public VisualCreatorService VisualCreator
		{
			get { return GetService<VisualCreatorService>(); }
		}

		public VisualContainerService VisualContainer
		{
			get { return GetService<VisualContainerService>(); }
		}

		/// <summary>
		/// Lookup order: own services (skipped when testThis is false or the instance is disposed),
		/// then ancestors with their own check on, then the bound item using the caller's testThis.
		/// Because each ancestor also falls back to its own item, a parent's item is searched
		/// before this instance's item.
		/// </summary>
		public override T FindService<T>(bool testThis)
		{
			T svc;

			if (testThis && !Disposed)
			{
				svc = GetService<T>();
				if (svc != null)
					return svc;
			}

			if (Parent != null)
			{
				svc = Parent.FindService<T>(true);
				if (svc != null)
					return svc;
			}

			if (ItemInstance != null)
				return ItemInstance.FindService<T>(testThis);

			return default(T);
		}

		/// <summary>
		/// Uses the same order as the generic overload, for a type known only at runtime.
		/// </summary>
		public override object FindService(Type type, bool testThis)
		{
			object service;

			if (testThis && !Disposed)
			{
				service = GetService(type);
				if (service != null)
					return service;
			}

			if (Parent != null)
			{
				service = Parent.FindService(type, true);
				if (service != null)
					return service;
			}
			return ItemInstance != null ? ItemInstance.FindService(type, testThis) : null;
		}

		/// <summary>
		/// Only "FindService" is recognised. It resolves the type name through TypesManager and
		/// returns null for any other function, or when the service found is not a ServiceBase.
		/// </summary>
		public ServiceBase this[string function, string parametr1]
		{
			get
			{
				if (function == "FindService")
				{
					Type t = TypesManager.Instance.ResolveType(parametr1);
					return FindService(t, true) as ServiceBase;
				}
				return null;
			}
		}

		/// <summary>
		/// Returns the instance that owns service T: this one or an ancestor. Unlike FindService it
		/// never reports the bound item, so it gives null when only this instance's item has the
		/// service.
		/// </summary>
		public override InstanceBase FindServiceElement<T>(bool testThis)
		{
			T svc;

			if (testThis && !Disposed)
			{
				svc = GetService<T>();
				if (svc != null)
					return this;
			}

			if (Parent != null)
			{
				// Returns the element up the parent chain that owns the service, or the direct
				// parent when the service came from its item.
				svc = Parent.FindService<T>(true);
				if (svc != null)
					return Parent.FindServiceElement<T>(true) ?? Parent;
			}

			return null;
		}

		/// <summary>
		/// Walks up from this instance. Non-strict mode stops at the first instance whose item type
		/// Is the given type, or at the first one with no bound item, which it returns. Strict mode
		/// skips unbound instances and needs an exact type match. Both give null past the root.
		/// </summary>
		public VisualInstance FindParent(ItemType type, bool strictCompare)
		{
			VisualInstance obj = this;

			if (!strictCompare)
				while (obj != null && obj.ItemInstance != null && !obj.ItemInstance.ItemType.Is(type))
					obj = obj.Parent;

			else while (obj != null && (obj.ItemInstance == null || obj.ItemInstance.ItemType != type))
				obj = obj.Parent;

			return obj;
		}

		/// <summary>
		/// The same walk on the visual type: non-strict mode uses Is, and strict mode stops only
		/// where the type compares equal.
		/// </summary>
		public VisualInstance FindParent(VisualType type, bool strictCompare)
		{
			VisualInstance obj = this;
			if (!strictCompare)
				while (obj != null && !obj.VisualType.Is(type))
					obj = obj.Parent;

			else while (obj != null && obj.VisualType != type)
				obj = obj.Parent;

			return obj;
		}

		#endregion

		//Типизированный текст
		public static VisualInstance CreateVisualInstanceByType(object target, string VisualType,
			VisualInstance Parent, ItemInstance instance, bool AddToContainer, bool addalways, string Context, bool needDispose = true)
		{
			// Resolves the visual type by name through TypesManager and passes every other
			// argument through unchanged.
			return CreateVisualInstanceByType(target, TypesManager.Instance.GetVisualType(VisualType), Parent, instance, AddToContainer, addalways, Context, needDispose);
		}

		//Типизированный объект
		public static VisualInstance CreateVisualInstanceByType(object target, VisualType type,
			VisualInstance parent, ItemInstance instance, bool addToContainer, bool addalways, string Context, bool needDispose = true)
		{
			try
			{
				// A disposed parent or an unknown type yields null instead of an instance.
				if (parent != null && parent.Disposed)
					return null;

				if (type == null)
					return null;

				// The type builds the instance wired to the parent and the item. Context is set
				// afterwards, and a non-empty Context makes the instance read-only.
				var outInstance = (VisualInstance)type.CreateInstance(parent, instance);
				outInstance.Context = Context;

				bool insertedInContainer = false;

				if (addToContainer)
				{
					// Normal insertion needs a parent container and a bound item. addalways
					// inserts even an unbound instance.
					if (parent != null && parent.VisualContainer != null && outInstance.ItemInstance != null)
					{
						parent.VisualContainer.AddChild(outInstance);
						insertedInContainer = true;
					}
					else
						if (addalways)
						{
							parent.VisualContainer.AddChild(outInstance);
							insertedInContainer = true;
						}
				}

				// An instance left outside the container goes to the container's ToDispose list
				// when needDispose is set. Without a parent container it is added to no list here.
				if (!insertedInContainer)
				{
					if (needDispose && parent != null && parent.VisualContainer != null)
						parent.VisualContainer.ToDispose.Add(outInstance);
				}

				// A target needs a VisualCreatorService found for the instance. Without one the
				// result is null, even though the instance may already sit in the container.
				if (target != null)
				{
					var context = outInstance.VisualCreator;
					if (context == null)
						return null;
					context.SetVisualElement(target);
				}

				return outInstance;
			}
			catch (Exception e)
			{
				// Any exception is logged with the type, the parent and the item, and becomes a
				// null result.
				TimedTrace.WriteException(true, e,
					string.Format("Добавление типа {0} в родителя {1}. Добавляемый ItemInstance = {2}",
						type, parent, instance));
				return null;
			}
		}

		#region Overrides of Object

		public override string ToString()
		{
			string postfix = "";

			if (ItemInstance != null)
			{
				postfix = " (Контекст данных: " + ItemInstance.FullName + ")";
			}

			// For example, a type shown as "Panel" bound to an item named "A.B" gives "Panel
			// (Контекст данных: A.B)".
			return VisualType.DisplayName + postfix;
		}

		public string GetStringId()
		{
			string stringId = VisualType.DisplayName;

			if (ItemInstance != null)
			{
				// Gives the display name, a colon and the item id, for example "Panel:42". An
				// unbound instance gets the display name only.
				stringId += ":" + ItemInstance.Id;
			}

			return stringId;
		}

		public override void Dispose()
		{
			try
			{
				// The flag is read first. Clearing ItemInstance unsubscribes from the item and can
				// raise InstanceChanged even when the undisposable check then returns.
				bool undisposable = IsUndisposableInstance;
				ItemInstance = null;

				if (undisposable)
					return;

				if (!_disposed)
				{
					if (_itemInstance != null)
						_itemInstance.ItemChanged -= _itemInstance_ItemChanged;

					if (_originalContextItem != null)
						_originalContextItem.ItemChanged -= _originalContextItem_ItemChanged;

					// Subscribers get a final Unload notice before both handler lists are dropped.
					if (_itemChanged != null)
						_itemChanged.Raise(this, new NotifyVisualItemChangedEventEventArgs(this, NotifyItemChangedAction.Unload));

					_itemChanged = null;
					_instanceChanged = null;

					_itemInstance = null;

					if (!_disposed || SharpConditions.AllowOyyRecursiveDispose)
						base.Dispose();
				}
			}
			catch (Exception e)
			{
				// Failures during disposal are logged and swallowed, so Dispose does not throw.
				TimedTrace.WriteException(e);
			}
		}

		#endregion

		//клиетский поиск по относительному пути
		public VisualInstance FindChildByRefName(string refName)
		{
			// Resolves a slash-separated path of item RefNames segment by segment, and ".." steps
			// to the item's parent. Each item found is mapped to its visual through this
			// container. For example, "../B" reaches the parent item's visual, then that visual's
			// child with RefName "B". An empty path returns this instance.
			if (string.IsNullOrEmpty(refName))
				return this;

			int slashIndex = refName.IndexOf('/');

			string thisChildName = slashIndex < 0 ? refName : refName.Substring(0, slashIndex);

			if (ItemInstance == null)
				return null;

			// RefNames are compared ordinally, so case must match, and the first matching child
			// wins.
			ItemInstance item = thisChildName == ".."
				? ItemInstance.Parent
				: ItemInstance.Childs.FirstOrDefault(instance =>
					String.Compare(instance.RefName, thisChildName, StringComparison.Ordinal) == 0);

			if (item == null)
				return null;

			// The visual is looked up by item in this instance's container, including for "..".
			VisualInstance vis = VisualContainer[item];

			if (slashIndex < 0)
				return vis;

			return vis.FindChildByRefName(refName.Substring(slashIndex + 1));
		}

		/// <summary>
		/// Collects the items of the visuals held directly in this container, each with its whole
		/// item subtree. The instance's own item is not included. Returns an empty list when there
		/// is no container.
		/// </summary>
		public static List<ItemInstance> GetAllChilds(VisualInstance visualInstance)
		{
			List<ItemInstance> itemInstances = new List<ItemInstance>();
			VisualContainerService tmp = visualInstance.VisualContainer;

			if (tmp == null)
				return itemInstances;

			foreach (var pair in tmp.Childs)
			{
				if (pair.Value.ItemInstance != null)
				{
					itemInstances.AddRange(GetAllChilds(pair.Value.ItemInstance));
				}
			}

			return itemInstances;
		}

		public bool IsVirtual
		{
			get { return ItemInstance is VirtualItemInstance; }
		}

		/// <summary>
		/// Depth-first, parent before children, following OrderedChilds. For example, A with
		/// children B and C gives A, then B and B's subtree, then C.
		/// </summary>
		public static List<ItemInstance> GetAllChilds(ItemInstance instance)
		{
			List<ItemInstance> itemInstances = new List<ItemInstance> { instance };

			foreach (var ii in instance.OrderedChilds)
			{
				itemInstances.AddRange(GetAllChilds(ii));
			}

			return itemInstances;
		}

		public IEnumerable<VisualInstance> ParentsList
		{
			get
			{
				// Lazily yields ancestors from the direct parent up to the root, excluding this
				// instance. Each _parent is read as the walk goes.
				VisualInstance parent = _parent;

				while (parent != null)
				{
					yield return parent;
					parent = parent._parent;
				}
			}
		}
	}
}
