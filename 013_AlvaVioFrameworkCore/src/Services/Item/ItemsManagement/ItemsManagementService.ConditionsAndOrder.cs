/*
 * Part of the items management service for one item: builds condition-based "insert as" and
 * link-setting commands, inserts children through child-definition conditions, and moves or
 * reorders children by rewriting their SiblingIndex values. Command lists are built per source
 * item, and the multi-item overloads return the list built for the first one. Reordering keeps a
 * parent's SiblingIndex values a 0-based sequence with no gaps or duplicates. CheckSiblingIndexes
 * verifies this in debug logging mode, and ExecutionContext_AfterActionDone verifies it after an
 * action run under LockSiblingIndexChanges. Moves and reorders run inside action-manager
 * transactions, and a reorder within one parent is carried out by that parent's service.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Xml.Serialization;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Properties;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item.Inheritance;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement.Triggers;
using AlvaVio.Framework.Core.Services.Item.PropertiesSet;
using AlvaVio.Framework.Core.Services.Project.UndoRedo;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Library.Attributes;
using AlvaVio.Library.Collections;
using AlvaVio.Library.Helpers;
using AlvaVio.Library.Linq;

namespace AlvaVio.Framework.Core.Services.Item.ItemsManagement
{
	/// <summary>
	/// Сервис управления дочерними элементами.
	/// </summary>
	public partial class ItemsManagementService : ItemService, IDisposable, INotifyPropertyChanged
	{
		#region InsertCommand

		/// <summary>
		/// Команды "добавить как"
		/// </summary>
		public List<ConditionCommand> GetInsertbyConditionCommand(ItemInstance[] sources)
		{
			// Group items are expanded into their ungrouped children first, so commands are
			// computed for the actual members rather than for the group.
			var ungroupped = GetUngrouppedItems(sources);

			// If no items remain, FirstOrDefault gives null, the single-source overload returns
			// null, and an empty list is returned.
			var result = GetInsertbyConditionCommand(ungroupped.FirstOrDefault());
			if (result == null)
			{
				return new List<ConditionCommand>();
			}
			if (result.Count == 0)
			{
				return result;
			}

			// The lists for the remaining items are built and trimmed of commands absent from
			// result, but the returned list is always the one built for the first item.
			for (int i = 1; i < ungroupped.Count; i++)
			{
				var otherResult = GetInsertbyConditionCommand(ungroupped[i]);
				var tempCommands = otherResult.ToArray();
				foreach (var command in tempCommands)
				{
					//убираю команды без привязки к условиям
					var bindCommand = result.Where(c => c.Command.Equals(command.Command)).FirstOrDefault();
					if (bindCommand == null)
					{
						otherResult.Remove(command);
					}

				}
			}
			return result;
		}

		/// <summary>
		/// Список объекты взятых из группряющих объектов с учетом иерархии
		/// </summary>
		public static List<ItemInstance> GetUngrouppedItems(IEnumerable<ItemInstance> items)
		{
			// Items keep their input order, and a group contributes its UngroupedChilds in place
			// of itself, so for A, G (with ungrouped children B and C), D the result is A, B, C,
			// D.
			return items.Aggregate(new List<ItemInstance>(), (list, item) =>
			{
				if (item.ItemType.Is(CommonItems.GroupItem))
				{
					list.AddRange(item.UngroupedChilds);
				}
				else
				{
					list.Add(item);
				}

				return list;
			});
		}

		/// <summary>
		/// Builds one insert command per child definition of this item's position whose condition
		/// has an insert-by-source trigger and accepts the source; it returns null only for a null
		/// source.
		/// </summary>
		public List<ConditionCommand> GetInsertbyConditionCommand(ItemInstance source)
		{
			if (source == null)
			{
				return null;
			}

			var res = new List<ConditionCommand>();

			var positionData = ItemPositionForChildItems;
			if (positionData.ItemDef != null)
			{
				if (positionData.ItemDef.ChildItems != null)
				{
					// Definitions are visited from the highest ConditionOrder down, so commands
					// appear in that order in the result.
					foreach (var childDef in positionData.ItemDef.ChildItems.OrderByDescending(c => c.ConditionOrder))
					{
						if (childDef.Condition != null && childDef.HasInsertBySourceTigger)
						{
							if (childDef.Condition.CanInsert(positionData.ControllingParent, ItemInstance, source,
									childDef))
							{
								// The shared command template is cloned so each entry can carry
								// its own display name.
								var insertCom = (Command)FindCommand("ItemsManagement.InsertCondition").Clone();
								if (insertCom != null)
								{
									var patialName = childDef.Condition.GetCommandDisplayName(positionData.ControllingParent, ItemInstance, source,
										childDef);
									// When the condition supplies no name, the template's own
									// display name is used; for example, a partial name P with
									// MenuName M gives "P: M", and without MenuName the child item
									// type's display name follows the colon.
									if (string.IsNullOrEmpty(patialName))
									{
										patialName = insertCom.DisplayName;
									}

									insertCom.DisplayName = !string.IsNullOrEmpty(childDef.MenuName)
										? $"{patialName}: {childDef.MenuName}"
										: $"{patialName}: {childDef.ItemType.DisplayName}";

									res.Add(new ConditionCommand { Command = insertCom, Condition = childDef.Condition, ItemDef = childDef });
								}
							}
						}
					}
				}
			}

			// With no direct match and RecursiveInsertChilds enabled, the source's children are
			// searched depth-first in order, and only the first command found is returned, as a
			// one-element list.
			if (res.Count == 0 && Config.RecursiveInsertChilds)
			{
				foreach (var child in source.OrderedChilds)
				{
					var first = GetInsertbyConditionCommand(child).FirstOrDefault();
					if (first != null)
					{
						res.Add(first);
						return res;
					}
				}
			}
			return res;
		}

		/// <summary>
		/// Tries the child definitions in declared order, not by ConditionOrder, and inserts
		/// through the first condition whose InsertItem returns an item; the transaction is
		/// committed only then, otherwise null is returned without a commit.
		/// </summary>
		public ItemInstance InsertByCondition(ItemInstance source)
		{
			using (var tx = ItemInstance.ActionManager.CreateTransaction(Resources.ItemsManagementService_ExecuteCommand_Вставка_с_преобразованием))
			{
				var positionData = ItemPositionForChildItems;
				if (positionData.ItemDef != null)
				{
					if (positionData.ItemDef.ChildItems != null)
					{
						foreach (var childDef in positionData.ItemDef.ChildItems)
						{
							if (childDef.Condition != null)
							{
								var item = childDef.Condition.InsertItem(positionData.ControllingParent, ItemInstance, source, childDef);
								if (item != null)
								{
									//Действия по добавлению сиблинга
									if (!string.IsNullOrEmpty(childDef.RefName))
                                        item.SetProperty(CommonProperties.RefName, childDef.RefName);

									tx.Commit(Resources.ItemsManagementService_InsertChild_Добавить_ + item.FullName);
									return item;
								}
							}
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Works like the overload above, but uses only the definition whose Condition is the given
		/// trigger by ==, and runs ConditionalDescriptor.CreateObligatoryParametersIfOptimizable on
		/// the new item's "Parameters" before the commit.
		/// </summary>
		public ItemInstance InsertByCondition(ItemInstance source, TriggerBase condition)
		{
			using (var tx = ItemInstance.ActionManager.CreateTransaction(Resources.ItemsManagementService_ExecuteCommand_Вставка_с_преобразованием))
			{
				var positionData = ItemPositionForChildItems;
				if (positionData.ItemDef != null)
				{
					if (positionData.ItemDef.ChildItems != null)
					{
						foreach (var childDef in positionData.ItemDef.ChildItems)
						{
							if (condition == childDef.Condition)
							{
								var item = childDef.Condition.InsertItem(positionData.ControllingParent, ItemInstance, source, childDef);
								if (item != null)
								{
									//Действия по добавлению сиблинга
									if (!string.IsNullOrEmpty(childDef.RefName))
										item.SetProperty(CommonProperties.RefName, childDef.RefName);
									ConditionalDescriptor.CreateObligatoryParametersIfOptimizable(item, "Parameters");

									tx.Commit(Resources.ItemsManagementService_InsertChild_Добавить_ + item.FullName);
									return item;
								}
							}
						}
					}
				}
			}
			return null;
		}

        /// <summary>
        /// Может ли выполнить вставку перед заданным сиблингом
        /// </summary>
        public bool CanChangeItemOrder(ItemInstance insertBefore)
		{
			// Reordering is refused when the filter check reports read-only, or when the item's
			// definition is controlled by a parent and a controlling parent exists.
			if (IsFilterReadOnly(false))
			{
				return false;
			}

			var position = ItemPosition;
			if (position.ItemDef != null)
			{
				if (position.ControllingParent != null)
				{
					if (position.ItemDef.ControlledByParent)
					{
						return false;
					}
				}
			}

			// Otherwise the item may only go before a sibling whose SiblingOrder is at least its
			// own; for example, order 2 may go before 2 or 3 but not before 1.
			return insertBefore.ManagementService.SiblingOrder >= SiblingOrder;
		}

		/// <summary>
		/// Delegates to the parent's service, because sibling indexes belong to the parent's child
		/// list; before chooses whether the item lands in front of insertTo or after it.
		/// </summary>
		public void ChangeItemOrder(ItemInstance insertTo, bool before = true)
		{
			using (var tx = ItemInstance.ActionManager.CreateTransaction($"Изменение порядка {ItemInstance.FullName}", true))
			{
				ItemInstance.Parent.ManagementService.ChangeChildItemOrder(ItemInstance, insertTo, before);

				tx.Commit();
			}
		}

		#endregion
		#region InsertCommands

		public class InsertCommand
		{
			public ChildItemDef ItemDef;
			public ItemInstance Source;
			public string DisplayNameFormat;
		}

		#endregion

		#region GenerateSetChildLinksCommand

		/// <summary>
		/// Result of GetSetChildLinksCommands: the cloned, display-named command, the definition
		/// that produced it, and the resolved local and outer items to connect.
		/// </summary>
		public class SetLinkCommand
		{
			public Command Command;
			public ChildItemDef.SetLinkDef SetLinkDef;
			public ItemInstance Local;
			public ItemInstance Outer;
		}

		/// <summary>
		/// The first source serves as the local item and is paired with outerItem; the returned
		/// list is the one built for that first source, and a null outerItem yields an empty list.
		/// </summary>
		public List<SetLinkCommand> GetSetChildLinksCommands(ItemInstance[] sources, ItemInstance outerItem)
		{
			var commands = GetSetChildLinksCommands(sources.FirstOrDefault(), outerItem);
			if (commands == null)
			{
				return new List<SetLinkCommand>();
			}
			if (commands.Count == 0)
			{
				return commands;
			}

			for (int i = 1; i < sources.Length; i++)
			{
				var otherResult = GetSetChildLinksCommands(sources[i], outerItem);
				var tempCommands = otherResult.ToArray();
				foreach (var command in tempCommands)
				{
					//убираю команды без привязки к условиям
					var bindCommand = commands.Where(c => c.Command.Equals(command.Command)).FirstOrDefault();
					if (bindCommand == null)
					{
						otherResult.Remove(command);
					}
				}
			}

			return commands;
		}

		/// <summary>
		/// Mirrors the overload above with the roles swapped: localItem stays fixed and each source
		/// is tried as the outer item; a null or missing first source yields an empty list.
		/// </summary>
		public List<SetLinkCommand> GetSetChildLinksCommands(ItemInstance localItem, ItemInstance[] sources)
		{
			var commands = GetSetChildLinksCommands(localItem, sources.FirstOrDefault());
			if (commands == null)
			{
				return new List<SetLinkCommand>();
			}
			if (commands.Count == 0)
			{
				return commands;
			}

			for (int i = 1; i < sources.Length; i++)
			{
				var otherResult = GetSetChildLinksCommands(localItem, sources[i]);
				var tempCommands = otherResult.ToArray();
				foreach (var command in tempCommands)
				{
					//убираю команды без привязки к условиям
					var bindCommand = commands.Where(c => c.Command.Equals(command.Command)).FirstOrDefault();
					if (bindCommand == null)
					{
						otherResult.Remove(command);
					}
				}
			}

			return commands;
		}

		/// <summary>
		/// Returns null only when outerItem is null. It uses localItem's own SetLinkDefs, keeps
		/// only Drop definitions whose condition is absent or evaluates true on outerItem, and
		/// resolves both endpoints by ref-name path; a missing endpoint drops that definition.
		/// </summary>
		private List<SetLinkCommand> GetSetChildLinksCommands(ItemInstance localItem, ItemInstance outerItem)
		{
			if (outerItem == null)
			{
				return null;
			}

			var res = new List<SetLinkCommand>();
			var setLinkDefs = localItem.ManagementService.SetLinkDefs;
			if (setLinkDefs != null)
			{
				foreach (var setLinkDef in setLinkDefs)
				{
					if (setLinkDef.ConditionType == ChildItemDef.SetLinkConditionType.Drop)
					{
						if (setLinkDef.Condition == null ||
							(bool)setLinkDef.Condition.GetValue(outerItem) == true)
						{
							var outer = outerItem.FindChildByRefName(setLinkDef.OuterPath);
							if (outer != null)
							{
								var local = localItem.FindChildByRefName(setLinkDef.LocalPath);
								if (local != null)
								{
									// LinkDirection decides the argument order: Forward checks
									// local to outer, and any other direction checks outer to
									// local.
									if (setLinkDef.LinkType.CanConnect(setLinkDef.LinkDirection == LinkDirection.Forward ? local : outer,
										setLinkDef.LinkDirection == LinkDirection.Forward ? outer : local))
									{
										var cCommand = (Command)FindCommand("ItemsManagement.SetLink").Clone();
										// The template's display name is a format string filled
										// with the link type's name and the local item's name.
										cCommand.DisplayName = string.Format(cCommand.DisplayName,
											setLinkDef.LinkType.DisplayName, local.DisplayName);

										res.Add(new SetLinkCommand { Command = cCommand, SetLinkDef = setLinkDef, Local = local, Outer = outer });
									}
								}
							}
						}
					}
				}
			}

			return res;
		}

		protected IEnumerable<ChildItemDef.SetLinkDef> SetLinkDefs
		{
			get
			{
				var posDef = ItemPosition;
				//3. Из своего определения элемента
				if (posDef.ItemDef != null)
				{
					if (posDef.ItemDef.SetLinkDefs != null)
					{
						return posDef.ItemDef.SetLinkDefs;
					}
				}
				//4. Из конфигурации управления родителя(конфигурационного)
				if (Config.ChildItems != null)
				{
					if (Config.ChildItems.SetLinkDefs != null)
					{
						return Config.ChildItems.SetLinkDefs;
					}
				}
				// When neither source defines links, the caller gets null rather than an empty
				// sequence.
				return null;
			}
		}

		#endregion

		#region ChangeSiblingIndex

		/// <summary>
		/// Moves this item under newParent, before or after insertTo, or to the end when insertTo
		/// is null.
		/// </summary>
		public void MoveTo(ItemInstance newParent, ItemInstance insertTo = null, bool before = false)
		{
			// ItemInstance - вставляемый элемент.
			if (ItemInstance == insertTo)
			{
				return;
			}

			// A move within the same parent is only a reorder, handled in its own transaction by
			// ChangeItemOrder.
			if (ItemInstance.Parent == newParent)
			{
				ChangeItemOrder(insertTo, before);

				return;
			}

			using (var tx = ItemInstance.ActionManager.CreateTransaction($"Перемещение {ItemInstance.FullName} в {newParent.FullName}"))
			{
				var parent = ItemInstance.Parent;
				if (parent == null)
				{
					throw new InvalidOperationException("parent == null");
				}

                // Отключить от старого.
				ProjectInstance.DeleteLink(
					CommonLinks.Own, parent, ItemInstance,
					false, true, null, null, newParent, null);

				if (insertTo != null)
				{
					// The target slot is read before the shift, because with before set insertTo
					// itself is pushed up by one; for example, with insertTo at 2, before shifts
					// indexes 2 and up and gives this item 2, while after shifts 3 and up and
					// gives it 3.
					var oldPosition = insertTo.SiblingIndex;

                    //// Сдвинуть дочерние, требующие сдвига. 
					foreach (var child in newParent.OrderedChilds)
					{
						if (before)
						{
							if (child.SiblingIndex >= insertTo.SiblingIndex)
							{
								child.SiblingIndex++;
							}
						}
						else if (child.SiblingIndex > insertTo.SiblingIndex)
						{
							child.SiblingIndex++;
						}
					}

					if (before)
					{
						ItemInstance.SiblingIndex = oldPosition;
					}
					else
					{
						ItemInstance.SiblingIndex = oldPosition + 1;
					}
				}
				else
				{
					// Without insertTo, the item takes the slot just past the current children.
					ItemInstance.SiblingIndex = newParent.Childs.Count;
				}

				// Count is the slot just past the current children, which becomes the last slot
				// once the item is linked in.
				if (ItemInstance.SiblingIndex > newParent.Childs.Count)
				{
					ItemInstance.SiblingIndex = newParent.Childs.Count;
				}

				// Подключить к новому.
				ProjectInstance.AddLink(CommonLinks.Own, newParent, ItemInstance);
                // The new parent's ungrouped view is rebuilt after the item has been linked.
                newParent.ManagementService.ResetUngroupedChilds(true);
                tx.Commit();
			}
		}

		/// <summary>
		/// Runs only in debug logging mode. Each initialized child must have an index below the
		/// child count, and no two may share one; otherwise InvalidOperationException is thrown.
		/// Uninitialized children are skipped.
		/// </summary>
		internal void CheckSiblingIndexes()
		{
			if (!LoggingService.Debug)
			{
				return;
			}

			var debugChecking = new Dictionary<int, ItemInstance>();
			foreach (var child in ItemInstance.Childs)
			{
				if (!child.Inited)
				{
					continue;
				}

				if (child.SiblingIndex >= ItemInstance.Childs.Count)
				{
					throw new InvalidOperationException($"{child} : Некорректная позиция {child.SiblingIndex} > кол-во подэлементов {ItemInstance.Childs.Count}");
				}

				if (debugChecking.ContainsKey(child.SiblingIndex))
				{
					throw new InvalidOperationException($"Одинаковая позиция : {child.SiblingIndex} у {child} и {debugChecking[child.SiblingIndex]}");
				}

				debugChecking.Add(child.SiblingIndex, child);
			}
		}

		/// <summary>
		/// Меняет позицию дочернего.
		/// </summary>
		private void ChangeChildItemOrder(ItemInstance childItem, ItemInstance insertTo, bool before)
		{
			if (childItem == insertTo)
			{
				return;
			}

			CheckSiblingIndexes();

			// indexTo is the final slot once the item is taken out. Moving down before insertTo
			// lands one below insertTo's index, because the removal shifts insertTo; a null
			// insertTo means the last slot for before and the first slot for after.
			var iIndex = childItem.SiblingIndex;
			int indexTo;
			if (before)
			{
				indexTo = insertTo == null ?
					ItemInstance.Childs.Count - 1 :
					(iIndex > insertTo.SiblingIndex ? insertTo.SiblingIndex : insertTo.SiblingIndex - 1);
			}
			else
			{
				indexTo = insertTo == null ? 0 :
					(iIndex > insertTo.SiblingIndex ? insertTo.SiblingIndex + 1 : insertTo.SiblingIndex);
			}

			if (iIndex == indexTo)
			{
				return;
			}

			// Children between the old slot and the new slot shift one step toward the vacated
			// slot; for example, with A0 B1 C2 D3, moving A before D gives indexTo 2, B and C drop
			// to 0 and 1, A takes 2, and D stays 3.
			foreach (var child in ItemInstance.Childs)
			{
				if (child == childItem)
				{
					continue;
				}

				if (child.SiblingIndex > iIndex)
				{
					if (child.SiblingIndex < indexTo || (child.SiblingIndex == indexTo && (!before || indexTo > iIndex)))
					{
						child.SiblingIndex = child.SiblingIndex - 1;
						continue;
					}
				}

				if (child.SiblingIndex < iIndex && child.SiblingIndex >= indexTo)
				{
					child.SiblingIndex = child.SiblingIndex + 1;
				}
			}

			childItem.SiblingIndex = indexTo;
			CheckSiblingIndexes();
		}

		#endregion

		#region GroupDef

		/// <summary>
		/// Sortable wrapper around a name; CompareTo uses culture-sensitive string.Compare and
		/// casts its argument, so it only compares with other AvailableDefsName instances.
		/// </summary>
		public class AvailableDefsName : IComparable
		{
			public string Name { get; set; }

			public AvailableDefsName(string name)
			{
				Name = name;
			}

			public int CompareTo(object obj)
			{
				return string.Compare(Name, ((AvailableDefsName)obj).Name);
			}
		}

		#endregion

		#region CopyImplementation

		private class CopyImplementationInsertedArgs
		{
			public ItemInstance source, copy;
		}

		private delegate void CopyImplementationInsertedEventHandler(CopyImplementationInsertedArgs args);

		#endregion

		/// <summary>
		/// Defers ordered-list maintenance to the end of the current action: the flag is set and
		/// the handler subscribed once, and repeated calls while locked do nothing.
		/// </summary>
		public void LockSiblingIndexChanges()
		{
			if (_lockSiblingIndexChanges)
			{
				return;
			}

			_lockSiblingIndexChanges = true;

			ProjectInstance.ActionManager.ExecutionContext.AfterActionDone += ExecutionContext_AfterActionDone;
		}

		/// <summary>
		/// Runs after the action whether or not it succeeded: clears the lock, re-sorts the cached
		/// ordered list by SiblingIndex, raises a Reset notification, and throws if any index
		/// differs from its position, so indexes 0, 1, 3 fail at position 2.
		/// </summary>
		void ExecutionContext_AfterActionDone(ExecutionContext sender, bool success)
		{
			_lockSiblingIndexChanges = false;

			if (_orderedChilds != null)
			{
                _orderedChilds.Sort(item => item.SiblingIndex);
                _orderedChilds.RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));

				for (var i = 0; i < _orderedChilds.Count; i++)
				{
					if (_orderedChilds[i].SiblingIndex != i)
					{
						throw new InvalidOperationException($"Некорректная позиция у {_orderedChilds[i]} : {_orderedChilds[i].SiblingIndex} (должна быть {i})");
					}
				}
			}
			// The ungrouped view is rebuilt only if it has already been built.
			if (_ungroupedChilds != null)
				ResetUngroupedChilds(true);
		}

		/// <summary>
		/// Releases the cached child lists and definitions held by this service.
		/// </summary>
		public void Dispose()
		{
			_orderedChilds = null;
			_ungroupedChilds = null;
			_groupFolders = null;
			_availableDefs = null;
		}

		/// <summary>
		/// Keeps this item in step with its counterpart in an ancestor. It finds the first sibling
		/// after ancestorChild, in the ancestor parent's current order, that has a same-ref-name
		/// counterpart under this item's parent. This item is moved just before that counterpart,
		/// or to the end when none exists.
		/// </summary>
		public void OnAncestorSiblingIndexChanged(int oldValue, int newValue, ItemInstance ancestorChild)
		{
			// Сменился порядок печати подэлементов элемента-предка, обеспечиваем тот же порядок для подэлементов данного элемента.
			var parent = ancestorChild.Parent;
			var childs = parent.ManagementService.CurrentOrderedChilds;
			var ancestorChildIndex = childs.IndexOf(ancestorChild);

			ItemInstance nextChild = null;
			for (int i = ancestorChildIndex + 1; i < childs.Count && nextChild == null; i++)
			{
				nextChild = ancestorChild.Parent.FindSameChildByRefName(ItemInstance.Parent, childs[i]);
			}

			// No move is needed when this item is already last and has no following counterpart,
			// or already sits directly before the counterpart.
			if ((nextChild == null && ItemInstance.SiblingIndex == ItemInstance.Parent.Childs.Count - 1) ||
				nextChild != null && nextChild.SiblingIndex == ItemInstance.SiblingIndex + 1)
			{
				return;
			}

			ItemInstance.Parent.ManagementService.ChangeChildItemOrder(ItemInstance, nextChild, true);
		}

		protected IList<ItemInstance> CurrentOrderedChilds
		{
			get
			{
				// While sibling changes are locked, the cached order is only re-sorted after the
				// action, so a fresh copy of Childs is sorted by SiblingIndex instead.
				if (!_lockSiblingIndexChanges) return GetOrderedChilds(true);
				var list = ItemInstance.Childs.ToList();
				list.Sort((item1, item2) => item1.SiblingIndex - item2.SiblingIndex);
				return list;
			}
		}

		#region Построение детей

		/// <summary>
		/// Returns the existing child with this ref name, or inserts one from its child definition.
		/// </summary>
		public ItemInstance GetOrInsertChild(string refName, bool throwError = true)
		{
			var result = ItemInstance.FindChildByRefName(refName);
			if (result != null)
				return result;

			return InsertChildDef(refName, throwError);
		}

		public ItemInstance InsertChildDef(string refName, bool throwError = true)
		{
			// Matches the first definition with exactly this RefName; when there is none, it
			// returns null if throwError is false and otherwise throws ArgumentException.
			var def = GetChildDefs().FirstOrDefault(d => d.RefName == refName);
			if (def == null)
			{
				if (!throwError)
					return null;

				throw new ArgumentException($"{this} : не найдено описание подэлемента {refName}");
			}

			return InsertChildDef(def);
		}

		#endregion

		#region HashChildsSync

		/// <summary>
		/// Синхронизирует свойства подэлементов между двумя элементами.
		/// </summary>
		public void SyncChildProps(ItemInstance source)
		{
			// Pairs each child of source with this item's child of the same ref name, skips
			// unmatched ones, and recurses into each pair.
			foreach (var s in source.OrderedChilds)
			{
				var target = source.FindSameChildByRefName(ItemInstance, s);
				if (target == null) continue;

				foreach (var prop in s.GetProperties())
				{
					// DenyCopy properties and SiblingIndex are never copied, so the target keeps
					// its own order.
					if (prop.PropertyType.DenyCopy || prop.PropertyType == CommonProperties.SiblingIndex) continue;
					var targetValue = target.GetPropertyValue(prop.PropertyType);
					// Only a non-null target value equal to the source value is skipped; a null
					// target value is always written.
					if (targetValue != null && Equals(targetValue, prop.Value)) continue;
					target.SetProperty(prop.PropertyType, prop.Value);
				}

				target.ManagementService.SyncChildProps(s);
			}
		}

		#endregion

		#region CopyPropertiesImplementation

		public static void CopyChildsProperties(ItemInstance sourceParent, ItemInstance targetParent)
		{
			// A target parent with an ancestor through InheritorItemService is left untouched, and
			// so is its whole subtree.
			var targetParentInherithed = targetParent.GetService<InheritorItemService>()?.Ancestor;
			if (targetParentInherithed != null)
				return;

			// Перенос свойств
			foreach (var target in targetParent.OrderedChilds.ToArray())
			{
				var source = targetParent.FindSameChildByRefName(sourceParent, target);
				if (source == null)
					continue;

				// Перенос свойств
				var propsSet = target.GetService<ItemPropertiesSetService>();
				var targetProps = propsSet.CombinedProperties;

				foreach (var pDef in targetProps)
				{
					// RefName, non-inherited, no-copy and non-serialized properties are excluded;
					// any other differing value, including a null source value, overwrites the
					// target.
					if (pDef.PropertyType == CommonProperties.RefName || pDef.PropertyType.NonInherited ||
						pDef.PropertyType.DenyCopy || pDef.PropertyType.NonSerialized) continue;

					var sourceVal = source.GetPropertyValue(pDef.PropertyType);
					var myVal = target.GetPropertyValue(pDef.PropertyType);
					if (!Equals(sourceVal, myVal))
						target.SetProperty(pDef.PropertyType, sourceVal);
				}

				// Recursion descends into each matched pair of children.
				CopyChildsProperties(source, target);
			}
		}

		#endregion
	}
}
