/*
 * Propagates changes made inside an ancestor item to every inheritor item that reaches it through
 * one of the configured inheritor link types. When the service is attached, it subscribes handlers
 * chosen from the config: property and type changes, and, when child items may be inherited, child
 * link changes. Each handler walks Config.LinksToInheritors and follows each link backward from
 * the ancestor to its inheritors. It then uses FindSameChildByRefName to find the matching item
 * inside each inheritor and replays the change there as a rename, insert, delete, move, retype,
 * relink or property notification. The config builds its list of distinct link types lazily under
 * a lock and caches it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlvaVio.Library.Linq;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement;
using System.ComponentModel;

namespace AlvaVio.Framework.Core.Services.Item.Inheritance
{
	[DisplayName("Сервис базы наследования")]
	[ServiceDefinition(typeof(AncestorItemServiceConfig))]
	public class AncestorItemService : ItemService
	{
		/// <summary>
		/// A direct cast of the base ServiceConfig, so a config of any other type throws
		/// InvalidCastException here.
		/// </summary>
		public AncestorItemServiceConfig Config
		{
			get { return (AncestorItemServiceConfig) ServiceConfig; }
		}

		/// <summary>
		/// Subscriptions are decided once, from the config as it is at attach time, so later edits
		/// to Inheritors add no handlers. Item and child property changes share one handler, so a
		/// property change anywhere under the ancestor reaches AncestorItemPropertyChanged.
		/// </summary>
		protected override void OnInstanceAttached()
		{
			base.OnInstanceAttached();

			if (Config.Inheritors.Count > 0)
			{
                _itemInstance.ItemPropertyChanged += AncestorItemPropertyChanged;
                _itemInstance.ChildItemPropertyChanged += AncestorItemPropertyChanged;
                _itemInstance.ItemChanged += AncestorItemChanged;
            }

            // Enabled only by a definition whose InheritChildItems provider exists and is not the
            // constant false; a definition with a null provider does not enable these
            // subscriptions by itself.
            if (Config.Inheritors.Any(def => def.InheritChildItems != null && !def.InheritChildItems.IsConstValue(false)))
            {
                _itemInstance.ChildItemLinkChanged += AncestorChildItemLinkChanged;
                // Child type changes go to the same handler as the ancestor's own type changes.
                _itemInstance.ChildItemChanged += AncestorItemChanged;
            }
		}

        /// <summary>
        /// Yields only direct inheritors, lazily, grouped by link type in LinksToInheritors order.
        /// An item linked through two different link types is yielded once for each of them.
        /// </summary>
        public IEnumerable<ItemInstance> Inheritors
        {
            get
            {
                foreach (LinkType linkType in Config.LinksToInheritors)
                {
                    foreach (var inheritor in _itemInstance.FollowLink(linkType, LinkDirection.Backward))
                    {
                        var inheritorDef = Config.GetInheritorDef(linkType, inheritor.ItemType);
                        if (inheritorDef == null)
                            continue;

                        yield return inheritor;
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first pre-order: each inheritor is yielded before the inheritors of its own
        /// AncestorItemService, if it has one.
        /// </summary>
        public IEnumerable<ItemInstance> InheritorsInDeep
        {
            get
            {
                foreach (LinkType linkType in Config.LinksToInheritors)
                {
                    foreach (var inheritor in _itemInstance.FollowLink(linkType, LinkDirection.Backward))
                    {
                        var inheritorDef = Config.GetInheritorDef(linkType, inheritor.ItemType);
                        if (inheritorDef == null)
                            continue;

                        yield return inheritor;

                        var inheritorService = inheritor.GetService<AncestorItemService>();
                        if (inheritorService == null)
                            continue;

                        foreach (var item in inheritorService.InheritorsInDeep)
                            yield return item;
                    }
                }
            }
        }

		/// <summary>
		/// Mirrors a type change of an item under the ancestor onto the item with the same
		/// reference path in each inheritor.
		/// </summary>
		private void AncestorItemChanged(ItemInstance sender, NotifyItemChangedEventEventArgs e)
        {
            // Recorded actions that carry no RecordedActionContext are not propagated.
            if (e.IsRecordedAction && e.RecordedActionContext == null)
                return;

            if (e.Action != NotifyItemChangedAction.TypeChanged)
                return;

            // Если было изменение, не вызванное сервисом наследования, меняем потомков
			if ((e.Flags & NotifyItemEventFlags.DontChangeInheritors) != 0)
				return;

			foreach (LinkType linkType in Config.LinksToInheritors)
			{
				// The backward links are copied to an array so the loop does not enumerate links
				// that the changes made below may alter.
				foreach (ItemInstance inheritor in _itemInstance.FollowLink(linkType, LinkDirection.Backward).ToArray())
				{
					var inheritorDef = Config.GetInheritorDef(linkType, inheritor.ItemType);
					// An inheritor is processed when it has no matching definition, when the
					// definition has no provider, or when the provider returns true for that
					// inheritor. Unlike the Inheritors property, a null definition does not skip
					// the inheritor here.
					if (inheritorDef == null || inheritorDef.InheritChildItems == null
						|| Equals(true, inheritorDef.InheritChildItems.GetValue(inheritor)))
					{
						var inheritorService = inheritor.GetService<InheritorItemService>();
						// An inheritor that has an InheritorItemService without LinkToAncestor is
						// skipped; an inheritor with no such service is still processed.
						if (inheritorService != null && inheritorService.LinkToAncestor == null)
							continue;

                        // Похожий сиблинг потомка не должен быть в том же контексте записи, иначе он появился сразу с таким типом.
                        if (e.IsRecordedActionInScope(inheritor))
                            continue;

                        // Finds the inheritor's counterpart of the changed item.
                        var sibling = _itemInstance.FindSameChildByRefName(inheritor, e.Item, false, false);
                        if (sibling != null)
                        {
                            var oldType = ((NotifyItemTypeChangedEventEventArgs) e).OldType;
                            // Flags are None, so the counterpart's own ancestor service can carry
                            // the type change one level further down.
                            if (oldType == sibling.ItemType) // Всё ещё старый тип, не была уже изменена
                                sibling.ChangeItemType(e.Item.ItemType, true, e.IsRecordedAction, e.RecordedActionContext, NotifyItemEventFlags.None);
                        }
					}
				}
            }
        }

        /// <summary>
        /// Mirrors the adding or removing of a link under the ancestor onto the inheritors. Own
        /// links insert, move or delete the counterpart child; other link types add or delete the
        /// same link between counterparts.
        /// </summary>
        private void AncestorChildItemLinkChanged(ItemInstance sender, NotifyItemLinkChangedEventEventArgs e)
        {
            if (e.IsRecordedAction && e.RecordedActionContext == null)
                return;

            if (e.Action != NotifyItemLinkChangedAction.AddLink && e.Action != NotifyItemLinkChangedAction.RemoveLink)
                return;

            // Если было изменение, не вызванное сервисом наследования, меняем потомков
            if ((e.Flags & NotifyItemEventFlags.DontChangeInheritors) != 0)
                return;

            // For Own links, only the Backward event is handled, where e.Item is the child and
            // e.OtherItem is its parent. Children whose rule is InheritableRule.False never
            // propagate.
            if (e.LinkType == CommonLinks.Own)
            {
                if (e.Direction == LinkDirection.Forward
                    || e.Item.ManagementService.IsInheritableChild == ChildItemDef.InheritableRule.False)
                {
                    return;
                }
            }

            // Tells whether the other end lies inside this ancestor's subtree, which decides below
            // whether it is mapped to a counterpart.
            bool isTargetChild = ItemInstance.IsChild(e.OtherItem);
            // Forward links whose target is inside the ancestor, and also inside the recording
            // context when there is one, are not handled from this side.
            if (e.Direction == LinkDirection.Forward && isTargetChild
                && (e.RecordedActionContext == null || e.RecordedActionContext.IsChild(e.OtherItem)))
            {
                return;
            }

            // The other end must belong to the project's root tree.
            if (!ProjectInstance.RootItem.IsChild(e.OtherItem))
                return;

            foreach (LinkType linkType in Config.LinksToInheritors)
            {
                foreach (ItemInstance inheritor in _itemInstance.FollowLink(linkType, LinkDirection.Backward).ToArray())
                {
                    var inheritorDef = Config.GetInheritorDef(linkType, inheritor.ItemType);

                    if (inheritorDef == null || inheritorDef.InheritChildItems == null
                        || Equals(true, inheritorDef.InheritChildItems.GetValue(inheritor)))
                    {
                        var inheritorService = inheritor.GetService<InheritorItemService>();
                        if (inheritorService != null && inheritorService.LinkToAncestor == null)
                            continue;

                        // Похожий сиблинг потомка не должен быть в том же контексте записи, иначе он появился сразу с таким типом.
                        if (e.IsRecordedActionInScope(inheritor))
                            continue;

                        if (e.LinkType == CommonLinks.Own)
                        {
                            if (e.Action == NotifyItemLinkChangedAction.AddLink)
                            {
                                var inhChild = _itemInstance.FindSameChildByRefName(inheritor, e.OtherItem, false, false);
                                if (inhChild == null)
                                {
                                    // Если добавили видимый под управляемым (для осмотра в Архимеде), то надо вставить и его близких.
                                    var invChild = e.OtherItem;
                                    // Collects the chain of InsertOnly items from the parent
                                    // upward, nearest first. Example: if parent P2 and its parent
                                    // P1 are InsertOnly and P0 is not, then also = [P2, P1] and
                                    // invChild = P0. The loop then starts from P0's counterpart
                                    // and inserts P1 and then P2 by RefName.
                                    var also = new List<ItemInstance>();
                                    while (invChild != null && invChild.ManagementService.IsInheritableChild
                                        == ChildItemDef.InheritableRule.InsertOnly)
                                    {
                                        also.Add(invChild);
                                        invChild = invChild.Parent;
                                    }
                                    // If the chain runs up to a null parent, there is no anchor,
                                    // so nothing is inserted.
                                    if (also.Count > 0 && invChild != null)
                                    {
                                        inhChild = _itemInstance.FindSameChildByRefName(inheritor, invChild, false, false);
                                        for (int i = also.Count - 1; i >= 0 && inhChild != null; --i)
                                        {
                                            inhChild = inhChild.ManagementService.GetOrInsertChild(also[i].RefName, false);
                                        }
                                    }

                                    // The parent has no counterpart in this inheritor, so this
                                    // inheritor is skipped.
                                    if (inhChild == null)
                                        continue;
                                }

                                // Checks that the new child is not already present under the
                                // counterpart parent before inheriting it.
                                var inhGrandChild = e.OtherItem.FindSameChildByRefName(inhChild, e.Item, false, false);
                                if (inhGrandChild == null)
                                {
                                    // Inheritance rules are read from the counterpart parent, not
                                    // from the ancestor's parent.
                                    var inheritRules = inhChild.ManagementService.InheritRules;
                                    if (NeedInheritChild(inheritRules, inhChild, e.Item))
                                        DoInsert(inhChild, e.Item, inheritor);
                                }
                            }
                            else if (e.Action == NotifyItemLinkChangedAction.RemoveLink
                                     && e.Item.ManagementService.IsInheritableChild == ChildItemDef.InheritableRule.True)
                            {
                                // Only children with the rule True are removed or moved in
                                // inheritors.
                                var inhChild = _itemInstance.FindSameChildByRefName(inheritor, e.Item, false, false);
                                if (inhChild != null)
                                {
                                    // Случай установки AllowMove: переставляем потомка в соответствующую позицию в потомках.
                                    if (e.ChangedOtherItem != null && _itemInstance.IsChild(e.ChangedOtherItem))
                                    {
                                        var newInhParent = _itemInstance.FindSameChildByRefName(inheritor, e.ChangedOtherItem, false, false);
                                        if (newInhParent != null)
                                        {
                                            // Moving replaces deletion; the continue skips the
                                            // Delete below.
                                            inhChild.ManagementService.MoveTo(newInhParent, null, false);
                                            continue;
                                        }
                                    }

                                    // Skips a counterpart that is already being deleted.
                                    if (e.LinkType == CommonLinks.Own && !inhChild.DeletingItem)
                                        inhChild.ManagementService.Delete(false);
                                }
                            }
                        }
                        else
                        {
                            // For non-Own links, an other end inside the ancestor maps to its
                            // counterpart in the inheritor, while an outside item is used as is.
                            // Example: link X->Y inside ancestor A gives X'->Y' in inheritor I;
                            // link X->Z with Z outside A gives X'->Z.
                            var sibling = _itemInstance.FindSameChildByRefName(inheritor, e.Item, false, false);
                            if (sibling != null)
                            {
                                ItemInstance otherSibling;
                                if (isTargetChild)
                                    otherSibling = _itemInstance.FindSameChildByRefName(inheritor, e.OtherItem, false, false);
                                else
                                    otherSibling = e.OtherItem;

                                if (otherSibling != null)
                                {
                                    // Forward means e.Item is the link's source, so the
                                    // counterpart of e.Item becomes "from".
                                    var from = e.Direction == LinkDirection.Forward ? sibling : otherSibling;
                                    var to = e.Direction == LinkDirection.Forward ? otherSibling : sibling;

                                    if (e.Action == NotifyItemLinkChangedAction.AddLink)
                                    {
                                        // The link is added only when the link type allows these
                                        // two items, and removed only when it exists on the source
                                        // side.
                                        if (e.LinkType.CanConnect(from, to))
                                            ProjectInstance.AddLink(e.LinkType, from, to, false);
                                    }
                                    else if (e.Action == NotifyItemLinkChangedAction.RemoveLink
                                        && from.FollowLink(e.LinkType, LinkDirection.Forward).Contains(to))
                                    {
                                        ProjectInstance.DeleteLink(e.LinkType, from, to, false);
                                    }
                                }
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns false when the InheritChildsInSameParentType option is set and the inheritor
        /// parent's type differs from the ancestor child's parent type, or when InheritCondition
        /// evaluates to false for the ancestor child. Null rules always yield true.
        /// </summary>
        public static bool NeedInheritChild(InheritRules rules, ItemInstance inhParent, ItemInstance ancestorChild)
        {
            if (rules != null
                && (rules.Options & InheritRules.InheritOptions.InheritChildsInSameParentType) != 0
                && inhParent.ItemType != ancestorChild.Parent.ItemType)
            {
                return false;
            }
            if (rules?.InheritCondition != null && !(bool) rules.InheritCondition.GetValue(ancestorChild))
                return false;
            return true;
        }

        /// <summary>
        /// Does nothing if the inheritor has no InheritorItemService. InUpdate stays true for the
        /// whole copy and is reset in finally, even when InsertChildCopy throws. Each insert gets a
        /// new, empty map dictionary.
        /// </summary>
        private void DoInsert(ItemInstance inheritorParent, ItemInstance ancestor, ItemInstance inheritor)
        {
            var inheritorService = inheritor.GetService<InheritorItemService>();
            if (inheritorService == null)
                return;

            try
            {
                inheritorService.InUpdate = true;
                InheritorItemService.InsertChildCopy(ItemInstance, inheritor, inheritorParent, ancestor,
                    new Dictionary<ItemInstance, ItemInstance>());
            }
            finally
            {
                inheritorService.InUpdate = false;
            }
        }

		/// <summary>
		/// Propagates a property change of the ancestor or of any item under it to each inheritor
		/// with a matching definition.
		/// </summary>
		private void AncestorItemPropertyChanged(ItemInstance sender, NotifyItemPropertyChangedEventEventArgs e)
		{
  			// Properties marked NonInherited are ignored, except NonInheritable itself and a
  			// SiblingIndex change on an item below the ancestor. Example: a SiblingIndex change on
  			// the ancestor root returns here, while the same change on one of its children
  			// continues.
  			if (e.PropertyType != null && e.PropertyType.NonInherited && e.PropertyType != CommonProperties.NonInheritable)
			{
				if (e.PropertyType != CommonProperties.SiblingIndex || e.Item == ItemInstance)
					return;
			}

			foreach (LinkType linkType in Config.LinksToInheritors)
			{
				foreach (ItemInstance inheritor in _itemInstance.FollowLink(linkType, LinkDirection.Backward).ToArray())
				{
					var inheritorDef = Config.GetInheritorDef(linkType, inheritor.ItemType);
					if (inheritorDef != null)	// Потомок базы наследования
					{
						// A rename under the ancestor renames the matching item in the inheritor,
						// so later reference-name lookups keep matching.
						if (e.PropertyType == CommonProperties.RefName && e.Item != ItemInstance)
						{
							if (e.IsRecordedActionInScope(inheritor) || e.NewValue == null)
								continue;

							// A null old value falls back to the property's default value; with
							// neither there is nothing to match by name.
							string oldName = (string) e.OldValue ?? (string) e.Item.GetDefaultPropertyValue(e.PropertyType);
							if (oldName == null)
								continue;

							// The parent is found through the ancestor-relative path of e.Item's
							// parent, which already holds the new name of e.Item.
							var newParent = inheritor.FindChildByRefName(_itemInstance.GetChildRefPath(e.Item.Parent));
							if (newParent == null)
								continue;
							string newName = (string) e.NewValue;

							var sameRefNameItems = newParent.FindChildsByRefName(oldName, false).ToArray();		// Может быть несколько штук
							// e.Item already has the new name, so siblings that hold either name
							// are counted, in child order.
							var sameActualNameItems = e.Item.Parent.OrderedChilds.Where(item => item != null && (item.RefName == newName || item.RefName == oldName)).ToArray();

							// Items are matched by position only when both counts agree. Example:
							// ancestor children [a, a], second renamed to b, gives [a, b] with
							// index 1; the inheritor's [a, a] has its second a renamed to b. If
							// the counts differ, nothing is renamed.
							if (sameRefNameItems.Length == sameActualNameItems.Length)
							{
								int i = sameActualNameItems.IndexOf(e.Item);
								if (i >= 0)
								{
									ItemInstance amended = sameRefNameItems[i];
									amended.SetProperty(CommonProperties.RefName, e.NewValue);
									continue;
								}
							}
						}
						else if (e.PropertyType == CommonProperties.NonInheritable && e.Item != ItemInstance)
						{
							if (e.IsRecordedActionInScope(inheritor) || e.NewValue == null)
								continue;

							// Setting NonInheritable to true deletes the counterpart. Setting it
							// to false re-inserts the item under the counterpart of its parent
							// when the counterpart is missing.
							ItemInstance inhItem = _itemInstance.FindSameChildByRefName(inheritor, e.Item, false, false);
							if ((bool) e.NewValue)
							{
								if (inhItem != null)
									inhItem.ManagementService.Delete(false);
							}
							else
							{
								if (inhItem == null)
								{
									var inhParent = _itemInstance.FindSameChildByRefName(inheritor, e.Item.Parent, false, false);
									if (inhParent != null)
									{
										DoInsert(inhParent, e.Item, inheritor);
										continue;
									}
								}
							}
						}
                        else if (e.PropertyType == CommonProperties.SiblingIndex)
                        {
                            // Only a change with both old and new indexes is forwarded; both
                            // values are cast to int.
                            if (e.IsRecordedActionInScope(inheritor) || e.OldValue == null || e.NewValue == null)
                                continue;

                            ItemInstance sibling = _itemInstance.FindSameChildByRefName(inheritor, e.Item, false, false);
                            if (sibling != null)
                                sibling.ManagementService.OnAncestorSiblingIndexChanged((int)e.OldValue, (int)e.NewValue, e.Item);
                        }
                        else if (inheritor.Inited)
						{
							// Other properties are re-notified on the counterpart only when both
							// the inheritor and the counterpart are initialised. The counterpart
							// must also hold no value of its own for that property, or the
							// property type must be null, so values overridden in the inheritor
							// are not re-notified.
							ItemInstance inhItem = _itemInstance.FindSameChildByRefName(inheritor, e.Item, false, false);
							if (inhItem != null && inhItem.Inited)
							{
								if (e.PropertyType == null || inhItem.FindProperty(e.PropertyType) == null)
									inhItem.OnPropertyChanged(e.PropertyType, e.OldValue, e.NewValue, e.IsRecordedAction,
                                        e.RecordedActionContext, null, e.RecordedActionContextItems);
								continue;
							}
						}
					}
				}
			}
		}

	}

	/// <summary>
	/// One inheritor rule: a link type that leads from inheritor to ancestor, the item type that
	/// matches through ItemType.Is, and an optional provider evaluated per inheritor that decides
	/// whether child items are inherited.
	/// </summary>
	public class InheritorDef
	{
		public LinkType LinkToInheritor;
        public ItemType InheritorType;
        public ItemValueProvider InheritChildItems;
	}

	public class AncestorItemServiceConfig : ItemServiceConfig
	{
		public List<InheritorDef> Inheritors = new List<InheritorDef>();
		private List<LinkType> _linksToInheritors = null;

		/// <summary>
		/// Built on first access as the distinct link types in order of first occurrence, then
		/// cached. Later edits to Inheritors are not reflected, and the cached list itself is
		/// returned. The lock on the config only serialises the first build.
		/// </summary>
		public IEnumerable<LinkType> LinksToInheritors
		{
			get
			{
				lock (this)
				{
					if (_linksToInheritors == null)
					{
						_linksToInheritors = new List<LinkType>();
						foreach (InheritorDef inheritorDef in Inheritors)
						{
							if (!_linksToInheritors.Contains(inheritorDef.LinkToInheritor))
								_linksToInheritors.Add(inheritorDef.LinkToInheritor);
						}
					}
					return _linksToInheritors;
				}
			}
		}

		/// <summary>
		/// Returns the first definition in list order whose link type equals linkType and whose
		/// InheritorType the item type satisfies through Is; when several match, the earlier entry
		/// wins. Returns null when none match.
		/// </summary>
		public InheritorDef GetInheritorDef(LinkType linkType, ItemType itemType)
		{
			foreach (InheritorDef inheritorDef in Inheritors)
			{
				if (inheritorDef.LinkToInheritor == linkType && itemType.Is(inheritorDef.InheritorType))
					return inheritorDef;
			}
			return null;
		}
	}
}
