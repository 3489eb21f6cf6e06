/*
 * Makes an item inherit property values and child items from an ancestor item reached through the
 * configured LinkToAncestor link. Property requests for the item and its children are answered
 * from the ancestor's child with the same RefName, weighed against values already offered. When
 * the ancestor link is added, or the item loads, UpdateChilds copies missing ancestor children
 * into the inheritor and rebuilds their links. When the link is removed, it deletes copies that
 * carry no own changes. The InUpdate flag is shared across the parent chain so that child-link
 * events raised by these copies are not handled again while a sync is running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement;
using AlvaVio.Framework.Core.Services.Item.LinksManagement;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Project.Clipboard;
using AlvaVio.Framework.Core.Services.Project.LongOperations;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.Core.Services.System;

namespace AlvaVio.Framework.Core.Services.Item.Inheritance {
	
	
		
		
	[ServiceDefinition(typeof(InheritorItemServiceConfig), LoadOrder = 25)]
	[global::System.ComponentModel.DisplayName("Наследник")]
	public class InheritorItemService : ItemService {
		/// <summary>
		/// Weight given to values supplied by this service; a request that already holds a higher
		/// weight is left alone.
		/// </summary>
		public const int ValueWeight = 100;
		/// <summary>
		/// Lower weight used only for the inheritor's own DisplayName, so the instance name yields
		/// to almost any other source.
		/// </summary>
		private const int ItemDisplayNameValueWeight = 10;
		private const string ServiceName = "InheritorItemService";
		
		/// <summary>
		/// True while DoUpdate runs; the child-link handler checks it on this service and on every
		/// parent's service to ignore the links created by the copy itself.
		/// </summary>
		private bool _inUpdate;
		
			
		public InheritorItemServiceConfig Config {
			get {
				return 
					((InheritorItemServiceConfig)(this.ServiceConfig));
			}
		}

		/// <summary>
		/// Null when no config is attached; most handlers are only subscribed when this is
		/// non-null.
		/// </summary>
		public LinkType LinkToAncestor {
			get {
				
					
				if ((this.Config != null)) {
					return this.Config.LinkToAncestor;
				}
					
				return null;
			}
		}

		/// <summary>
		/// Falls back to a one-element array of the item's own type when the config names no types.
		/// </summary>
		public ItemType[] AncestorTypes {
			get {
				
					
				if (((this.Config != null) 
							&& (this.Config.AncestorTypes != null))) {
					return this.Config.AncestorTypes;
				}
					
				return new ItemType[] {
						this.ItemInstance.ItemType};
			}
		}
		
		/// <summary>
		/// Returns only the first item reached over the link, or null when no link type is
		/// configured or nothing is linked.
		/// </summary>
		public ItemInstance Ancestor {
			get {
				LinkType linkToAncestor = this.LinkToAncestor;
				if (linkToAncestor == null)
				{
					return null;
				}
			
				return this.ItemInstance.FollowLink(linkToAncestor)
					.FirstOrDefault();			
			}
			// Sets the link in the Forward direction through LinksManagementService, which fires
			// the link events that the handlers below react to.
			set {
				this.ItemInstance.GetService<LinksManagementService>().SetLink(
					this.LinkToAncestor, value, LinkDirection.Forward);
			}
		}
		
		public bool InUpdate {
			get {
					
				return _inUpdate;
			}
			set {
					
				_inUpdate = value;
			}
		}
			
		/// <summary>
		/// Own-property requests are routed to the same handler as child requests, but only when
		/// InheritProperties is set. Child-item tracking is subscribed unless InheritChildItems is
		/// a constant false, because a non-constant value is evaluated per item at event time.
		/// </summary>
		protected override void OnInstanceAttached() {
			
				
			base.OnInstanceAttached();
				
			if ((this.LinkToAncestor != null)) {
				if (Config.InheritProperties) {
					_itemInstance.PropertyRequested += ItemInstance_ChildPropertyRequested;
				}
				this.ItemInstance.ChildPropertyRequested += this.ItemInstance_ChildPropertyRequested;
				this.ItemInstance.ItemLinkChanged += this.ItemInstance_ItemLinkChanged;
				this.ItemInstance.ItemChanged += this.ItemInstance_ItemChanged;
			}
				
			if ((((this.Config.InheritChildItems != null) 
						&& !this.Config.InheritChildItems.IsConstValue(false)))) {
				this.ItemInstance.ChildItemLinkChanged += this.ItemInstance_ChildItemLinkChanged;
			}
		}
		
		/// <summary>
		/// Reacts when an item gains an owner inside this inheritor and fills it with the children
		/// of the matching ancestor child.
		/// </summary>
		private void ItemInstance_ChildItemLinkChanged(ItemInstance sender, NotifyItemLinkChangedEventEventArgs e) {
			
				
			if (this.InUpdate) {
				return;
			}
				
			if (!this.InheritChildItems) {
				return;
			}
				
			// Any inheritor up the parent chain that is mid-update means this link came from a
			// copy it is making, so it is skipped.
			for (ItemInstance hostItem = _itemInstance.Parent;
							hostItem != null;
							hostItem = hostItem.Parent) {
				var inheritorService = hostItem.GetService<InheritorItemService>();
				if (inheritorService != null && inheritorService.InUpdate) {
					return;
				}
			}
				
			// Only a live, non-recorded addition of an Own link seen from the child side triggers
			// a sync; replayed actions already carry their children.
			if ((!e.IsRecordedAction 
						&& (e.Action == NotifyItemLinkChangedAction.AddLink
							&& (e.LinkType == CommonLinks.Own
							&& e.Direction == LinkDirection.Backward)))) {
				var ancestor = this.Ancestor;
				if (ancestor == null)
				{
					return; 
				}
				var hostAncestorChild = this.FindAncestorChild(
						this._itemInstance, ancestor, e.Item);
				if ((hostAncestorChild != null)) {
					this.DoUpdate(e.Item, hostAncestorChild, true, ancestor);
				}
			}
		}
		
		/// <summary>
		/// The flag is cleared in finally so that an exception during copying cannot leave
		/// child-link handling switched off. Nothing happens unless InheritChildItems evaluates to
		/// true.
		/// </summary>
		private void DoUpdate(ItemInstance inheritor, ItemInstance ancestor, bool addLink, ItemInstance ancestorHost = null) {
			
				
			try {
				this.InUpdate = true;
					
				if (this.InheritChildItems) {
					// A fresh map per update lets UpdateLinks redirect links between copied items
					// to their new counterparts.
					UpdateChilds(ancestorHost ?? ancestor, inheritor, ancestor, inheritor, addLink, mapSourceToTarget: new Dictionary<ItemInstance, ItemInstance>());
				}
			}
			finally {
				this.InUpdate = false;
			}
		}
		
		/// <summary>
		/// Any load except one caused by an update resyncs children, so an ancestor changed while
		/// the item was not loaded is picked up.
		/// </summary>
		private void ItemInstance_ItemChanged(ItemInstance sender, NotifyItemChangedEventEventArgs e) {
			
				
			if ((e.Action == NotifyItemChangedAction.Load)) {
				NotifyLoadItemReason reason = ((NotifyLoadItemChangedEventEventArgs)(e)).Reason;
				if ((reason != NotifyLoadItemReason.Update 
							&& this.Ancestor != null)) {
					this.DoUpdate(this._itemInstance, this.Ancestor, addLink: true);
				}
			}
		}
		
		/// <summary>
		/// Walks the ancestor's ordered children and pairs each with the inheritor child of the
		/// same RefName. In add mode it inserts missing copies and refreshes links, and it returns
		/// false in every case because the final scan runs only in remove mode. In remove mode it
		/// returns true when the inheritor subtree holds a child with no ancestor counterpart. Such
		/// a subtree is kept; an unchanged one is deleted.
		/// </summary>
		public static bool UpdateChilds(ItemInstance ancestorHost, ItemInstance inheritorHost, ItemInstance ancestorParent, ItemInstance inheritorParent, bool addLink, Dictionary<ItemInstance, ItemInstance> mapSourceToTarget) {
			
				
			bool hasChange = false;
				
			HashSet<ItemInstance> inheritorChildsHit = new HashSet<ItemInstance>();
			var inheritRules = inheritorParent.ManagementService.InheritRules;
			
			foreach (ItemInstance ancestorChild in ancestorParent.OrderedChilds) {
					
				// Only loaded children are matched, so an unloaded inheritor child counts as
				// missing.
				ItemInstance inheritorChild = ancestorParent.FindSameChildByRefName(inheritorParent, ancestorChild, onlyLoaded: true);
				// A child is copied when its inheritable rule is not False and either the inherit
				// rules ask for it or its subtype is "Resource". An ancestor child that fails
				// these tests and has no match is skipped.
				if (addLink && 
					inheritorChild == null && 
					ancestorChild.ManagementService.IsInheritableChild != ChildItemDef.InheritableRule.False &&
					(AncestorItemService.NeedInheritChild(inheritRules, inheritorParent, ancestorChild) ||
					 ancestorChild.SubTypeName == "Resource")) {
					
					InsertChildCopy(ancestorHost, inheritorHost, inheritorParent, ancestorChild, mapSourceToTarget);
				} else if (inheritorChild != null) {
					inheritorChildsHit.Add(inheritorChild);
						
					if (addLink) {
						UpdateLinks(ancestorHost, inheritorHost, ancestorChild, mapSourceToTarget, true, inheritorChild);
					}
					var hasChangeChild = UpdateChilds(ancestorHost, inheritorHost, ancestorChild, inheritorChild, addLink, mapSourceToTarget);
					// Deletion applies only to children marked inheritable True. Even a changed
					// subtree is removed when its default filter has a fixed children list.
					if (!addLink 
							&& ancestorChild.ManagementService.IsInheritableChild == ChildItemDef.InheritableRule.True) {
						if (!hasChangeChild || inheritorChild.ManagementService.Config.DefaultFilter?.FixedChildsList == true) {
							if (!inheritorChild.DeletingItem) {
								inheritorChild.ManagementService.Delete(false);
							}
						}
					}
					if (hasChangeChild) {
						hasChange = true;
					}
				}
			}
				
			// Skipped once a change is known, since one extra child already decides the result.
			if ((!addLink && !hasChange)) {
				foreach (var inheritorChild in inheritorParent.Childs) {
					if (!inheritorChildsHit.Contains(inheritorChild)) {
						var ancestorOwnChild = inheritorParent.FindSameChildByRefName(
								ancestorParent, inheritorChild, onlyLoaded: true);
						if ((ancestorOwnChild == null)) {
							hasChange = true;
							break;
						}
					}
				}
			}
				
			return hasChange;
		}
		
		/// <summary>
		/// Handles only events on the ancestor link in the Backward direction.
		/// </summary>
		private void ItemInstance_ItemLinkChanged(ItemInstance sender, NotifyItemLinkChangedEventEventArgs e) {
			
				
			if (((e.LinkType == this.LinkToAncestor) 
						&& e.Direction == LinkDirection.Backward)) {
					
				// A non-recorded attempt to add the link is cancelled before it happens when the
				// inheritance would be rejected by CanInheritOrInsertCopy.
				if (((e.Action == NotifyItemLinkChangedAction.AddingLink) 
							&& !e.IsRecordedAction)) {
						
					if (!CanInheritOrInsertCopy(this._itemInstance, e.OtherItem)) {
						e.Cancel = true;
						return;
					}
				}
				else if ((e.Action == NotifyItemLinkChangedAction.AddLink)) {
						
					if ((!e.IsRecordedAction)) {
							
						// When the ancestor's type matches a transitive entry, children are first
						// taken from the item found along its path, then from the ancestor itself.
						var ancestor = Ancestor;
							
						var transitiveAncestorTypes = this.Config.TransitiveAncestorTypes;
							
						var transitiveAncestorType = transitiveAncestorTypes?.FirstOrDefault(t => ancestor.ItemType.Is(t.AncestorType));
						if (transitiveAncestorType != null) {
							var transitiveAncestor = transitiveAncestorType.TransitiveAncestorPath
								?.FindOne(ancestor);
							if ((transitiveAncestor != null)) {
								this.DoUpdate(this._itemInstance, transitiveAncestor, true);
							}
						}
							
						this.DoUpdate(_itemInstance, ancestor, true);
					}
						
					// Property change is raised on the whole subtree, for recorded actions too, so
					// inherited values are requested again.
					ItemInstance.NavigateChilds(item => item.OnPropertyChanged(null, null, null, e.IsRecordedAction), true, true);
				}
				else if (((e.Action == NotifyItemLinkChangedAction.RemoveLink) 
							&& !ItemInstance.ManagementService.LockNotifications)) {
					// Runs on RemoveLink, before the link is gone, so Ancestor still resolves and
					// the copies can be matched for deletion.
					if ((!e.IsRecordedAction)) {
						this.DoUpdate(this._itemInstance, this.Ancestor, false);
					}
				}
				else if (((e.Action == NotifyItemLinkChangedAction.RemovedLink) 
							&& !ItemInstance.ManagementService.LockNotifications)) {
						
					ItemInstance.NavigateChilds(item => item.OnPropertyChanged(null, null, null, e.IsRecordedAction), true, true);
				}
			}
		}
		
		/// <summary>
		/// Checks the target and each of its parents that has an AncestorItemService. Inheritance
		/// is refused when sourceItem.IsChild holds for any inheritor in depth of that service. It
		/// is also refused when the same inheritor appears twice in that enumeration.
		/// </summary>
		public static bool CanInheritOrInsertCopy(ItemInstance targetItem, ItemInstance sourceItem) {
			foreach (ItemInstance inheritorParent in targetItem.ParentsListWithSelf) {
				var ancestorService = inheritorParent.GetService<AncestorItemService>();
				if (ancestorService != null) {
					HashSet<ItemInstance> hs = new HashSet<ItemInstance>();
					foreach (ItemInstance inheritor in ancestorService.InheritorsInDeep) {
						if (sourceItem.IsChild(inheritor) || !hs.Add(inheritor)) {
							return false;
						}
					}
				}
			}
			return true;
		}
		
		/// <summary>
		/// Same check for a snapshot that is not yet an instance, matching its children by item id.
		/// </summary>
		public static bool CanInheritOrInsertCopy(ItemInstance targetItem, ItemSnapshot sourceSnapshot) {
			foreach (ItemInstance inheritorParent in targetItem.ParentsListWithSelf) {
				var ancestorService = inheritorParent.GetService<AncestorItemService>();
				if (ancestorService != null) {
					HashSet<ItemInstance> hs = new HashSet<ItemInstance>();
					foreach (ItemInstance inheritor in ancestorService.InheritorsInDeep) {
						if (sourceSnapshot.HasChild(inheritor.Id) || !hs.Add(inheritor)) {
							return false;
						}
					}
				}
			}
			return true;
		}
		
		/// <summary>
		/// Fails when the target type has no InheritorItemService definition or its config has no
		/// ancestor link. It also fails when that link refuses the connection or
		/// CanInheritOrInsertCopy refuses the target parent.
		/// </summary>
		public static bool CanConnectInsertedItem(ItemInstance sourceItem, ItemInstance targetParent, ItemType targetType) {
			
				
			TypeServiceDef serviceDef = targetType.GetServiceDef(typeof(InheritorItemService));
			if ((serviceDef == null)) {
				return false;
			}
				
			LinkType linkToAncestor = ((InheritorItemServiceConfig)(serviceDef.ServiceConfig)).LinkToAncestor;
			if (((linkToAncestor == null) 
						|| !linkToAncestor.CanConnectInsertedItem(sourceItem, targetParent, targetType))) {
				return false;
			}
			
			if ((!CanInheritOrInsertCopy(targetParent, sourceItem))) {
				return false;
			}
				
			return true;
		}
		
		/// <summary>
		/// Serves property requests for the inheritor and, when child items are inherited, for its
		/// children. It looks up the ancestor child with the same RefName and offers that child's
		/// value. For example, a request holding weight 50 is overridden by an ancestor value of
		/// weight 80. A request holding 120 exceeds this service's 100 and is returned early.
		/// </summary>
		private void ItemInstance_ChildPropertyRequested(ItemInstance sender, PropertyRequestedEventArgs e) {
			
				
			ItemInstance item = this.ItemInstance;
				
			ItemInstance hostItem = e.Item;
				
			// Without child inheritance only the inheritor itself is served.
			if (!this.InheritChildItems && hostItem != item) {
				return;
			}
				
			PropertyType property = e.PropertyType;
			if (property.NonInherited) {
				return;
			}
						
			int valueWeightOwn = ValueWeight;
						
			// RefName наследуется только себе,
			// т.к. в дочернем формируется по refName родительского
			// (проблема создания делегата children в конструкторе)
			if (property == CommonProperties.RefName && hostItem != item)
			{
				return;
			}
						
			// Для наследника свойство DisplayName - имя экземпляра,
			// для наследуемых дочерних карточек - это скрытое свойство, в которое попадет авто-дисплейнейм,
			// приоритет такого имени при запросе выше
			if (property == CommonProperties.DisplayName && hostItem == item) {
				valueWeightOwn = ItemDisplayNameValueWeight;
			}
			
			if (e.ValueWeight > valueWeightOwn) {
				return;
			}
						
			ItemInstance ancestor = Ancestor;
			
			if ((ancestor == null)) {
				return;
			}
			
			ItemInstance hostAncestorChild = this.FindAncestorChild(item, ancestor, hostItem);
			if (hostAncestorChild == null) {
				return;
			}
			
			// For OwnInstance only a property stored on the ancestor child counts, offered at the
			// own weight.
			if ((e.PropertyDefAttribute == PropertyDefAttribute.OwnInstance)) {
				var ownProperty = hostAncestorChild.FindProperty(property);
				if ((ownProperty != null)) {
					e.SetValue(ownProperty.Value, valueWeightOwn, hostAncestorChild, null, ServiceName);
					return;
				}
			}
			
			int valueWeight;
			ItemInstance valueOwnerItem = null;
			object[] valueOwnerPath = null;
			// A value asks for the ancestor child's own value first (a unit's parameter stores its access type), the
			// attributes for its defaults only.
			object value = e.PropertyDefAttribute == PropertyDefAttribute.Value
				? hostAncestorChild.GetPropertyValue(property, ref valueOwnerItem, ref valueOwnerPath, out valueWeight)
				: hostAncestorChild.GetDefaultPropertyValue(property, ref valueOwnerItem, ref valueOwnerPath, out valueWeight, e.PropertyDefAttribute);
			if ((valueWeight > 0)) {
				// An equal weight wins only over a value this same service set earlier, so a
				// refresh can replace a stale inherited value but not a peer's.
				if (valueWeight > e.ValueWeight 
							|| (valueWeight == e.ValueWeight && e.ServiceName == ServiceName)) {
					e.SetValue(value, valueWeight, valueOwnerItem, valueOwnerPath, ServiceName);
				}
			}
		}
		
		/// <summary>
		/// Matches the inheritor child by RefName in the ancestor. Failing that, it tries the item
		/// reached through the first transitive ancestor type whose AncestorType the ancestor's
		/// type satisfies.
		/// </summary>
		private ItemInstance FindAncestorChild(ItemInstance inheritor, ItemInstance ancestor, ItemInstance inheritorChild) {
			ItemInstance hostAncestorChild = inheritor.FindSameChildByRefName(
				ancestor, inheritorChild, onlyLoaded: true);
			
			if ((hostAncestorChild == null)) {
				var transitiveAncestorTypes = Config.TransitiveAncestorTypes;
				var transitiveAncestorType = transitiveAncestorTypes?.FirstOrDefault(t => ancestor.ItemType.Is(t.AncestorType));
				if (transitiveAncestorType != null) {
					var transitiveAncestor = transitiveAncestorType.TransitiveAncestorPath?.FindOne(ancestor);
					if (transitiveAncestor != null) {
						hostAncestorChild = inheritor.FindSameChildByRefName(
							transitiveAncestor, inheritorChild, onlyLoaded: true);
					}
				}
			}
			return hostAncestorChild;
		}
		
		/// <summary>
		/// Returns null for the same cases the request handler skips: child inheritance off,
		/// non-inherited properties, no ancestor, and RefName asked for a child. Unlike that
		/// handler it does not use the transitive fallback.
		/// </summary>
		public object FindInheritedPropertyValue(ItemInstance item, PropertyType propertyType) {
			ItemInstance inheritorItem = ItemInstance;
			
			if (!InheritChildItems && item != inheritorItem) {
				return null;
			}
				
			if (propertyType.NonInherited) {
				return null;
			}
						
			ItemInstance ancestor = Ancestor;
			
			if (ancestor == null) {
				return null;
			}
						
			// RefName наследуется только себе,
			// т.к. в дочернем формируется по refName родительского
			// (проблема создания делегата children в конструкторе)
			if (propertyType == CommonProperties.RefName && item != inheritorItem)
			{
				return null;
			}
			
			ItemInstance hostAncestorChild = inheritorItem.FindSameChildByRefName(ancestor, item, onlyLoaded: true);
			
			if (hostAncestorChild == null) {
				return null;
			}
			
			// A non-null result from the service found through FindService(true) takes precedence
			// over the ancestor child's stored property.
			var inheritor = _itemInstance.FindService<InheritorItemService>(true);
			if (inheritor != null) {
				var inheritedValue = inheritor.FindInheritedPropertyValue(item, propertyType);
				if (inheritedValue != null) {
					return inheritedValue;
				}
			}

			var ownProperty = hostAncestorChild.FindProperty(propertyType);
			if (ownProperty != null) {
				return ownProperty.Value;
			}
			
			return null;
		}
		
		/// <summary>
		/// Requests the ancestor child with all children and references before copying, so the
		/// subtree is loaded. After insertion, OnLoaded with reason Inherit is raised on the copied
		/// items.
		/// </summary>
		internal static void InsertChildCopy(
				ItemInstance ancestorHost, ItemInstance inheritorHost, ItemInstance inheritorParent, ItemInstance ancestorChild, Dictionary<ItemInstance, ItemInstance> mapSourceToTarget) {
			
				
			ItemInstance[] items = new ItemInstance[] {ancestorChild};
			ItemReaderRequestFollowLinks[] request = ItemReaderRequestFollowLinks.AllChildsWithReferences;
			bool clone = true;
			bool clean = true;
			Action<ItemReaderRequest> onRequestItemProperty = null;
			ILongOperation longOperation = null;
			
			ancestorHost.ProjectInstance.RequestItems(items, request, clone, clean, onRequestItemProperty, longOperation);
			
			// Whether copying is limited to inheritable children starts from the ancestor child's
			// ControlledByParent flag.
			var item = InsertChildCopyImpl(ancestorHost, inheritorHost, inheritorParent, ancestorChild, mapSourceToTarget, root: true, ancestorChild.ManagementService.ControlledByParent);
			item?.NavigateChilds(i => {
				i.OnLoaded(NotifyLoadItemReason.Inherit, ancestorChild);
			}, true, false);
		}
		
		
		/// <summary>
		/// Builds one copy and its subtree depth-first. Children are attached to a copy before the
		/// copy is linked into its parent. Returns null when a replace rule maps the type to no
		/// type.
		/// </summary>
		private static ItemInstance InsertChildCopyImpl(
				ItemInstance ancestorHost, ItemInstance inheritorHost, ItemInstance inheritorParent, ItemInstance ancestorChild, Dictionary<ItemInstance, ItemInstance> mapSourceToTarget, 
				bool root, bool onlyInheritable, ItemInstance inheritorParentParent = null) {
					
			ItemType newItemType = ancestorChild.ItemType;
			
			bool inheritChilds = true;
			// Falls back to the grandparent's ungrouped host for nested copies, where the new
			// parent may have none yet. The first replace rule with no source type or a matching
			// one wins.
			var inheritRules = (inheritorParent.UngroupedHost ?? inheritorParentParent?.UngroupedHost)?.ManagementService?.InheritRules;
			if (inheritRules?.ReplaceTypes != null) {
				var replaceType = inheritRules.ReplaceTypes
					.FirstOrDefault(type => type.SourceType == null || newItemType.Is(type.SourceType));
				if (replaceType != null) {
					newItemType = replaceType.TargetType;
					if (newItemType == null) {
						// Без копии
						return null;
					}
					if (replaceType.InheritChildItems.HasValue) {
						inheritChilds = replaceType.InheritChildItems.Value;
					}
				}
			}
			
			var inheritorChild = ancestorHost.ProjectInstance.ManagementService.CreateItem(newItemType, false);

			// The definition id is copied unless the parent's child definition for that id is
			// incompatible with the ancestor child. In that case it is reset to 0 and logged.
			int inheritorChildDefId = ancestorChild.ManagementService.DefId;
			if (inheritorChildDefId != 0) {
				var defData = inheritorParent.ManagementService.ItemPositionForChildItems;
				if (defData.ItemDef != null && defData.ItemDef.ChildItems != null) {
					var childDef = defData.ItemDef[inheritorChildDefId];
					if (childDef != null && !childDef.IsCompatibleWithItem(ancestorChild)) {
						inheritorChildDefId = 0;
					}
				}
				if (inheritorChildDefId != 0) {
					inheritorChild.ManagementService.DefId = inheritorChildDefId;
				} else {
					if (LoggingService.Enable)
						LoggingService.Log("Сброс DefId ({0}) при наследовании {1} в {2}", inheritorChildDefId, ancestorChild, inheritorParent);
				}
			}

			// Copying RefName is what lets FindSameChildByRefName pair this copy with its source
			// later.
			inheritorChild.SetProperty(CommonProperties.RefName, ancestorChild.RefName);
			
			if (inheritChilds) {
				foreach (ItemInstance childChild in ancestorChild.OrderedChilds) {
					if (!onlyInheritable 
								|| childChild.ManagementService.IsInheritableChild != ChildItemDef.InheritableRule.False) {
						// Once a child is not ControlledByParent, onlyInheritable becomes false
						// and its whole subtree is copied.
						InsertChildCopyImpl(ancestorHost, inheritorHost, inheritorChild, childChild,
							mapSourceToTarget, root: false,
							onlyInheritable: onlyInheritable && childChild.ManagementService.ControlledByParent,
							inheritorParentParent: inheritorParent);
					}
				}
			}
			// Recorded before links are rebuilt, so items copied earlier in the walk resolve to
			// their copies.
			mapSourceToTarget[ancestorChild] = inheritorChild;

			// Выставление свойства 'Позиция'
			inheritorParent.ManagementService.SetChildSiblingIndex(inheritorChild, null, ancestorChild.ManagementService.SiblingOrder);

			// Only the root copy's Own link is a non-recorded action; nested links are recorded.
			bool recordedAction = !root;
			ancestorHost.ProjectInstance.AddLink(CommonLinks.Own, inheritorParent, inheritorChild, recordedAction, fireProjectEvent: true);
			
			inheritorParent.ManagementService.CheckSiblingIndexes();

			UpdateLinks(ancestorHost, inheritorHost, ancestorChild, mapSourceToTarget, recordedAction, inheritorChild);
			return inheritorChild;
		}

		/// <summary>
		/// Recreates each non-Own link of the ancestor child on its copy, keeping the direction. An
		/// end for which ancestorHost.IsChild holds is redirected to its copy, from the map or by
		/// RefName in the inheritor host. A link is dropped when no such copy exists. Other ends
		/// are linked as they are, and only where the link type allows the connection.
		/// </summary>
		private static void UpdateLinks(ItemInstance ancestorHost, ItemInstance inheritorHost, ItemInstance ancestorChild, Dictionary<ItemInstance, ItemInstance> mapSourceToTarget, bool isRecordedAction, ItemInstance inheritorChild) {
			// Copied to a list because AddLink may change the link collection during the loop.
			var tmp = ancestorChild.Links.ToList();
			foreach (LinkInstance linkInstance in tmp) {
				if ((linkInstance.LinkType != CommonLinks.Own)) {
					var anotherParent = linkInstance.Source == ancestorChild ? linkInstance.Target : linkInstance.Source;
					var anotherChild = anotherParent;
					if (ancestorHost.IsChild(anotherParent) && !mapSourceToTarget.TryGetValue(anotherParent, out anotherChild)) {
						anotherChild = ancestorHost.FindSameChildByRefName(inheritorHost, anotherParent, onlyLoaded: true);
						if (anotherChild == null)
							continue;
					}

					var sourceInstance = linkInstance.Source == ancestorChild ? inheritorChild : anotherChild;
					var targetInstance = linkInstance.Source == ancestorChild ? anotherChild : inheritorChild;
					
					if (linkInstance.LinkType.CanConnect(sourceInstance, targetInstance)) {
						ancestorHost.ProjectInstance.AddLink(linkInstance.LinkType, sourceInstance, targetInstance, isRecordedAction, fireProjectEvent: true);
					}
				}
			}
		}
		
		/// <summary>
		/// Resets every stored property of the inheritor except RefName, non-inherited ones and
		/// DisplayName variants, so inherited values show through again. Then it does the same for
		/// matched children.
		/// </summary>
		public void RestoreInheritedProperties(ItemInstance inheritor, ItemInstance ancestor) {
			foreach (var prop in inheritor.GetProperties().ToArray()) {
				if ((prop.PropertyType != CommonProperties.RefName 
							&& (!prop.PropertyType.NonInherited 
							&& prop.PropertyType.NeutralPropertyType != CommonProperties.DisplayName))) {
					inheritor.ResetProperty(prop.PropertyType);
				}
			}
			this.RestoreInheritedChildsProperties(inheritor, ancestor);
		}
		
		/// <summary>
		/// On children DisplayName is reset too; only RefName and non-inherited properties survive.
		/// Unmatched children are left untouched.
		/// </summary>
		private void RestoreInheritedChildsProperties(ItemInstance inheritorParent, ItemInstance ancestorParent) {
			var inheritorChilds = inheritorParent.OrderedChilds.ToArray();
			foreach (ItemInstance inheritorChild in inheritorChilds) {
				var ancestorChild = inheritorParent.FindSameChildByRefName(
					ancestorParent, inheritorChild, onlyLoaded: true);
				if ((ancestorChild != null)) {
					foreach (PropertyInstance childProperty in inheritorChild.GetProperties().ToArray()) {
						if ((childProperty.PropertyType != CommonProperties.RefName 
									&& !childProperty.PropertyType.NonInherited)) {
							inheritorChild.ResetProperty(childProperty.PropertyType);
						}
					}
					this.RestoreInheritedChildsProperties(inheritorChild, ancestorChild);
				}
			}
		}
		
		/// <summary>
		/// Works for the inheritor or any child of it; a child needs a RefName match in the
		/// ancestor, otherwise false is returned. Properties are reset, missing children are
		/// re-added, and with child inheritance children lacking a counterpart are removed.
		/// Property change is then raised on the subtree.
		/// </summary>
		public bool RestoreDefaults(ItemInstance hostItem) {
			ItemInstance ancestor = Ancestor;
			if (ancestor == null) {
				return false;
			}
			
			if ((hostItem != ItemInstance)) {
				ancestor = ItemInstance.FindSameChildByRefName(
					ancestor, hostItem, onlyLoaded: true);
				if ((ancestor == null)) {
					return false;
				}
			}
			this.RestoreInheritedProperties(hostItem, ancestor);
			// Passes the top ancestor as host so that links are remapped relative to the whole
			// ancestor, not just the matched child.
			this.DoUpdate(hostItem, ancestor, true, Ancestor);
			
			if (InheritChildItems) {
				RestoreDefaultsChildItems(hostItem, ancestor);
			}
			
			hostItem.NavigateChilds(item => item.OnPropertyChanged(null, null, null, false), true, false);
			return true;
		}

		/// <summary>
		/// True only when the configured value, evaluated on this item, equals true; null or any
		/// other result counts as false.
		/// </summary>
		private bool InheritChildItems => Config.InheritChildItems != null && object.Equals(true, Config.InheritChildItems.GetValue(ItemInstance));
		
		private void RestoreDefaultsChildItems(ItemInstance inheritorParent, ItemInstance ancestorParent) {
			var inheritorChilds = inheritorParent.OrderedChilds.ToArray();
			foreach (var inheritorChild in inheritorChilds) {
				var ancestorChild = inheritorParent.FindSameChildByRefName(
					ancestorParent, inheritorChild, onlyLoaded: true);
				// Children with no ancestor counterpart are deleted unless they are
				// ControlledByParent; matched ones are descended into.
				if (ancestorChild == null && !inheritorChild.ManagementService.ControlledByParent) {
					inheritorChild.ManagementService.Delete(false);
				} else if (ancestorChild != null) {
					this.RestoreDefaultsChildItems(inheritorChild, ancestorChild);
				}
			}
		}
	}
}
