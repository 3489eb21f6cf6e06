/*
 * Keeps an item's children, RefName, sibling order and configured links consistent as the item
 * changes, and inserts or deletes children inside undoable transactions. Property-change handlers
 * check display names, copy DisplayName into RefName when the item has no RefName property of its
 * own, and clear the cached DefId. When a configured property changes, they call UpdateChilds, but
 * only if NeedUpdateChilds says the item governs its own children. InsertChild creates the item,
 * resolves its DefId and name, and assigns a sibling index before adding the Own link. Delete
 * loads the subtree, sends BeforeDelete, and can delete dependents found by FindDependentElements.
 * It then sends OnDelete, drops the Own link and hands over to DeleteInMemory, which removes
 * children, then links, then the item itself.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using AlvaVio.Library;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Project.LongOperations;
using AlvaVio.Framework.Core.Services.Project.ProjectDialog;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.Core.Services.Item.LinksManagement;
using AlvaVio.Framework.Core.Services.Item.Inheritance;

using P = AlvaVio.Framework.Core.Properties;

#endregion

namespace AlvaVio.Framework.Core.Services.Item.ItemsManagement
{
	public partial class ItemsManagementService : ItemService, IDisposable, INotifyPropertyChanged
	{
		#region Implementation of callbacks

		/// <summary>
		/// The first block reacts only when the changed item is this service's own item. The
		/// rebuild check below runs for any item that reports a SetProperty through this event.
		/// </summary>
		private void ItemInstanceOnItemPropertyChanged( object sender, NotifyItemPropertyChangedEventEventArgs e )
		{
			if( e.Item == this.ItemInstance )
			{
				if( e.PropertyType == CommonProperties.DisplayName )
				{
					if( !e.IsRecordedAction )
					{
						// A non-string or null value passes the check. A value such as "Pump.1"
						// throws, but only for changes whose IsRecordedAction is false.
						string newDisplayName = e.NewValue as string;
						if( newDisplayName != null && newDisplayName.Contains( '.' ) )
							throw new ArgumentException( string.Format( P.Resources.ItemInstance_DisplayName_Имя_элемента___0___не_должно_содержать_символа__, e.NewValue ) );
					}

					// RefName follows DisplayName only while the item has no RefName property of
					// its own and its position definition gives no RefName. Both the old and new
					// names are passed through CorrectRefName, and the recorded-action context is
					// forwarded, so the derived change travels with the original one.
					if( this.ItemInstance.FindProperty( CommonProperties.RefName ) == null )
					{
						var nodeDef = this.ItemPosition.ItemDef;
						if( nodeDef == null || string.IsNullOrEmpty( nodeDef.RefName ) )
							this.ItemInstance.OnPropertyChanged( CommonProperties.RefName,
								ItemInstance.CorrectRefName( (string) e.OldValue ),
								ItemInstance.CorrectRefName( (string) e.NewValue ),
								e.IsRecordedAction, e.RecordedActionContext, null, e.RecordedActionContextItems );
					}
				}
				else if( e.PropertyType == CommonProperties.DefId )
				{
					this._defID = null;
				}
			}

			// The children are rebuilt only for a SetProperty that is not a recorded action, while
			// notifications are unlocked and the item is not being deleted. A null PropertyType,
			// or a PropertyType.Any key in the map, matches any property.
			if( e.Action == NotifyItemPropertyChangedAction.SetProperty
				&& !e.IsRecordedAction && this.Config.ChildItems != null && this.LockNotifications == false
				&& this.ItemInstance.DeletingItem == false )
			{
				if( this.Config.UpdateChildByPropertyChange.Count > 0 )
				{
					if( e.PropertyType == null
						|| this.Config.UpdateChildByPropertyChange.ContainsKey( e.PropertyType )
						|| this.Config.UpdateChildByPropertyChange.ContainsKey( PropertyType.Any ) )
					{
						if( this.NeedUpdateChilds() )
							this.UpdateChilds( this.ItemInstance, this.Config.ChildItems, NotifyLoadItemReason.Update );
					}
				}
			}
		}

		/// <summary>
		/// For each configured (locator, property) pair, the child found by the locator is compared
		/// with the item that changed. The children are rebuilt only when the changed child is
		/// exactly that one. Several matching pairs can each trigger their own UpdateChilds.
		/// </summary>
		private void ItemInstanceOnChildItemPropertyChanged( object sender, NotifyItemPropertyChangedEventEventArgs e )
		{
			if( e.Action == NotifyItemPropertyChangedAction.SetProperty
				&& !e.IsRecordedAction && this.Config.ChildItems != null
				&& this.LockNotifications == false && this.ItemInstance.DeletingItem == false
				&& this.NeedUpdateChilds() )
			{
				foreach( var t in Config.UpdateChildsByChildPropertyChange )
				{
					if( e.PropertyType == null || t.Item2 == e.PropertyType )
					{
						ItemInstance item = t.Item1.FindOne( this.ItemInstance );
						if( item == e.Item )
							this.UpdateChilds( this.ItemInstance, this.Config.ChildItems, NotifyLoadItemReason.Update );
					}
				}
			}
		}

		/// <summary>
		/// The parent's cached ordered list may be stale once any child's index moves, so the
		/// parent is asked to lock sibling-index changes instead of trusting it.
		/// </summary>
		internal void OnSiblingIndexChanged( object oldValue, object newValue, bool isRecordedAction )
		{
			// при изменении порядка больше не знаем точного состояния OrderedChilds в родителе
			if( this.ItemInstance.Parent != null && this.ItemInstance.Parent.ManagementService._orderedChilds != null )
				this.ItemInstance.Parent.ManagementService.LockSiblingIndexChanges();
		}

		/// <summary>
		/// Reacts to lifecycle events: load, create, type change and delete. Several branches can
		/// run for one event; for example, Load passes through the first three blocks.
		/// </summary>
		protected virtual void ItemInstanceItemChanged( object sender, NotifyItemChangedEventEventArgs e )
		{
			if( e.Action == NotifyItemChangedAction.Load )
			{
				var loadItem = (NotifyLoadItemChangedEventEventArgs) e;
				if( loadItem.Reason == NotifyLoadItemReason.Inherit && this.ItemInstance.Parent != null )
				{
					// этот блок оставлен на случай некорректных отношений между элементами: если у parent нет ChildItemDef соответсвующего DefId,
					// то при наследовании будет проблема
					ItemPositionData parentPos = this.ItemInstance.Parent.ManagementService.ItemPositionForChildItems;
					// Example: a child loaded by inheritance with DefId 5, whose parent's
					// definition has no child entry 5, gets its DefId reset to the default.
					if( parentPos.ItemDef == null || parentPos.ItemDef.ChildItems == null || parentPos.ItemDef[this.DefId] == null )
					{
						if( LoggingService.Enable )
							LoggingService.Log( "Сброс DefId ({0}) при наследовании {1}", this.DefId, this.ItemInstance );
						this.ItemInstance.ResetProperty( CommonProperties.DefId );
					}
				}
			}

			if( e.Action == NotifyItemChangedAction.Create || e.Action == NotifyItemChangedAction.Load )
			{
				if( this.Config.ChildItems != null && this.Config.ChildItems.ChildItems.Count > 0
					&& this.NeedUpdateChilds() )
				{
					// A newly created item builds its children with reason New. A loaded item
					// passes on the reason carried by its load event.
					if( e.Action == NotifyItemChangedAction.Create )
						this.UpdateChilds( NotifyLoadItemReason.New );
					else if( e.Action == NotifyItemChangedAction.Load )
						this.UpdateChilds( ( (NotifyLoadItemChangedEventEventArgs) e ).Reason );
				}
			}
			if( e.Action == NotifyItemChangedAction.Created || e.Action == NotifyItemChangedAction.Load )
			{
				// Created and Load both pass create = true, so link definitions restricted to the
				// Create condition also apply when an item is loaded.
				if( this.ItemInstance.Parent != null )
				{
					var parent = this.ItemInstance.UngroupedParent;
					var parentPos = parent.ManagementService.ItemPositionForChildItems;
					this.UpdateSetLinks( parentPos, parent, true );
				}
			}
			else if( e.Action == NotifyItemChangedAction.BeforeTypeChanged )
			{
				if( !e.IsRecordedActionInScope( this.ItemInstance ) && this.Config.ChildItems != null
					&& this.Config.ChildItems.ChildItems.Count > 0 )
				{
					var parentPos = ItemPosition;
					// This is the same test as in NeedUpdateChilds. The snapshot is skipped when a
					// controlling parent's definition manages this item's children.
					bool isParentWithChilds = parentPos.ControllingParent != ItemInstance
						&& parentPos.ItemDef.ChildItems.Count > 0
						&& ( parentPos.ItemDef.Rules & ChildItemDef.ManagementRules.ManagedByType ) == 0;
					if( !isParentWithChilds )
						this.OnBeforeTypeChanged();
				}
			}
			else if( e.Action == NotifyItemChangedAction.TypeChanged )
			{
				// Both caches depend on the item's type and DefId, so they are cleared before the
				// children are rebuilt for the new type.
				this._hasDefRule = null; // Сброс закэшированного правила
				this._defID = null;

				if( !e.IsRecordedActionInScope( this.ItemInstance ) && this.Config.ChildItems != null
					&& this.Config.ChildItems.ChildItems.Count > 0 )
				{
					var parentPos = ItemPosition;
					bool isParentWithChilds = parentPos.ControllingParent != ItemInstance
						&& parentPos.ItemDef.ChildItems.Count > 0
						&& ( parentPos.ItemDef.Rules & ChildItemDef.ManagementRules.ManagedByType ) == 0;
					if( !isParentWithChilds )
						this.UpdateChilds( NotifyLoadItemReason.TypeChanged );
				}
			}
			else if( e.Action == NotifyItemChangedAction.BeforeDelete )
			{
				// Every item in ParentsList loses its cached _availableDefs, so it is worked out
				// again after this item goes away.
				foreach( var pv in this.ItemInstance.ParentsList)
				{
					pv.ManagementService._availableDefs = null;
				}
			}
		}

		/// <summary>
		/// Returns false when another controlling parent has a definition that lists child items
		/// and is not ManagedByType. In that case the parent's definition, not this item's
		/// configuration, decides the children. An item whose controlling parent is itself always
		/// returns true.
		/// </summary>
		private bool NeedUpdateChilds()
		{
			var parentPos = ItemPosition;
			bool isParentWithChilds = parentPos.ControllingParent != ItemInstance
				&& parentPos.ItemDef.ChildItems.Count > 0
				&& ( parentPos.ItemDef.Rules & ChildItemDef.ManagementRules.ManagedByType ) == 0;
			if( isParentWithChilds )
				return false;
			return true;
		}

		private void OnBeforeTypeChanged()
		{
			if( this.ItemInstance.Childs.Any() )
			{
				this._refNameToChild = new Dictionary<string, ItemInstance>();
				// If two children share a RefName, the later one overwrites the earlier one in the
				// map.
				foreach( var c in this.ItemInstance.Childs )
					this._refNameToChild[c.RefName] = c;
			}
			else
				this._refNameToChild = null;
		}

		/// <summary>
		/// For each set-link definition whose condition applies and whose filter matches, the outer
		/// item is found under the controlling parent and the local item under this item. A link is
		/// set only when both exist and the local item does not already reach the outer one in the
		/// given direction, so repeated calls do not add duplicate links.
		/// </summary>
		internal void UpdateSetLinks( ItemPositionData pos, ItemInstance contextItem, bool create )
		{
			if( pos.ItemDef != null && pos.ItemDef.SetLinkDefs != null )
			{
				foreach( var sld in pos.ItemDef.SetLinkDefs )
				{
					if( sld.ConditionType == ChildItemDef.SetLinkConditionType.CreateOrUpdate ||
						( create && sld.ConditionType == ChildItemDef.SetLinkConditionType.Create ) )
					{
						if( sld.Filter == null || sld.Filter.Match( this.ItemInstance, contextItem ) )
						{
							var outer = pos.ControllingParent.FindChildByRefName( sld.OuterPath );
							var local = this.ItemInstance.FindChildByRefName( sld.LocalPath );
							if( local != null && outer != null
								&& local.FollowLink( sld.LinkType, sld.LinkDirection ).Contains( outer ) == false )
								local.GetService<LinksManagementService>().SetLink( sld.LinkType, outer );
						}
					}
				}
			}
		}
		#endregion

		#region UpdateChilds
		public void UpdateChilds( NotifyLoadItemReason reason )
		{
			UpdateChilds( this.ItemInstance, Config.ChildItems, reason );
		}
		#endregion

		#region InsertChild

		public ItemInstance InsertChild( ItemType itemType )
		{
			return this.InsertChild( itemType, null );
		}

		public ItemInstance InsertChild( ItemType itemType, ItemInstance insertBefore )
		{
			// Passes the defaults on to the full overload: no names or format, number base 1, no
			// DefId, sibling order 0, no init action.
			return this.InsertChild( itemType, insertBefore, null, null, null, 1, null, 0, null );
		}

		public ItemInstance InsertChild( ItemType itemType, string displayName, ILongOperation longOperation = null )
		{
			return this.InsertChild( itemType, displayName, null, longOperation );
		}

		public ItemInstance InsertChild( ItemType itemType, string displayName, string refName, ILongOperation longOperation = null )
		{
			return this.InsertChild( itemType, null, displayName, refName, longOperation );
		}

		public ItemInstance InsertChild( ItemType itemType, ItemInstance insertBefore, string displayName,
			string refName, ILongOperation longOperation = null )
		{
			return this.InsertChild( itemType, insertBefore, displayName, refName, null, 1, null, 0, null,null, longOperation );
		}

		/// <summary>
		/// All creation steps are grouped in one transaction, which is committed with the child's
		/// full name once the child is linked and indexed.
		/// </summary>
		public ItemInstance InsertChild( ItemType itemType, 
			ItemInstance insertBefore, string displayName, string refName, string displayNameFormat, int displayNameNumberBase = 1,
			int? defId = null, int siblingOrder = 0, Action<ItemInstance,ItemInstance> initAction = null, ChildItemDef def=null, ILongOperation longOperation = null)
		{
			if( displayName != null )
				displayName = ItemInstance.CorrectDisplayName( displayName );

			using( LongOperationsHelper.StartNestedOrStub( longOperation, 1 ) )
			using( Transaction transaction = this.ItemInstance.ActionManager.CreateTransaction( P.Resources.ItemsManagementService_InsertChild_Вставка_элемента ) )
			{
				ItemInstance childItem = this.ProjectInstance.ManagementService.CreateItem( itemType, false );

				// DefId is chosen in this order: an explicit defId argument; otherwise the given
				// definition's DefId if it is non-zero; otherwise the first child definition of
				// the parent position whose RefName equals refName. A definition found by RefName
				// is kept in def and is also used for naming below.
				if( !defId.HasValue )
				{
					if( def != null)
					{
						if( def.DefId != 0 )
							defId = def.DefId;

					}
					else if( !string.IsNullOrEmpty( refName ) )
					{
						var parentPos = this.ItemPositionForChildItems;
						if( parentPos.ItemDef != null && parentPos.ItemDef.ChildItems != null )
						{
							def = parentPos.ItemDef.ChildItems.FirstOrDefault( itemDef => itemDef.RefName == refName );
							if( def != null )
							{
								defId = def.DefId;
								if( def.DefId == 0 )
									TimedTrace.WriteTimedWithStack( "DefId == 0 : parent={0} refName={1}", this.ItemInstance, refName );
							}
						}
					}
				}

				// A DefId of 0 counts as "no definition" and is never stored.
				if( defId.HasValue && defId.Value != 0 )
					childItem.SetProperty( CommonProperties.DefId, defId.Value );

				bool isChildNameCreationFunc = false;
				// The custom name function is consulted only when no name was given, or when the
				// given name equals the definition's default name. If it returns null, the format
				// rules below apply instead.
				if( ( displayName == null )
					|| ( def != null && displayName == def.DisplayName ) )
					if( ChildNameCreationFunc != null )
					{
						string name = ChildNameCreationFunc(childItem, def);
						if (name != null)
						{
							displayName = name;
							isChildNameCreationFunc = true;
						}
					}

				if( isChildNameCreationFunc == false)
					if( displayNameFormat != null && displayNameFormat != FixedDisplayNameFormat )
					{
						// With a format containing "{Number}", number base 1, and names for 1 and
						// 2 already taken, the loop stops at 3. A format holding only "{Number1}"
						// skips the loop: number stays 0, so it becomes "1". A format equal to
						// FixedDisplayNameFormat leaves the name untouched.
						string baseDisplayName = displayName ?? itemType.DisplayName;
						// проверка символа '.' в имени элементов контролируется в методе ItemInstanceOnItemPropertyChanged
						displayName = FormatDisplayName( baseDisplayName, displayNameFormat, 0 );

						if( displayNameFormat.Contains( "{Number}" ) )
						{
							int number = displayNameNumberBase;
							var existingNames = GetExistingNamesForNewItem( childItem );
							while( existingNames.Contains( FormatDisplayName( baseDisplayName, displayNameFormat, number ) ) )
								number++;
							displayName = FormatDisplayName( baseDisplayName, displayNameFormat, number );
						}
					}

				// Null or empty names are not set, so the item keeps its default name.
				if( !string.IsNullOrEmpty( displayName ) )
					childItem.SetProperty( CommonProperties.DisplayName, displayName );

				if( !string.IsNullOrEmpty( refName ) )
					childItem.SetProperty( CommonProperties.RefName, refName );

				if( initAction != null )
					initAction(this.ItemInstance, childItem);

				// The index is assigned before the Own link exists, which is why
				// CheckSiblingIndexes runs afterwards.
				this.SetChildSiblingIndex( childItem, insertBefore, siblingOrder );

				this.ProjectInstance.ManagementService.AddLink( CommonLinks.Own, ItemInstance, childItem );

                // SiblingIndex менялись до добавления childItem в parent, поэтому исправляем их существующей функцией
				this.CheckSiblingIndexes();
				childItem.OnCreated();

				transaction.Commit( P.Resources.ItemsManagementService_InsertChild_Добавить_ + childItem.FullName );
				return childItem;
			}
		}

		/// <summary>
		/// Without insertBefore, the scan walks back from the end past children whose SiblingOrder
		/// is larger than the new one; those children are shifted up by one. Example: orders [0, 0,
		/// 5] and a new order of 0 give index 2, and the last child moves to 3. With insertBefore,
		/// the child takes that item's index and every child at or above it moves up by one.
		/// </summary>
		public void SetChildSiblingIndex( ItemInstance childItem,
			ItemInstance insertBefore, int siblingOrder )
		{
			if( this.ItemInstance.Childs.Count == 0 )
			{
				childItem.SiblingIndex = 0;
				return;
			}

			var orderedChilds = this.CurrentOrderedChilds;
			int insertIndex;
			if( insertBefore == null )
			{
				insertIndex = orderedChilds.Count;
				while( insertIndex > 0 && orderedChilds[insertIndex - 1].ManagementService.SiblingOrder > siblingOrder )
					insertIndex--;

				if( insertIndex < orderedChilds.Count )
				{
					foreach( ItemInstance orderedChild in orderedChilds.Skip( insertIndex ).ToArray() )
						orderedChild.SiblingIndex++;
				}
			}
			else
			{
				insertIndex = insertBefore.SiblingIndex;
				foreach( ItemInstance child in this.ItemInstance.Childs )
					if( child.SiblingIndex >= insertIndex )
						child.SiblingIndex++;
			}
			childItem.SiblingIndex = insertIndex;
		}
		#endregion

		/// <summary>
		/// Example with number 2: "{Number}" becomes "2" and "{Number1}" becomes "3". Replacing
		/// "{Number}" leaves "{Number1}" untouched, because the latter has no "}" right after
		/// "Number".
		/// </summary>
		public static string FormatDisplayName( string displayName, string displayNameFormat, int number )
		{
			return displayNameFormat
				.Replace( FixedDisplayNameFormat, displayName )
				.Replace( "{Number}", number.ToString() )
				.Replace( "{Number1}", ( number + 1 ).ToString() );
		}

		/// <summary>
		/// The deletion is not a recorded action, has no context item and uses default flags.
		/// </summary>
		public void Delete( bool showWindowWithDependentElement = false )
		{
			Delete( false, null, showWindowWithDependentElement );
		}

		/// <summary>
		/// Удаляет элемент.
		/// Выполняются действия: ItemInstance.OnBeforeDelete( isRecordedAction, recordedActionContext, recordedActionContextItems ),
		///  ItemInstance.OnDelete( isRecordedAction, recordedActionContext, recordedActionContextItems ),
		///  ProjectInstance.DeleteLink - если удалятеся связь
		///  ItemInstance.DeleteInMemory | isRecordedAction,
		/// </summary>
		/// <param name="isRecordedAction">Режим удаления. Обычно значение false. Если значение false, записывется в историю модификаций и будет доступно отмены операции</param>
		/// <param name="recordedActionContext">Вспомогательный параметр. Объект используется при обработке удаления элемента в методах OnBeforeDelete и OnDelete, для отличия удаления внутри которого произошло удаление элементов.</param>
		/// <param name="flags">Набор флагов для настройки режима удаления элемента</param>
		public void Delete( bool isRecordedAction, ItemInstance recordedActionContext, bool showWindowWithDependentElement = false,
			NotifyItemEventFlags flags = NotifyItemEventFlags.None )
		{
			// Repeated or nested calls for an item already being deleted return at once; an
			// already disposed item also writes a trace.
			if( this.ItemInstance.DeletingItem )
			{
				if( ItemInstance.Disposed )
					TimedTrace.WriteTimedWithStackAndShow( "!!!Удаление уже удаленного элемента " + ItemInstance );
				return;
			}

			// загружаем всех потомков и все отношения внутри
			this.ProjectInstance.RequestItems( new[] { this.ItemInstance }, ItemReaderRequestFollowLinks.AllChildsWithReferences, true, true );

			// BeforeDelete is sent unless the NotNotifyBeforeDelete flag is set. It goes out
			// before the transaction is created and before any dependent is touched.
			if( ( flags & NotifyItemEventFlags.NotNotifyBeforeDelete ) == 0 )
				ItemInstance.NavigateChilds( child => child.OnBeforeDelete( isRecordedAction, recordedActionContext, null, flags ), true );

			using( Transaction transaction = ItemInstance.ActionManager.CreateTransaction( P.Resources.ItemsManagementService_Delete_Удаление_ + ItemInstance.CachedFullName ) )
			{
				ItemInstance item = this.ItemInstance;
				ItemInstance parentItem = item.Parent;

				this._lockNotifications = true;
				try
				{
					// If the user cancels the dialog, the method returns: the transaction is not
					// committed and the finally block still clears the lock. Selected dependents
					// are deleted in reverse order, and those inside this item's own subtree are
					// skipped because they go with it. Without a dialog service, every dependent
					// found is deleted.
					if( showWindowWithDependentElement )
					{
						IEnumerable<ITreeViewElement> mas = FindDependentElements(ItemInstance);
						IProjectDialogService dialogService = ProjectInstance.GetService<IProjectDialogService>();
						if( dialogService != null )
						{
							ITreeViewElement[] treeOneElement = mas as ITreeViewElement[] ?? mas.ToArray();
							if( treeOneElement.Length > 0 )
							{
								IEnumerable<ITreeViewElement> selectedItems;
								if( dialogService.ShowItemDeleteDialog( treeOneElement, out selectedItems ) )
								{
									var items = ( selectedItems as IList<ITreeViewElement> ?? selectedItems.ToList() );
									if( selectedItems != null && items.Count > 0 )
									{
										foreach( var element in items.OfType<ItemTreeNode>().Reverse() )
										{
											if( !ItemInstance.IsChild( element.RootNode ) )
											{
												ItemsManagementService service = element.RootNode.GetService<ItemsManagementService>();
												service?.Delete( isRecordedAction, element.RootNode, false );
											}
										}
									}
								}
								else
									return;
							}
						}
						else
						{
							foreach( var element in mas.OfType<ItemTreeNode>().Reverse() )
							{
								element.RootNode.GetService<ItemsManagementService>().Delete( isRecordedAction,element.RootNode, false );
							}
						}
					}

					// Deleting dependents can dispose this item too, in which case the remaining
					// steps are skipped.
					if( !item.Disposed )
					{
						item.NavigateChilds( child =>
						{
							child.OnDelete( isRecordedAction, recordedActionContext, null, flags );
						}, false );

						// The Own link to the parent is removed before DeleteInMemory runs, using
						// the same flags and context.
						if( parentItem!=null )
							ProjectInstance.DeleteLink( CommonLinks.Own, parentItem, item, 
								isRecordedAction, true, recordedActionContext, flags: flags );

						DeleteInMemory( isRecordedAction, recordedActionContext );
					}
				}
				finally
				{
					this._lockNotifications = false;
				}

				transaction.Commit();
			}
		}

		/// <summary>
		/// Walks the subtree and, for each item, looks at its non-Own links whose link type has a
		/// required direction the item does not hold. The item on the other end is a dependent if
		/// it lies outside this service's item subtree and CanDelete allows it; its own dependents
		/// are gathered recursively into a nested node. Items without dependents add nothing, and
		/// so do inheritor items that have no LinkToAncestor.
		/// </summary>
		public IEnumerable<ITreeViewElement> FindDependentElements(ItemInstance instance)
		{
			var treeOneElement = new List<ITreeViewElement>();
			instance.NavigateChilds(item =>
			{
				var dependent = new List<ItemTreeNode>();
				var inhService = item.GetService<InheritorItemService>();
				if( inhService==null || inhService.LinkToAncestor!=null )
				{
					foreach( LinkInstance link in item.LinksExceptOwn.ToArray() )
					{
						LinkDirection direction = link.GetDirection( item );

						// добавлена проверка, что Отношение не в одну сторону.  Иначе бывает, что  "родителя" стирают изза отношения к дочернему элементу.
						if( link.LinkType.RequredDirection.HasValue && direction != link.LinkType.RequredDirection )
						{
							ItemInstance dependentItem = link.GetOtherItem( item );
							if( !ItemInstance.IsChild( dependentItem ) && dependentItem.ManagementService.CanDelete() )
							{
								ItemTreeNode element = new ItemTreeNode( dependentItem, FindDependentElements( dependentItem ).ToList() );
								dependent.Add( element );
							}
						}
					}
				}
				if( dependent.Count > 0 )
					treeOneElement.Add(new ItemTreeNode(item, dependent));
			}, true );

			return treeOneElement;
		}

		private void DeleteInMemory( bool isRecordedAction, ItemInstance recordedActionContext,
			ISet<ItemInstance> recordedActionContextItems = null )
		{
			ItemInstance item = ItemInstance;
			ItemInstance parentItem = item.Parent;

			//удаляем потомков
			foreach( ItemInstance childItem in new List<ItemInstance>( item.OrderedChilds ).Reverse<ItemInstance>() )
				childItem.ManagementService.DeleteInMemory( isRecordedAction, recordedActionContext );

			// удаляем все отношения у потомка
			int loopCounter = 0;
			// Deleting a link can trigger handlers that add new ones, so passes repeat up to
			// ValueWeightDefValue times until no links remain. Each pass deletes links in
			// SortOrder order, but only those the item can still follow.
			while( loopCounter++ < ValueWeightDefValue )
			{
				LinkInstance[] links = item.Links.OrderBy( link => link.LinkType.SortOrder ).ToArray();
				foreach( LinkInstance link in links )
				{
					if( item.FollowLink( link.LinkType, link.Source == item ? LinkDirection.Forward : LinkDirection.Backward ).Contains( link.GetOtherItem( item ) ) )
						this.ProjectInstance.DeleteLink( link.LinkType, link.Source, link.Target, isRecordedAction, true, recordedActionContext );
				}

				if( item.Links.Count() == 0 )
					break;

				TimedTrace.WriteTimedWithStackAndShow( "!Во время удаления были добавлены отношения (итерация {0}) {1}", loopCounter, item.Links.GetArrayString() );
			}

			// OnDeleted and the parent's Deleted notice both come after all links are gone; only
			// then is the item removed from the project.
			item.OnDeleted( isRecordedAction, recordedActionContext );
			if( parentItem != null )
				parentItem.InvokeChildItemChanged(
					new NotifyItemChangedEventEventArgs( item, NotifyItemChangedAction.Deleted )
					{
						IsRecordedAction = isRecordedAction,
						RecordedActionContext = recordedActionContext,
						RecordedActionContextItems = recordedActionContextItems
					} );

			//удаляем из проекта
			ProjectInstance.RemoveItem( item, true );
		}
	}
}
