/*
 * Wraps a COM tree item and adds .NET-side navigation, insertion, copying, caching and change
 * notification on top of it. The list of child wrappers, the computer index, the cycle ID and the
 * function-block object are read from the COM item once and kept. OnItemNotify clears them when
 * children are added, removed or moved, or on run/stop and prepare, and passes those notifications
 * down to children whose wrappers already exist. Traversal goes through NavigateChilds, which
 * visits matching descendants depth-first through a caller-supplied delegate; EnumAllChilds and
 * FilterChilds are built on it. Value and archive configuration are resolved by walking up to a
 * controller or the host computer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using FB;
using AlvaVio.Library;
using AlvaVio.Library.Interop;
using SelbeLia.Common;
using SelbeLia.Config.Project;
using SelbeLia.Hlp.Actions;
using SelbeLia.Hlp.Archive;
using SelbeLia.Hlp.Events;
using SelbeLia.RT.ObjectCall.Persist;
using SelbeLiaLib;
using Attribute = System.Attribute;

namespace SelbeLia.Hlp
{
	[ComVisible(true)]
	[Guid("C7941378-3BDD-4453-B461-1F33644BD31F")]
	public class ITreeItemHlp : ITreeObjectHlp, AlvaVio.Library.ITreeViewElement
	{
		/// <summary>
		/// Class string used both by InsertNewChildObject and by InsertNewChildItem for OT_OBJECT;
		/// it has the same "S" plus braced-GUID form that InsertNewChildItem builds when a caller
		/// passes a bare braced GUID.
		/// </summary>
		private const string CLSIDForObject = @"S{C974EA66-E284-11D2-95EC-000000000000}";
		/// <summary>
		/// The COM item passed to the base constructor as well; every call in this class goes
		/// through it, and ApplyChange skips its work when it is null.
		/// </summary>
		private readonly SelbeLiaLib.ITreeItem _treeItem;

		public ITreeItemHlp(SelbeLiaLib.ITreeItem treeItem)
			:
			base(treeItem)
		{
			_treeItem = treeItem;
		}

		[Obsolete("Use EnumHlpChilds")]
		public ArrayList EnumChilds(TreeItemMask mask)
		{
			// Returns the raw COM children with no wrappers around them and no cache involved,
			// unlike EnumHlpChilds.
			return new ArrayList(COM.EnumUnknown2Array(_treeItem.EnumChilds((uint)mask)));
		}

		/// <summary>
		/// Only direct children are checked, taken from the cached Childs list; a child is kept
		/// when its ItemMask shares at least one bit with mask.
		/// </summary>
		public List<ITreeObjectHlp> EnumHlpChilds(TreeItemMask mask)
		{
			var childs = new List<ITreeObjectHlp>();
			foreach (ITreeObjectHlp child in Childs) {
				if ((child.ItemMask & mask) != 0) {
					childs.Add(child);
				}
			}

			return childs;
		}

		public List<ITreeObjectHlp> EnumAllChilds(TreeItemMask mask, NavigateItemsFlags flags)
		{
			var childs = new List<ITreeObjectHlp>();
			// The delegate returns true on every call, so the walk is never cut short and every
			// visited item is collected in visit order.
			var f = new TreeObjectDelegate((treeObject) => {
				childs.Add(treeObject);
				return true;
			});
			NavigateChilds(f, mask, flags);
			return childs;
		}

		public ITreeObjectHlp InsertNewChildItem(TreeItemType itemType, ITreeObjectHlp prevChild = null)
		{
			// A null prevChild passes null to the COM call, which then chooses the insert
			// position.
			return CreateHlp(_treeItem.InsertNewChildItem((short)itemType, prevChild?.TreeObject));
		}

		/// <summary>
		/// Extended form that also passes the last flag, the id and rid, and an optional name and
		/// parameter straight to InsertNewChildItemEx.
		/// </summary>
		public ITreeObjectHlp InsertNewChildItem(TreeItemType itemType, ITreeObjectHlp prevChild, bool last, int id, int rid, string name = null, string param = null)
		{
			return CreateHlp(_treeItem.InsertNewChildItemEx((short)itemType, prevChild?.TreeObject, last, id, rid, name, param));
		}

		public ITreeItemHlp InsertNewChildObject()
		{
			return CreateTreeItemHlp((SelbeLiaLib.ITreeItem)_treeItem.InsertNewChild(CLSIDForObject, null));
		}

		public ITreeObjectHlp InsertChildFromLibrary(string library, string name)
		{
			// Builds a class string of the form "L" + name + "#" + library; for example name
			// "Valve" and library "Std" give "LValve#Std".
			return CreateHlp(_treeItem.InsertNewChild("L" + name + "#" + library, null));
		}

		/// <summary>
		/// Types found in the first switch are created by class string. Types missing from it leave
		/// elemClass null and fall through to the second switch, which maps them to a plain
		/// TreeItemType, and any other type throws ArgumentException.
		/// </summary>
		public ITreeObjectHlp InsertNewChildItem(EObjectType elemType, string elemClass = null, ITreeObjectHlp prevChild = null)
		{
			if (elemClass == null) {
				switch (elemType) {
					case EObjectType.OT_PROJECTCOMPS:
						elemClass = @"S{33A04CE5-4692-11D4-B153-87EB14408E58}";
						break;
					case EObjectType.OT_OBJECT:
						elemClass = CLSIDForObject;
						break;
					case EObjectType.OT_INTERFACE:
						elemClass = @"S{54D14E51-1FE1-44E4-A68A-80F8049B9FAC}";
						break;
					case EObjectType.OT_BPARSER:
						elemClass = @"S{C8D98A36-1390-4D7C-9B69-0AA444E64BF7}";
						break;
					case EObjectType.OT_TABLE:
						elemClass = @"S{DA65E954-0C81-4822-B7FD-C06ED4EA71F5}";
						break;
					case EObjectType.otController:
						elemClass = @"S{B040E180-D9EA-4BD4-BD2F-F3AC262D30BE}";
						break;
					case EObjectType.OT_PLCDESC:
						elemClass = @"S{8E49C6CE-95D1-4370-95C2-5B0ECC2EA6F9}";
						break;
					case EObjectType.OT_WINDOW:
						elemClass = @"S{AB3DE915-D495-4600-9703-E5A42F8AF143}";
						break;
					case EObjectType.OT_JOURNAL:
						elemClass = @"S{4DAB2DD0-5253-420A-BE85-357730AD022B}";
						break;
					case EObjectType.OT_TREND:
						elemClass = @"S{CFA4F98B-4FEF-4A08-AF3A-CC922A596B1E}";
						break;
					case EObjectType.OT_PROGRAM:
						elemClass = @"S{A54F2C10-24F8-4175-9578-F000C62175C7}";
						break;
					case EObjectType.OT_SWITCH_POINT:
						elemClass = @"S{1AA634E2-8A1B-477A-971B-76AE6A05558F}";
						break;
				}
			} else if (elemClass.StartsWith("{")) {
				elemClass = "S" + elemClass;
			}

			if (elemClass != null) {
				return CreateHlp(_treeItem.InsertNewChild(elemClass, prevChild?.TreeObject));
			}
			TreeItemType treeItemType;
			switch (elemType) {
				case EObjectType.otFBPin:
					treeItemType = TreeItemType.Pin;
					break;
				case EObjectType.otFBPout:
					treeItemType = TreeItemType.Pout;
					break;
				case EObjectType.otParser:
					treeItemType = TreeItemType.Parser;
					break;
				case EObjectType.otEvent:
					treeItemType = TreeItemType.Event;
					break;
				case EObjectType.otGroup:
					treeItemType = TreeItemType.Group;
					break;
				// Both folder kinds are created as ordinary groups, the same as otGroup.
				case EObjectType.OT_FOLDERC:
					treeItemType = TreeItemType.Group;
					break;
				case EObjectType.OT_FOLDERE:
					treeItemType = TreeItemType.Group;
					break;
				default:
					throw new ArgumentException();
			}
			return InsertNewChildItem(treeItemType, prevChild);
		}

		public SelbeLiaLib.ITreeItem TreeItem { get { return _treeItem; } }

		public static ITreeItemHlp CreateTreeItemHlp(SelbeLiaLib.ITreeItem treeItem)
		{
			return (ITreeItemHlp)CreateHlp(treeItem);
		}

		public SelbeLiaLib.IDataArchive DataArchive { get { return (SelbeLiaLib.IDataArchive)_treeItem.DataArchive; } }

		public object Archive { get { return _treeItem.Archive; } }

		public DataArchiveHlp GetDataArchiveHlp(bool autoDispose)
		{
			return new DataArchiveHlp(_treeItem.DataArchive, !SelbeLiaHlp.Instance.DesignMode, autoDispose);
		}

		public IAttributesHlp Attributes { get { return new IAttributesHlp((SelbeLiaLib.IAttributes)_treeItem.Attributes, this); } }

		private object _fbObject;
		private bool? _useMultipleCycles;

		/// <summary>
		/// Returns null for every item type other than the three checked below. While call settings
		/// mark the item as using multiple cycles the object is read again on every access;
		/// otherwise the first value read is kept until the next run/stop or prepare notification.
		/// </summary>
		public override object FBObject {
			get {
				if (ItemType == ETreeItemType.titOBJECT || ItemType == ETreeItemType.titFOLDER || ItemType == ETreeItemType.TIT_FOLDAPPL) {
					if (_useMultipleCycles == true) {
						return _treeItem.Object;
					}
					return _fbObject ?? (_fbObject = _treeItem.Object);
				}
				return null;
			}
		}

		public bool HasChild(string relativeName)
		{
			return _treeItem.GetChild(relativeName) != null;
		}

		[Obsolete("Use IsChild")]
		public bool HasChild(int id, bool onlyObjects)
		{
			ITreeObjectHlp child = Project.SafeItemByID(id);
			return child != null && IsChild(child);
		}

		public ITreeObjectHlp GetChild(string relativeName)
		{
			return GetChild(relativeName, true);
		}

		public ITreePinHlp GetPin(string relativeName)
		{
			// GetChild throws when the name is not found. A child that is not a pin makes the cast
			// throw InvalidCastException.
			return (ITreePinHlp)GetChild(relativeName, true);
		}

		public ITreeObjectHlp GetChild(string relativeName, bool throwException)
		{
			// SafeGetChild gives null for a missing child. With throwException false that null is
			// passed on to CreateHlp.
			ITreeObject treeObject = (ITreeObject)_treeItem.SafeGetChild(relativeName);
			if (throwException && treeObject == null) {
				throw new ArgumentException("Не могу найти child с Name=" + relativeName);
			}
			return CreateHlp(treeObject);
		}

		public bool IsValidForType(EParentType parentType)
		{
			// PT_OBJECT is decided here and not by the COM item. In runtime or prepare mode an
			// item whose CompIndex is -1 is rejected outright; otherwise only the five object
			// types listed qualify.
			if (parentType == EParentType.PT_OBJECT) {
				if (SelbeLiaHlp.HasInstance && SelbeLiaHlp.Instance.InRuntimeOrPrepareMode && CompIndex == -1) {
					return false;
				}
				switch (ObjectType) {
					case EObjectType.otComputer:
					case EObjectType.OT_DRIVER:
					case EObjectType.OT_OBJECT:
					case EObjectType.OT_PROJECTCOMPS:
					case EObjectType.otController:
						return true;
				}
				return false;
			}
			// Every other parent type is left to the COM item, where any non-zero result counts as
			// valid.
			return _treeItem.IsValidForType(parentType) != 0;
		}

		private int? _compIndex;

		/// <summary>
		/// In design mode the value is read from COM on every call and a trace line is written. In
		/// other modes the first value read is cached until the next run/stop or prepare
		/// notification.
		/// </summary>
		public int CompIndex {
			get {
				if (SelbeLiaHlp.HasInstance) {
					if (SelbeLiaHlp.Instance.DesignMode) {
						TimedTrace.WriteTimed("ITreeItemHlp.CompIndex вызван из DT!");
						return _treeItem.CompIndex;
					}
				}
				if (_compIndex == null) {
					_compIndex = _treeItem.CompIndex;
				}
				return _compIndex.Value;
			}
		}

		private int? _cycleID;

		public int CycleID {
			get {
				// A negative ID is returned without being cached, so it is read from COM again on
				// the next access until a non-negative value appears.
				if (_cycleID == null) {
					var idx = _treeItem.CycleID;
					if (idx < 0) {
						return idx;
					}
					_cycleID = idx;
				}
				return _cycleID.Value;
			}
		}

		/// <summary>
		/// Настроенный для объекта цикл сканирования.
		/// Время в миллисекундах
		/// </summary>
		public int CyclePeriod { get { return Properties.GetIntProperty(CatID.Scans, (int)PropID.Scans.Period, true, 1000); } }

		/// <summary>
		/// Переустанавливает FB объект в рантаймовом дереве
		/// Internal!
		/// </summary>
		public void ReinstallObject()
		{
			_treeItem.ReinstallObject();
		}

		/// <summary>
		/// Объект в основной конфигурации или компьютер, соответствающий текущей локации
		/// </summary>
		public bool InCurrentComputer {
			get {
				// Outside runtime and prepare mode every item counts as being in the current
				// computer. In those modes, or with no SelbeLiaHlp instance, only items whose
				// CompIndex is -2 count.
				return (SelbeLiaHlp.HasInstance && !SelbeLiaHlp.Instance.InRuntimeOrPrepareMode) || CompIndex == -2;
			}
		}

		public bool NavigateChilds(TreeObjectDelegate d, TreeItemMask mask, bool onlyCurrentComputer)
		{
			// true maps to the CurrentComputer flag alone; no computer or controller filter is
			// applied.
			return NavigateChilds(d, mask, onlyCurrentComputer ? NavigateItemsFlags.CurrentComputer : 0, null, null);
		}

		public bool NavigateChilds(TreeObjectDelegate d, TreeItemMask mask, NavigateItemsFlags flags)
		{
			bool result;
			// With FollowHostComputer a non-computer item walks its own children, filtered to
			// those under its parent computer. Each later step runs only while the previous one
			// returned true.
			if ((flags & NavigateItemsFlags.FollowHostComputer) != 0 && ObjectType != EObjectType.otComputer) {
				result = NavigateChilds(d, mask, flags, (ITreeItemHlp)GetParent(EParentType.ptComputer), null);
			} else {
				result = NavigateChilds(d, mask, flags, null, null);
			}

			// A computer walks its own subtree without a filter and then the whole object tree
			// from its root, root included.
			if (result && (flags & NavigateItemsFlags.FollowHostComputer) != 0 && ObjectType == EObjectType.otComputer) {
				result = ((ITreeItemHlp)Project.ObjectTreeRootItem).NavigateChilds(d, mask, flags | NavigateItemsFlags.IncludeCurrentItem, null, null);
			}

			if (result && (flags & NavigateItemsFlags.FollowHostComputer) != 0 && ObjectType == EObjectType.OT_PROJECTCOMPS) {
				// A project-computers item walks the whole object tree from the root, keeping
				// items whose computer ancestor is this item.
				result = ((ITreeItemHlp)Project.ObjectTreeRootItem).NavigateChilds(d, mask, flags | NavigateItemsFlags.IncludeCurrentItem, this, null);
			}

			if (result && (flags & NavigateItemsFlags.FollowHostController) != 0 && ObjectType == EObjectType.otController) {
				// A controller with FollowHostController walks the whole object tree, keeping
				// items whose controller ancestor is this item.
				result = ((ITreeItemHlp)Project.ObjectTreeRootItem).NavigateChilds(d, mask, flags, null, this);
			}
			return result;
		}

		public bool NavigateChilds(TreeObjectDelegate d, TreeItemMask mask, NavigateItemsFlags flags, ITreeItemHlp compFilter, ITreeItemHlp controllerFilter)
		{
			// When this flag is set and the delegate returns false, that item's subtree is skipped
			// and the walk goes on; without it, false stops the whole traversal and the false
			// result passes up through every recursion level.
			var ignoreChildsOnReturnFalse = (flags & NavigateItemsFlags.IgnoreChildsOnReturnFalse) != 0;
			if ((flags & NavigateItemsFlags.IncludeCurrentItem) != 0) {
				if ((flags & NavigateItemsFlags.CurrentComputer) == 0 || InCurrentComputer) { // если в FollowAllComputersObjects и в Readonly режиме все равно добавлять текущий компьютер
					if (compFilter == null || GetParent(EParentType.ptComputer) == compFilter || ((flags & NavigateItemsFlags.FollowAllComputersObjects) != 0 && IsLocalObject)) {
						if (controllerFilter == null || GetParent(EParentType.ptController) == controllerFilter) {
							if ((ItemMask & mask) != 0) {
								var result = d(this);
								if (!result) {
									if (ignoreChildsOnReturnFalse) {
										return true;
									} else {
										return false;
									}
								}
							}
						}
					}
				}
				// The flag is cleared so that children, which receive the same flags in the
				// recursive call, do not visit themselves a second time.
				flags &= ~NavigateItemsFlags.IncludeCurrentItem;
			}
			// The filters decide only whether the delegate is called for a child. A tree-item
			// child that fails them is still descended into, so matching grandchildren are still
			// reached.
			foreach (ITreeObjectHlp child in Childs) {
				if ((child.ItemMask & mask) != 0) {
					if ((flags & NavigateItemsFlags.CurrentComputer) == 0 || child.HostTreeItem.InCurrentComputer) { // если в FollowAllComputersObjects и в Readonly режиме все равно добавлять текущий компьютер
						if (compFilter == null || child.GetParent(EParentType.ptComputer) == compFilter || ((flags & NavigateItemsFlags.FollowAllComputersObjects) != 0 && child.IsLocalObject)) {
							if (controllerFilter == null || child.GetParent(EParentType.ptController) == controllerFilter) {
								var result = d(child);
								if (!result) {
									if (ignoreChildsOnReturnFalse) {
										continue;
									} else {
										return false;
									}
								}
							}
						}
					}
				}
				// Only tree items have children; other tree objects end the descent at that point.
				if ((child.ItemMask & TreeItemMask.TreeItem) != 0 && !((ITreeItemHlp)child).NavigateChilds(d, mask, flags, compFilter, controllerFilter)) {
					return false;
				}
			}
			return true;
		}

		public List<ITreeObjectHlp> FilterChilds(TreeObjectDelegate d, TreeItemMask mask, bool onlyCurrentComputer)
		{
			var items = new List<ITreeObjectHlp>();
			// The callback returns true on every call, so d selects items but never stops or
			// prunes the walk.
			NavigateChilds((ITreeObjectHlp treeObject) => {
				if (d(treeObject)) {
					items.Add(treeObject);
				}
				return true;
			}, mask, onlyCurrentComputer);
			return items;
		}

		/// <summary>
		/// Depends on the item having a cycle ancestor; the index is read from that ancestor's tree
		/// item.
		/// </summary>
		public override int IndexInCycle { get { return GetParent(EParentType.ptCycle).TreeItem.IndexInCycle; } }
		public override bool IsCurrentComputerItem { get { return CompIndex == -2; } }
		public int NetworkObjectIndex {
			get {
				return TreeItem.NetworkObjectIndex;
			}
		}

		private bool? inSystemTree;

		public bool InSystemTree {
			get {
				if (inSystemTree == null) {
					// Read once and never reset, since no notification clears it.
					inSystemTree = ((SelbeLiaLib.ITree)TreeItem.Tree).IsSystem;
				}
				return inSystemTree.Value;
			}
		}

		public void ExportInRT(string targetParentDir)
		{
			_treeItem.ExportInRT(targetParentDir);
		}

		public int GetChildsCount(TreeItemMask mask, int level = -1)
		{
			return _treeItem.GetChildsCount((uint)mask, level);
		}

		private List<ITreeObjectHlp> _childs;

		/// <summary>
		/// Built lazily with a check, then a lock on this, then a second check. The list is fully
		/// filled before it is assigned to _childs, so a reader outside the lock sees either null
		/// or a complete list.
		/// </summary>
		public List<ITreeObjectHlp> Childs {
			get {
				if (_childs == null) {
					// ReSharper disable once InconsistentlySynchronizedField
					lock (this) {
						// An ancestor's list is built before this one, so a chain of unbuilt lists
						// is filled from the root downward; this takes the parent's lock while
						// this item's lock is held.
						var parent = Parent;
						if (parent != null && parent._childs == null) {
							// ReSharper disable once UnusedVariable
							var nulllock = parent.Childs;
						}
						if (_childs == null) {
							var childs = new List<ITreeObjectHlp>();
							// UInt16.MaxValue sets all sixteen mask bits, so every child kind is
							// wrapped.
							foreach (SelbeLiaLib.ITreeObject treeObject in COM.EnumUnknown2Array(_treeItem.EnumChilds(UInt16.MaxValue))) {
								childs.Add(CreateHlp(treeObject));
							}
							_childs = childs;
						}
					}
				}
				return _childs;
			}
		}

		public override void OnItemNotify(EItemWrapperNotifyKind kind, object data, uint flags)
		{
			switch(kind) {
				case EItemWrapperNotifyKind.WI_NOTIFY_ITEM_ADDED:
				case EItemWrapperNotifyKind.WI_NOTIFY_ITEM_REMOVED:
				case EItemWrapperNotifyKind.WI_NOTIFY_ITEM_MOVED:
					// Structural changes drop the child cache, and the next Childs access rebuilds
					// it from COM.
					_childs = null;
					break;
				case EItemWrapperNotifyKind.WI_NOTIFY_RUN_STOP:
				case EItemWrapperNotifyKind.WI_NOTIFY_PREPARE:
					// Run/stop and prepare drop every cached runtime value, so FBObject, CompIndex
					// and CycleID are read from COM again afterwards.
					_compIndex = null;
					_cycleID = null;
					_fbObject = null;
					if (SelbeLiaHlp.Instance.InRuntimeOrPrepareMode) {
						var callSettings = ObjectCallSettings.FindCallableObject(this);
						// Multiple-cycle mode is on only when callable-object settings exist for
						// this item and are active. Outside runtime and prepare mode it is reset
						// to null, so FBObject caches again.
						_useMultipleCycles = (callSettings != null && callSettings.IsActive);
					} else {
						_useMultipleCycles = null;
					}
					break;
			}
			base.OnItemNotify(kind, data, flags);
			// Only children whose wrappers already exist receive the forwarded notification; an
			// unbuilt list is left alone.
			if (_childs != null) {
				EItemWrapperNotifyKind? tokind = null;
				if (kind == EItemWrapperNotifyKind.WI_NOTIFY_PREPARE || kind == EItemWrapperNotifyKind.WI_NOTIFY_RUN_STOP || kind == EItemWrapperNotifyKind.WI_NOTIFY_PREVIEW || kind == EItemWrapperNotifyKind.WI_NOTIFY_ADMIN_STOP) {
					tokind = kind;
				} else if (kind == EItemWrapperNotifyKind.WI_NOTIFY_ITEM_ADDED || kind == EItemWrapperNotifyKind.WI_NOTIFY_ITEM_REMOVED || kind == EItemWrapperNotifyKind.WI_NOTIFY_ITEM_MOVED) {
					tokind = EItemWrapperNotifyKind.WI_NOTIFY_RUN_STOP; // необходимо для изменения значений BindingGroup и ScanInSlave
				}
				if (tokind != null) {
					foreach (ITreeObjectHlp obj in _childs) {
						obj.OnItemNotify(tokind.Value, data, flags);
					}
				}
			}
		}

		public virtual ValuesConfig ValuesConfig {
			get {
				if (ObjectType == EObjectType.otController) {
					// A controller takes its configuration from the host item that its
					// function-block object reports for values.
					var host = CreateTreeItemHlp((SelbeLiaLib.ITreeItem)((SelbeLiaLib.IMSController)FBObject).GetControllerHostItem(EControllerHostType.ect_Values));
					return host.ValuesConfig;
				}

				// Other items use the nearest controller ancestor and fall back to the host
				// computer when there is none.
				ITreeItemHlp parent = GetParent(EParentType.ptController);
				if (parent != null) {
					return parent.ValuesConfig;
				} else {
					return HostComputer.ValuesConfig;
				}
			}
		}

		public ValuesConfig DefaultValuesConfig {
			get {
				// In system-tree control mode the system tree root supplies the configuration
				// instead of this item's own chain.
				if(SelbeLiaHlp.Instance.UserMode == EUserMode.UM_SYSTEM_TREE_CONTROL) {
					return Project.SystemTreeRootItem.ValuesConfig;
				} else {
					return ValuesConfig;
				}
			}
		}

		public virtual object RTArchiveConfig {
			get {
				if (ObjectType == EObjectType.otController) {
					// Resolved the same way as ValuesConfig, but through the archive-configuration
					// host item.
					var host = CreateTreeItemHlp((SelbeLiaLib.ITreeItem)((SelbeLiaLib.IMSController)FBObject).GetControllerHostItem(EControllerHostType.ect_ArchiveConfig));
					return host.RTArchiveConfig;
				}

				ITreeItemHlp parent = GetParent(EParentType.ptController);
				if (parent == null) {
					return HostComputer.RTArchiveConfig;
				} else {
					return parent.RTArchiveConfig;
				}
			}
		}

		/// <summary>
		/// Returns a new list on every call. Each cached child is cast to ITreeViewElement, so a
		/// child that does not implement it throws InvalidCastException.
		/// </summary>
		List<AlvaVio.Library.ITreeViewElement> AlvaVio.Library.ITreeViewElement.Childs {
			get {
				var childs = new List<AlvaVio.Library.ITreeViewElement>();
				foreach (AlvaVio.Library.ITreeViewElement child in Childs) {
					childs.Add(child);
				}

				return childs;
			}
		}


		public ITreeObjectHlp InsertExistingObject(object itemObject, string name, ITreeObjectHlp prevItem)
		{
			// The class string is the .NET type's GUID in braced form, with no "S" prefix added.
			return CreateHlp(_treeItem.InsertExistingObject(itemObject, itemObject.GetType().GUID.ToString("B"), name, prevItem?.TreeObject));
		}

		public ITreeObjectHlp InsertExistingObjectEx(object itemObject, string name, ITreeObjectHlp prevItem, bool last)
		{
			return InsertExistingObjectEx(itemObject, itemObject.GetType().GUID.ToString("B"), name, prevItem, last);
		}

		public ITreeObjectHlp InsertExistingObjectEx(object itemObject, string clsid, string name, ITreeObjectHlp prevItem, bool last)
		{
			return CreateHlp(_treeItem.InsertExistingObjectEx(itemObject, clsid, name, prevItem?.TreeObject, last));
		}

		public ITreeObjectHlp InsertItemCopy(ITreeObjectHlp item)
		{
			// The copy goes through the project buffer. The result is whatever is last in Childs
			// after pasting, which is the new copy only when the paste appends it at the end.
			Project.Project.CopyItemsToBuff(new object[] { item.TreeObject });
			TreeItem.PasteItemsFromBuff(1);
			return Childs[Childs.Count - 1];
		}

		public void InsertItemCopy(ITreeObjectHlp item, int count)
		{
			Project.Project.CopyItemsToBuff(new object[] { item.TreeObject });
			TreeItem.PasteItemsFromBuff(count);
		}

		public void InsertItemsCopy(ITreeObjectHlp[] items, int count)
		{
			// массив объектов COM
			var itemsCOM = new object[items.Length];

			for (var i = 0; i < items.Length; i++) {
				itemsCOM[i] = items[i].TreeObject;
			}

			Project.Project.CopyItemsToBuff(itemsCOM);

			TreeItem.PasteItemsFromBuff(count);
		}

		public void InsertItemsCopy(ITreeObjectHlp[] items, int count, ITreeObjectHlp prevChild, EBufferFlags flags)
		{
			// массив объектов COM
			var itemsCOM = new object[items.Length];
			for (var i = 0; i < items.Length; i++) {
				itemsCOM[i] = items[i].TreeObject;
			}

			// The buffer belongs to the first item's project, so an empty array throws
			// IndexOutOfRangeException.
			items[0].Project.Project.CopyItemsToBuff(itemsCOM);

			TreeItem.PasteItemsFromBuffEx(count, prevChild?.TreeObject, (uint)flags);
		}

		public void InsertItemCopy(ITreeObjectHlp item, int count, ITreeObjectHlp prevChild, EBufferFlags flags)
		{
			InsertItemsCopy(new[] { item }, count, prevChild, flags);
		}

		public ITreeObjectHlp InsertItemCopy(ITreeObjectHlp item, ITreeObjectHlp prevChild, EBufferFlags flags)
		{
			InsertItemCopy(item, 1, prevChild, flags);
			// Returns the last entry of Childs after the paste.
			return Childs[Childs.Count - 1];
		}

		public EProgramFeature? RequiredFeauture
		{
			get
			{
				// Only folder-type items are checked; any other type has no required feature.
				if (ObjectType == EObjectType.otFolder || ObjectType == EObjectType.OT_FOLDAPPL)
				{
					var obj = FBObject;
					// .NET objects declare the feature through FeatureRequireAttribute on their
					// class; COM objects are matched by CLSID instead.
					if (!obj.GetType().IsCOMObject) {
						var attr = (FeatureRequireAttribute)Attribute.GetCustomAttribute(obj.GetType(), typeof(FeatureRequireAttribute));
						if (attr != null) {
							return attr.Feature;
						}
					} else {
						// Колхоз для объектов с OT_FOLDER или OT_FOLDAPPL, которые не наследуют атрибуты FeatureRequireAttribute в своих классах.
						var featureNames = "953F1FCB-BA66-439D-B01C-9B70AE64B06C,EF4E2F03-7719-4DBF-839A-7B2D1179BF59,B0E88961-4147-11D4-A0A7-006008677772,F1633BE1-2A93-497D-8720-D0F34EC104B2";
						// The upper-cased CLSID text is searched for inside the comma-joined list,
						// and a match means ProgramVisual.
						if (featureNames.Contains(ObjectCLSID.ToString().ToUpper())) {
							return EProgramFeature.ProgramVisual;
						}
					}
				}
				return null;
			}
		}

		public int GetExternalLinksCount(EMSLinkType sType)
		{
			return _treeItem.get_ExternalLinksCount(sType);
		}

		public int GetExternalLinksCount()
		{
			// The largest of four link counts. For example counts of 2, 5, 0 and 1 give 5.
			var value = GetExternalLinksCount(EMSLinkType.ltPropsAsObject);
			value = Math.Max(value, GetExternalLinksCount(EMSLinkType.ltUserData));
			value = Math.Max(value, GetExternalLinksCount(EMSLinkType.ltProps));
			value = Math.Max(value, GetExternalLinksCount(EMSLinkType.ltLibInstNetNodes));
			return value;
		}

		public int GetExternalMaxLinksCount()
		{
			// Same maximum as GetExternalLinksCount, but with ltLogic taking the place of
			// ltPropsAsObject.
			var value = GetExternalLinksCount(EMSLinkType.ltLogic);
			value = Math.Max(value, GetExternalLinksCount(EMSLinkType.ltUserData));
			value = Math.Max(value, GetExternalLinksCount(EMSLinkType.ltProps));
			value = Math.Max(value, GetExternalLinksCount(EMSLinkType.ltLibInstNetNodes));
			return value;
		}

		public void ChangeChildsOrder(ITreeObjectHlp[] childs)
		{
			// The COM objects are passed in the given array order.
			TreeItem.ChangeChildsOrder(childs.Select((child) => child.TreeObject).ToArray());
		}

		public void UpdateVisibleState()
		{
			TreeItem.UpdateVisibleState();
		}

		public ERTItemState RTItemState
		{
			get { return (ERTItemState)_treeItem.RTItemState; }
			set { _treeItem.RTItemState = (int)value; }
		}

		public event TreeObjectChangeDelegate ChildItemRemoved;

		public void FireChildItemRemoved(ITreeObjectHlp child, EItemWrapperNotifyKind kind)
		{
			// Arguments are packed as child then kind and handed to FireEventHlp.
			FireEventHlp.FireEvent(ChildItemRemoved, new object[] { child, kind });
		}

		public event TreeObjectChangeDelegate ChildItemChanged;

		public void FireChildItemChanged(ITreeObjectHlp child, EItemWrapperNotifyKind kind)
		{
			FireEventHlp.FireEvent(ChildItemChanged, new object[] { child, kind });
		}

		public bool IsChild(ITreeObjectHlp item)
		{
			// Walks up the Parent chain from item until it reaches this or runs out of parents. An
			// item passed as this counts as its own child, and null gives false.
			while(item != this && item != null) {
				item = item.Parent;
			}
			return item == this;
		}

		public event TreeObjectChangingDelegate ChildItemRemoving;
		public void FireChildItemRemoving(ITreeObjectHlp child, EItemWrapperNotifyKind kind, object data, ref object outData, ref EItemWrapperNotifyResult result)
		{
			// Handlers can change outData and result through ref. With no subscribers both keep
			// the values the caller passed in.
			if (ChildItemRemoving != null) {
				ChildItemRemoving(child, kind, data, ref outData, ref result);
			}
		}

		public event TreeObjectChangingDelegate ChildItemChanging;
		public void FireChildItemChanging(ITreeObjectHlp child, EItemWrapperNotifyKind kind, object data, ref object outData, ref EItemWrapperNotifyResult result)
		{
			if (ChildItemChanging != null) {
				ChildItemChanging(child, kind, data, ref outData, ref result);
			}
		}

		public ScheduleActionsHlp ScheduleActions {
			get {
				// The schedule object is created from its CLSID on first access and stored as a
				// property, so later calls reuse the same object; each call still returns a new
				// wrapper.
				var items = (ISchedule)Properties.GetProperty(CatID.Schedule, (int)PropID.Schedule.ScheduleObject, false);
				if (items == null) {
					items = (ISchedule)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("D5A62B71-FD13-47C8-B899-85ABDE0B101C")));
					Properties.SetProperty(CatID.Schedule, (int)PropID.Schedule.ScheduleObject, items);
				}
				return new ScheduleActionsHlp(items);
			}
		}

		public void ChangeItemClass(Guid clsid, string iconFile, bool createScript)
		{
			// The Guid is passed as a braced string.
			TreeItem.ChangeItemClass(clsid.ToString("B"), iconFile, createScript);
		}

		public void ApplyChange(string operation, IEnumerable<ITreeObjectHlp> changedItems)
		{
			if (_treeItem == null) {
				return;
			}
			// дополняем операцию
			if (!string.IsNullOrEmpty(operation) && operation.IndexOf('\n') < 0 && !operation.StartsWith(".")) {
				operation = operation + " " + Name + "\n" + operation + " " + DisplayName;
			}
			string strObjListID = null;
			if (changedItems != null) {
				// The IDs of the changed items are joined with commas; a null collection passes
				// null.
				strObjListID = changedItems.Select(item => item.ID).GetArrayString(0, ",");
			}
			_treeItem.ApplyChangeEx(operation, strObjListID, 0);
		}

		/// <summary>
		/// A new events list is created on every access.
		/// </summary>
		public FBEventsList FBEvents { get { return new FBEventsList(this); } }

		public bool ScanInSlave {
			get {
				return _numProperties.GetBoolProperty(CatID.Scans, (int)PropID.Scans.ScanInSlave, true);
			}
		}

		protected override bool GetShowInTrend()
		{
			// параметр, по умолчанию берет свое значение из родительских элементов.
			if (!_numProperties.GetBoolProperty(CatID.General, (int)PropID.General.ShowInTrend, true)) {
				return Childs.Any(v => v.ShowInTrend);
			}
			return true;
		}

		protected override bool GetShowInJournal()
		{
			// параметр, по умолчанию берет свое значение из родительских элементов.
			if (!_numProperties.GetBoolProperty(CatID.General, (int)PropID.General.ShowInJournal, true)) {
				return Childs.Any(v => v.ShowInJournal);
			}
			return true;
		}

		protected override bool GetShowInInternetClient()
		{
			// параметр, по умолчанию берет свое значение из родительских элементов.
			if (!_numProperties.GetBoolProperty(CatID.General, (int)PropID.General.ShowInInternetClient, true)) {
				return Childs.Any(v => v.ShowInInternetClient);
			}
			return true;
		}

		protected override bool GetShowInWindow()
		{
			// параметр, по умолчанию берет свое значение из родительских элементов.
			if (!_numProperties.GetBoolProperty(CatID.General, (int)PropID.General.ShowInWindow, true)) {
				return Childs.Any(v => v.ShowInWindow);
			}
			return true;
		}
	}
}
