/*
 * Keeps a tree of item nodes in step with a project: saves and restores which nodes are expanded,
 * shows and hides nodes while filtering, and turns arrow keys and Add selections into tree
 * navigation and range selection. Navigation methods such as NextSibling, SelectPrevNode,
 * SelectFirstChild and SelectParent share one shape. With the test flag set they only compute a
 * target; otherwise they also push it to SelectionService.SetCurrentVisuals. The key handler and
 * SelectOnShift call them in test mode to probe a path before changing the selection.
 * FirstSelected is set in OnSelectPreview before SelectOnShift reads it. nodesToExpand is replayed
 * by UpdatePresenter until OnRestoreContext clears it.
 */
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Filters;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Core.Services.Item.Commands;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.ViewModel;
using AlvaVio.Framework.Designer.UI.Services;
using AlvaVio.Framework.UI.Controls;
using AlvaVio.Framework.UI.Controls.TreeListView;
using AlvaVio.Framework.UI.Settings;
using AlvaVio.Library.CustomControls.BaseTree;
using SelbeLia.Resources.Localization;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using TreeView = System.Windows.Controls.TreeView;
using TreeViewModel = AlvaVio.Framework.Core.ViewModel.TreeViewModel;

namespace AlvaVio.Framework.UI.Services.Visual
{
    /// <summary>
    /// Presenter specialised for TreeViewModel.TreeNode; its Config is cast to
    /// TreeViewPresenterServiceConfig, the type named in ServiceDefinition, when the filter panel
    /// type is read.
    /// </summary>
    [DisplayName("Сервис представления дерева")]
    [Description("Содержит описание корня дерева, всех узлов и методов навигации. Обрабатывает выделение узлов дерева по Shift")]
    [ServiceDefinition(typeof(TreeViewPresenterServiceConfig))]
    public class TreeViewPresenterService : PresenterService<TreeViewModel.TreeNode>
    {
        /// <summary>
        /// Anchor of a range selection: taken in OnSelectPreview from the current selection before
        /// an incoming selection is applied, falling back to the incoming selection's first item;
        /// SelectOnShift returns early while it is null.
        /// </summary>
        private ItemInstance FirstSelected;

        #region expanded nodes management

        /// <summary>
        /// Re-expands nodes from a saved context; every saved id is resolved to an item through
        /// ItemById with RequestMode.WaitRequest, and ids with no item or no tree node are skipped.
        /// </summary>
        public override void OnRestoreContext(ExpandedNodes exnode)
        {
            // Returning here leaves nodesToExpand set, so the next UpdatePresenter call tries the
            // restore again once a root exists.
            if (Root == null) return;

            // nodesToExpand is cleared inside the loop, so it is only cleared when at least one id
            // was saved; after that UpdatePresenter no longer replays the same context.
            foreach (var id in exnode.Nodes)
            {
                // ищем выделенные
                var itm = Root.Instance.ProjectInstance.ItemById(id, RequestMode.WaitRequest);
                // Only the node is expanded; its parents are not, so a restored node stays hidden
                // unless its ancestors are also among the saved ids.
                if (itm != null)
                {
                    // раскрываем узлы
                    var nd = FindNode(itm) as TreeViewModel.TreeNode;
                    if (nd != null)
                    {
                        // OnSaveContext saves a node only when its whole ancestor chain is
                        // expanded, so restoring every saved id rebuilds the same visible
                        // expansion.
                        nd.IsExpanded = true;
                    }

                }
                // для того чобы не выполняич еще раз
                nodesToExpand = null;
            }
        }

        /// <summary>
        /// Sets IsExpanded to true and then back to its saved value, so the node passes through the
        /// expanded state and ends up shown as it was; node must be a TreeNode, since the result of
        /// the cast is used without a null check.
        /// </summary>
        protected override void LoadNode(TreeViewModel.Node node)
        {
            var nd = node as TreeViewModel.TreeNode;
            var state = nd.IsExpanded;
            nd.IsExpanded = true;
            nd.IsExpanded = state;


            // выполняем и для всех дочерних
            foreach (TreeViewModel.TreeNode item in nd.Childs)
            {
                // Recurses only over children already present in Childs at this point.
                LoadNode(item);
            }
        }

        /// <summary>
        /// Makes sure a tree node exists for inst by working up the parent chain: when inst has no
        /// node yet, its parent is loaded first, which may add inst's node to NodeByItem.
        /// </summary>
        protected override void LoadNode(ItemInstance inst)
        {

            // Reached when the chain runs past the top item, which ends the upward recursion.
            if (inst == null)
            {
                return;
            }
            // если не создан узел дерева - подгружаем родителя поднимаясь наверх по ссылке.
            if (!NodeByItem.ContainsKey(inst.Id))
            {
                // For C under B under A where only A has a node, LoadNode(C) calls LoadNode(B),
                // which calls LoadNode(A); A's node is loaded first, then B and C are checked
                // again on the way back down.
                LoadNode(inst.Parent);
            }
            // проверяем, загрузился?
            if (!NodeByItem.ContainsKey(inst.Id))
            {
                // Loading the parent did not produce a node for inst, so there is nothing to load.
                return;
            }
            // разворачиваем узел
            var n = NodeByItem[inst.Id] as TreeViewModel.TreeNode;
            // Hands over to the node overload, which also loads every child node under it.
            LoadNode(n);

        }
        #endregion
        #region filtering

        /// <summary>
        /// Uses the filter panel type from this service's config when one is set and the base
        /// choice otherwise.
        /// </summary>
        protected override string GetFilterPanelType()
        {
            string type = (this.Config as TreeViewPresenterServiceConfig).FilterPanelType;
            // Both null and an empty string count as not set.
            if (string.IsNullOrEmpty(type))
            {
                return base.GetFilterPanelType();
            }
            return type;
        }

        /// <summary>
        /// Shows a node and its subtree according to the filter result; filterstate must hold a key
        /// for every instance visited, or the indexer throws.
        /// </summary>
        protected override void ShowChilds(TreeViewModel.Node node, Dictionary<ItemInstance, bool?> filterstate)
        {
            // A null state stops here: this node and its whole subtree keep their current
            // visibility.
            if (filterstate[node.Instance] == null) return;
            node.Visibility = true;
            // The Contains check keeps FilteredNodes free of duplicates when the same subtree is
            // shown more than once.
            if (!FilteredNodes.Contains(node))
                FilteredNodes.Add(node);
            foreach (TreeViewModel.TreeNode item in (node as TreeViewModel.TreeNode).Childs)
            {
                ShowChilds(item as TreeViewModel.Node, filterstate);
            }
        }

        /// <summary>
        /// Unlike ShowChilds, hides the whole subtree with no filter check.
        /// </summary>
        protected override void HideChilds(TreeViewModel.Node node)
        {
            node.Visibility = false;
            foreach (TreeViewModel.TreeNode item in (node as TreeViewModel.TreeNode).Childs)
            {
                HideChilds(item as TreeViewModel.Node);
            }
        }

        #endregion

        #region TreePresenter functions

        /// <summary>
        /// The three tree functions below act on the item's node; an item with no node is ignored,
        /// and IsChildTreeShown reports false for it.
        /// </summary>
        public override void HideChildTree(ItemInstance instance)
        {
            var node = FindNode(instance) as TreeViewModel.TreeNode;
            node?.HideChildTree();
        }

        public override void ShowChildTree(ItemInstance instance)
        {
            var node = FindNode(instance) as TreeViewModel.TreeNode;
            node?.ShowChildTree();
        }

        public override bool IsChildTreeShown(ItemInstance instance)
        {
            var node = FindNode(instance) as TreeViewModel.TreeNode;
            if(node == null)
            {
                return false;
            }
            return node.IsChildTreeShown();
        }

        #endregion

        /// <summary>
        /// Stores the ids of nodes that are visible as expanded, meaning the node and every
        /// ancestor up the chain are expanded; Panel ties the list to this visual instance.
        /// </summary>
        public override ExpandedNodes OnSaveContext()
        {
            var ids = new List<long>();
            foreach (var item in NodeByItem)
            {
                if (item.Value is TreeViewModel.TreeNode node)
                {
                    if (node != null)
                    {
                        // Example: A expanded, child B expanded, A then collapsed; B's chain
                        // contains a collapsed A, so only A's state decides and B is not stored.
                        if (AllParentsAreExpanded(node))
                        {
                            ids.Add(node.Instance.Id);
                        }
                    }
                }
            }
            var exnode = new ExpandedNodes()
            {
                Panel = VisualInstance.GetStringId(),
                Nodes = ids.ToArray()
            };
            return exnode;
        }

        /// <summary>
        /// The check includes the node itself; recursion stops with true at a null parent or at a
        /// parent that is not a TreeNode.
        /// </summary>
        private bool AllParentsAreExpanded(TreeViewModel.TreeNode node)
        {
            if (node == null) return true;
            return node.IsExpanded && AllParentsAreExpanded(node.Parent as TreeViewModel.TreeNode);
        }

        /// <summary>
        /// Maps arrow keys to tree navigation: Ctrl+Up/Down run the NodeUp/NodeDown commands,
        /// Shift+Up/Down grow or shrink a range, plain arrows move a single selection, and
        /// Left/Right collapse, expand or step between levels.
        /// </summary>
        protected override void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            #region Check of source of event
            // Only key presses coming from tree rows, tree list items, the tree itself or a tree
            // editor are handled here; any other source keeps the default handling.
            if (!(e.OriginalSource is CommonTreeItem)
                && !(e.OriginalSource is TreeViewItem)
                && !(e.OriginalSource is TreeListItem)
                && !(e.OriginalSource is TreeView)
                && !(e.OriginalSource is TreeEditor))
            {
                return;
            }
            #endregion

            // получаем сервис селекции для текущего проекта
            SelectionService serv = VisualInstance.ProjectInstance.GetService<SelectionService>();
            // Without a selection service for the project, no key is handled.
            if (serv == null) return;

            ItemInstance sel = serv.CurrentSelection.First;
            SelectionTypes @select = SelectionTypes.Replace;

            // With nothing selected, arrow keys are marked handled so they are consumed without
            // moving anything; other keys fall through.
            if (sel == null)
            {
                switch (e.Key)
                {
                    case Key.Up:
                    case Key.Down:
                    case Key.Left:
                    case Key.Right:
                        e.Handled = true;
                        return;
                }
            }

            // Modifier checks compare for equality, so Ctrl+Shift with an arrow matches neither
            // branch and acts as a plain move.
            switch (e.Key)
            {
                case Key.Down:
                    {
                        // The command runs only when CanExecuteCommand allows it; the selection is
                        // not moved in this branch.
                        if (Keyboard.Modifiers == ModifierKeys.Control)
                        {
                            if (CanExecuteCommand("NodeDown"))
                            {
                                ItemCommandsPresenterService.ExecuteCommand(this, "NodeDown", null);
                            }
                        }
                        else if (Keyboard.Modifiers == ModifierKeys.Shift)
                        {
                            // Range steps start from the last selected item, not the first one.
                            sel = serv.CurrentSelection.Last;
                            // Probe call with true as the third argument, the position of OnlyTest
                            // in NextSibling, to find the next row without selecting it.
                            var b = NextVisibleSibling(serv, sel, true, true, true, false, false, @select);
                            // If the next row is already selected, the range is moving back toward
                            // its anchor, so the last item is removed to shrink it. Example: A and
                            // B selected with B last, Shift+Down while C is selected too: C is
                            // found in the selection and B is dropped.
                            if (serv.CurrentSelection.Contains(b))
                            {
                                serv.RemoveFromSelection(sel);
                            }
                            else
                            {
                                // Otherwise the next row is added to the selection, growing the
                                // range by one.
                                @select = SelectionTypes.Add;
                                NextVisibleSibling(serv, sel, false, true, true, false, false, @select);
                            }
                        }
                        else
                        {
                            // Plain Down replaces the selection with the next visible row.
                            NextVisibleSibling(serv, sel, false, true, true, false, false, @select);
                        }
                        // Scrolls to the first selected item after every Down branch, including
                        // the command branch.
                        ScrollTo(serv.CurrentSelection.FirstOrDefault());
                        e.Handled = true;
                        break;
                    }

                case Key.Up:
                    {
                        if (Keyboard.Modifiers == ModifierKeys.Control)
                        {
                            if (CanExecuteCommand("NodeUp"))
                            {
                                ItemCommandsPresenterService.ExecuteCommand(this, "NodeUp", null);
                            }
                        }
                        else if (Keyboard.Modifiers == ModifierKeys.Shift)
                        {
                            // Mirrors the Shift+Down logic using the previous visible node.
                            sel = serv.CurrentSelection.Last;
                            var b = SelectPrevVisibleNode(serv, sel, true, true, false, @select);
                            if (serv.CurrentSelection.Contains(b))
                            {
                                serv.RemoveFromSelection(sel);
                            }
                            else
                            {
                                @select = SelectionTypes.Add;
                                SelectPrevVisibleNode(serv, sel, false, true, false, @select);
                            }
                        }
                        else
                        {
                            SelectPrevVisibleNode(serv, sel, false, true, false, @select);
                        }
                        ScrollTo(serv.CurrentSelection.FirstOrDefault());
                        e.Handled = true;
                        break;
                    }

                // Left collapses an expanded node; on a collapsed node it moves to the parent, as
                // SelectParent implements.
                case Key.Left:
                    {
                        SelectParent(serv, sel, false, @select);
                        ScrollTo(serv.CurrentSelection.FirstOrDefault());
                        e.Handled = true;
                        break;
                    }

                // Right first tries SelectFirstChild with expansion on: a collapsed node with
                // links is expanded and counts as success without moving; otherwise the first
                // visible child is selected.
                case Key.Right:
                    {
                        if (!SelectFirstChild(serv, ref sel, false, true, false, @select))
                        {
                            // No child could be taken, so the selection moves on to the next
                            // visible row.
                            NextVisibleSibling(serv, sel, false, true, true, false, false, @select);
                        }
                        ScrollTo(serv.CurrentSelection.FirstOrDefault());
                        e.Handled = true;
                        break;
                    }
            }
        }

        /// <summary>
        /// По первому (по порядку) выделенному узлу из перечня
        /// </summary>
        /// <param name="sel"></param>
        /// <returns></returns>
        private static ItemInstance GetFirstSelected(IEnumerable<ItemInstance> sel)
        {
            // Picks the earliest item in tree order using CompareTreeOrder; an empty sequence
            // gives null.
            if (sel == null) return null;
            // Order is by place in the tree, so items with different parents are compared along
            // their parent chains.
            return sel.OrderBy(c => c, Comparer<ItemInstance>.Create(CompareTreeOrder)).FirstOrDefault();
        }

        /// <summary>
        /// Orders two items by their position in the tree by walking both reversed
        /// ParentsListWithSelf chains in step.
        /// </summary>
        private static int CompareTreeOrder(ItemInstance a, ItemInstance b)
        {
            var pa = a.ParentsListWithSelf.Reverse().ToList();
            var pb = b.ParentsListWithSelf.Reverse().ToList();
            for (int i = 0; i < pa.Count && i < pb.Count; i++)
            {
                // At the first position where the chains differ, the sibling indexes of the
                // entries there decide. Example: chains [P, Q with index 1] and [P, R with index
                // 2] give a before b.
                if (pa[i] != pb[i]) return pa[i].SiblingIndex.CompareTo(pb[i].SiblingIndex);
            }
            // When one chain is a prefix of the other, the shorter one, the ancestor, sorts first;
            // equal chains compare as 0.
            return pa.Count.CompareTo(pb.Count);
        }

        /// <summary>
        /// По последнему (по порядку) выделенному узлу из перечня
        /// </summary>
        /// <param name="sel"></param>
        /// <returns></returns>
        private static ItemInstance GetLastSelected(IEnumerable<ItemInstance> sel)
        {
            // Unlike GetFirstSelected, this orders by the item's own SiblingIndex only, so items
            // under different parents are compared without their parent chains.
            if (sel == null) return null;
            return sel.OrderByDescending(c => c.SiblingIndex).FirstOrDefault();
        }
        #region new shift selection

        /// <summary>
        /// Выделение диапазона по мере выделения вначале первого в списке,
        /// а затем конечного
        /// </summary>
        private void SelectOnShift(IEnumerable<ItemInstance> newSelection)
        {
            // Replaces the selection with the contiguous visible run between the current selection
            // and the first item of the new selection. Example: B selected among visible siblings
            // A, B, C, D; Add-selecting D walks forward B, C, D, and Add-selecting A fails forward
            // and walks back to give A, B.
            var selSer = SelectionService;
            #region prev
            var prev = new List<ItemInstance> { FirstSelected };
            // No anchor means no range can be built, and the selection is left untouched here.
            if (FirstSelected == null) return;
            if (!prev.Any()) return;

            // The range starts from the tree-first item of the current selection and targets the
            // tree-first item of the new one.
            var prevFirstSelected = GetFirstSelected(selSer.CurrentSelection);
            var newFirstSelected = GetFirstSelected(newSelection);

            // формируем вариант, когда выделяется диапазон для предыдущего в списке
            var allInPrev = new List<ItemInstance>();
            var lastSel = newFirstSelected;
            var curSel = prevFirstSelected;
            ItemInstance nextSel = null;
            // The start item is always part of the range.
            allInPrev.Add(curSel);
            // если найдено было первое из текущего выделения
            while (curSel != lastSel)
            {
                // то формируем список элементов до первого выделения
                nextSel = NextVisibleSibling(selSer, curSel, true, true, true,
                    false, false, SelectionTypes.Replace);
                // если ничего не было найдено - выходим
                if (curSel == nextSel)
                {
                    // The probe did not move, so the end of the visible rows was reached without
                    // meeting the target; the null result sends control to the backward walk.
                    nextSel = null;
                    break;
                }
                curSel = nextSel;
                // A null probe result also ends the forward walk as not found.
                if (nextSel == null) break;
                allInPrev.Add(curSel);
            }
            #endregion
            #region last
            // если первый не найден - считаем по последнему выделенному
            if (nextSel == null)
            {
                // When prevFirstSelected already equals the target, the forward loop never runs
                // and nextSel stays null, so this backward walk also handles that case.
                var prevLastSel = selSer.CurrentSelection.LastOrDefault();
                if (prevLastSel == null) return;
                prev = new List<ItemInstance> { prevLastSel };
                if (!prev.Any()) return;

                // GetLastSelected over a one-item list simply returns prevLastSel.
                prevFirstSelected = GetLastSelected(prev);
                newFirstSelected = GetFirstSelected(newSelection);

                lastSel = newFirstSelected;
                curSel = prevFirstSelected;

                allInPrev.Clear();
                allInPrev.Add(curSel);
                ItemInstance pr = null;
                // Stops on reaching the target or when a probe returns the item it started from,
                // meaning there is no row above.
                while ((curSel != lastSel) && (curSel != pr))
                {
                    pr = curSel;
                    nextSel = SelectPrevVisibleNode(selSer, curSel, true, true, false,
                        SelectionTypes.Replace);
                    curSel = nextSel;
                    if (nextSel == null) break;
                    // Inserting at the front keeps the list in top-to-bottom order while walking
                    // upward.
                    allInPrev.Insert(0, curSel);
                }
            }
            #endregion
            // если в перечне всего один и он начало в FirstSelected
            if ((allInPrev.Count == 1) && (allInPrev.First() == this.FirstSelected))
            {
                // A range made of only the anchor becomes just the newly selected item instead.
                allInPrev.Clear();
                allInPrev.Add(newFirstSelected);
            }
            // The whole computed run replaces the selection in one call, via the visuals for each
            // item.
            selSer.SetCurrentVisuals(allInPrev.Select(c => VisForNode(c)), SelectionTypes.Replace, true);
        }
        #endregion

        /// <summary>
        /// Runs before a selection is applied: records the anchor and takes over Add selections as
        /// range selections.
        /// </summary>
        protected override void OnSelectPreview(object sender, SelectEvents e)
        {
            if (SelectionService == null) return;
            // Read before the incoming selection is applied, so it holds the current first
            // selected item.
            FirstSelected = SelectionService.CurrentSelection.FirstOrDefault();

            // When nothing is selected yet, the first incoming item becomes the anchor.
            if (FirstSelected == null)
            {
                if (e.SelectType != SelectionTypes.Add || FirstSelected == null)
                {
                    FirstSelected = e.Selection.FirstOrDefault();
                }
            }

            // Add selections made while something is already selected are handled here as a range
            // and marked handled, so the default add step is skipped.
            if (e.SelectType == SelectionTypes.Add && SelectionService.CurrentSelection.Any())
            {
                // Add with an existing selection becomes a range, and marking the event handled
                // skips the default add step.
                SelectOnShift(e.Selection);
                e.Handled = true;
            }
        }

        /// <summary>
        /// After the base rebuild, a pending expanded-node context is applied to the new nodes;
        /// OnRestoreContext then clears it.
        /// </summary>
        public override void UpdatePresenter(ItemInstanceCollection rootNodes, LinkType link)
        {
            base.UpdatePresenter(rootNodes, link);
            if (nodesToExpand != null)
            {
                OnRestoreContext(nodesToExpand);
            }
        }

        protected override void OnSelectionChanged()
        {
            base.OnSelectionChanged();
        }

        /// <summary>
        /// СЛедующий по понятиям дерева/списка/шаблона
        /// </summary>
        /// <returns></returns>
        public override ItemInstance NextSibling(SelectionService serv, ItemInstance sel, bool OnlyTest,
            bool CanSelectNextParent, bool CanSelectChilds, bool ExpandClosedNode, bool TestClosedNodes,
            SelectionTypes selectionType)
        {
            // Finds the next item in tree order and, unless OnlyTest is set, selects it with
            // selectionType; it returns sel itself when nothing follows on the current level.
            if (serv == null) return null;
            if (sel == null) return null;
            #region если отображается таблица - тогда "соседний" узел - тот что ниже (даже если он родительский)
            // In table view the order is the flat FilteredInstances list, so the next row may sit
            // at a different tree level.
            if (FilterTableView)
            {
                var filtered = FilteredInstances.ToList();
                var k = filtered.IndexOf(sel);
                // An item not in the list (k = -1) or the last row has no next row, so sel is
                // returned unchanged.
                if ((k >= 0) && (k < filtered.Count - 1))
                {

                    var nsel = filtered[k + 1];
                    // слелуем мы или только тестируем доступность
                    if (!OnlyTest)
                    {
                        var vi = VisForNode(nsel);
                        SelectionService.SetCurrentVisuals(new[] { vi }, selectionType, true);
                    }
                    return nsel;
                }
                else
                {
                    return sel;
                }
            }
            #endregion
            #region Сделать активным первый Ребенок выделенного узла

            // Children come first. With ExpandClosedNode set, SelectFirstChild may only expand a
            // collapsed node and report success, so sel comes back unchanged and nothing is
            // selected.
            if ((CanSelectChilds) && (SelectFirstChild(serv, ref sel, OnlyTest, ExpandClosedNode, TestClosedNodes, selectionType)))
            {
                return sel;
            }

            #endregion
            // An item with no parent has no siblings, so sel is returned unchanged.
            if (sel.Parent == null) return sel;

            // The next sibling is chosen by SiblingIndex alone from Childs, without checking node
            // visibility.
            var alls = sel.Parent.Childs.Where(c => c.SiblingIndex > sel.SiblingIndex);

            // Получить все теги верхнего уровня
            if (alls.FirstOrDefault() != null)
            {
                // The smallest index above sel's is the immediate next sibling. Example: indexes
                // 3, 5 and 7 after sel at 2 give the sibling at 3.
                var t = alls.OrderBy(c => c.SiblingIndex).First();
                if (!OnlyTest)
                {
                    var vi = VisForNode(t);
                    SelectionService.SetCurrentVisuals(new[] { vi }, selectionType, true);
                }
                return t;
            }
            // With no later sibling, the search moves to the parent's next sibling.
            if (CanSelectNextParent)
            {
                // CanSelectChilds is false here so the parent does not descend back into the
                // subtree just left.
                var q = NextSibling(serv, sel.Parent, OnlyTest, CanSelectNextParent, false,
                    ExpandClosedNode, TestClosedNodes, selectionType);
                // The parent coming back unchanged means nothing follows anywhere up the chain,
                // which is reported as null.
                if (q == sel.Parent) return null;
                return q;
            }
            // Neither a later sibling nor the parent level is allowed, so sel is returned
            // unchanged.
            return sel;
        }

        /// <summary>
        /// Получаем последний экспандированный ребенок
        /// </summary>
        /// <param name="inst">Инстанс, с которого начинаем поиск последнего раскрытого узла</param>
        /// <param name="testClosedNodes">Если true, то ищем последний узел для которого можно отрыть дочерние</param>
        /// <returns>Инстанс последнего раскрытого/раскрывающегося дочернего узла</returns>
        public ItemInstance GetLastExpandedChild(ItemInstance inst, bool testClosedNodes)
        {
            // Descends through last ordered children to the deepest row shown, or that could be
            // shown, at the bottom of inst's subtree.
            if (inst == null) return null;
            TreeViewModel.TreeNode nd = FindNode(inst) as TreeViewModel.TreeNode;
            // A missing node at any level of the descent makes the whole result null.
            if (nd == null) return null;
            // Example: A expanded with children A1, A2 and A2 collapsed: the result is A2, or A2's
            // last descendant along the chain when testClosedNodes is true.
            if ((nd.IsExpanded || testClosedNodes) && (inst.OrderedChilds.Count() != 0))
            {
                return GetLastExpandedChild(inst.OrderedChilds.Last(), testClosedNodes);
            }
            else
            {
                return inst;
            }
        }

        /// <summary>
        /// Предыдущий по понятиям дерева/списка/шаблона
        /// </summary>
        /// <returns></returns>
        public override ItemInstance SelectPrevSibling(SelectionService serv, ItemInstance sel, bool onlyTest,
            bool canSelectNextParent, bool testClosedNodes, SelectionTypes selectionType)
        {
            // Steps to the previous sibling itself, without descending into it, or to the parent
            // when no earlier sibling exists.
            if (sel == null) return null;
            if (serv == null) return null;

            #region если отображается таблица - то узел выше (даже если он родительский)
            // Table view uses the flat filtered list; the first row or an item not in the list
            // returns sel.
            if (FilterTableView)
            {
                var filtered = FilteredInstances.ToList();
                var k = filtered.IndexOf(sel);
                if (k >= 1)
                {
                    var nsel = filtered[k - 1];
                    // слелуем мы или только тестируем доступность
                    if (!onlyTest)
                    {
                        var vi = VisForNode(nsel);
                        SelectionService.SetCurrentVisuals(new[] { vi }, selectionType, true);
                    }
                    return nsel;
                }
                else
                {
                    return sel;
                }
            }
            #endregion

            // Получить родителя нода/инстанса
            var par = GetParent(sel);
            // No parent is reported as null rather than sel.
            if (par == null)
                return null;

            // Siblings come from Childs and are chosen by SiblingIndex alone; the nearest lower
            // index wins.
            var bro = par.Childs.Where(c => c.SiblingIndex < sel.SiblingIndex);
            // Получить все теги верхнего уровня
            if (bro.FirstOrDefault() != null)
            {
                var result = bro.OrderByDescending(c => c.SiblingIndex).First();
                if (!onlyTest)
                {
                    var vi = VisForNode(result);
                    SelectionService.SetCurrentVisuals(new[] { vi }, selectionType, true);
                }
                return result;

            }
            // With no earlier sibling and moving up not allowed, sel is returned unchanged.
            if (!canSelectNextParent)
            {
                return sel;
            }
            // Otherwise the parent becomes the target and is selected unless only testing.
            if (!onlyTest)
            {
                var vi = VisForNode(par);
                SelectionService.SetCurrentVisuals(new[] { vi }, selectionType, true);
            }
            return par;
        }

        /// <summary>
        /// Предыдущий по понятиям дерева/списка/шаблона
        /// </summary>
        /// <returns></returns>
        public override ItemInstance SelectPrevNode(SelectionService serv, ItemInstance sel, bool onlyTest,
            bool canSelectNextParent, bool testClosedNodes, SelectionTypes selectionType)
        {
            // Finds the row directly above sel: the previous sibling's deepest shown descendant,
            // or the parent when sel is the first child.
            if (sel == null) return null;
            if (serv == null) return null;
            // The root has nothing above it and is returned unchanged.
            if (sel == Root.Instance) return sel;

            #region если отображается таблица - то узел выше (даже если он родительский)
            if (FilterTableView)
            {
                var filtered = FilteredInstances.ToList();
                var k = filtered.IndexOf(sel);
                if (k >= 1)
                {
                    var nsel = filtered[k - 1];
                    // слелуем мы или только тестируем доступность
                    if (!onlyTest)
                    {
                        var vi = VisForNode(nsel);
                        SelectionService.SetCurrentVisuals(new[] { vi }, selectionType, true);
                    }
                    return nsel;
                }
                else
                {
                    return sel;
                }
            }
            #endregion

            // Получить родителя нода/инстанса
            var par = GetParent(sel);
            if (par == null)
                return null;

            // Uses OrderedChilds, while SelectPrevSibling uses Childs; both pick by SiblingIndex.
            var bro = par.OrderedChilds.Where(c => c.SiblingIndex < sel.SiblingIndex);
            // Получить все теги верхнего уровня
            var result = bro.OrderByDescending(c => c.SiblingIndex).FirstOrDefault();
            // Example: siblings A then B, with A expanded and its last child A2 collapsed; Up from
            // B lands on A2, not A.
            if (result != null)
            {
                // Can turn into null when a descendant has no node; then nothing is selected and
                // null is returned.
                result = GetLastExpandedChild(result, testClosedNodes);
                // если нашли последний неэкспандированный
                if ((result != null) && (!onlyTest))
                {
                    var vi = VisForNode(result);
                    SelectionService.SetCurrentVisuals(new[] { vi }, selectionType, true);
                }
                return result;

            }
            // With no earlier sibling and moving up not allowed, sel is returned unchanged.
            if (!canSelectNextParent)
            {
                return sel;
            }
            // The parent is the row above the first child and is selected unless only testing.
            if (!onlyTest)
            {
                var vi = VisForNode(par);
                SelectionService.SetCurrentVisuals(new[] { vi }, selectionType, true);
            }
            return par;
        }

        /// <summary>
        /// Родитель
        /// </summary>
        /// <returns></returns>
        public void SelectParent(SelectionService serv, ItemInstance sel, bool onlyTest, SelectionTypes selectionType)
        {
            // Left-arrow behaviour: an expanded node is collapsed and stays selected, and a
            // collapsed node hands the selection to its parent; the root and items with no node
            // are ignored.
            if (sel == null) return;
            if (serv == null) return;
            if (sel == Root.Instance) return;

            var expend = FindNode(sel) as TreeViewModel.TreeNode;
            if (expend == null) return;

            // Collapsing happens even when onlyTest is set; the flag only prevents selecting the
            // parent.
            if (expend.IsExpanded)
            {
                expend.IsExpanded = false;
            }
            else
            {
                // GetParent returning null leaves the selection as it is.
                var par = GetParent(sel);
                if (par == null) return;
                if (!onlyTest)
                {
                    var vi = VisForNode(par);
                    SelectionService.SetCurrentVisuals(new[] { vi }, selectionType, true);
                }
            }
        }

        /// <summary>
        /// Сделать активным первый Ребенок выделенного узла
        /// </summary>
        /// <returns></returns>
        public bool SelectFirstChild(SelectionService serv, ref ItemInstance sel, bool onlyTest,
            bool expandClosedNode, bool testClosedNodes, SelectionTypes selectionType)
        {
            // On success sel is replaced through ref with the first visible child; an expand-only
            // success leaves sel unchanged.
            if (sel == null) return false;
            if (serv == null) return false;

            var expend = FindNode(sel) as TreeViewModel.TreeNode;
            if (expend == null) return false;

            // A collapsed node with links is handled by the flags: expandClosedNode expands it and
            // reports success without moving, testClosedNodes goes on to inspect the hidden
            // children, and with neither flag the call fails.
            if (!expend.IsExpanded && expend.HasLinks)
            {
                #region
                if (expandClosedNode)
                {
                    expend.IsExpanded = true;
                    return true;
                }
                else
                {
                    if (!testClosedNodes)
                        return false;
                }
                #endregion
            }

            // Takes the first child in order whose node exists and is visible, so children hidden
            // by a filter are skipped.
            var alls = sel.OrderedChilds.FirstOrDefault(c => (FindNode(c) == null ? false : FindNode(c).Visibility));
            if (alls != null)
            {
                if (!onlyTest)
                {
                    var vi = VisForNode(alls);
                    SelectionService.SetCurrentVisuals(new[] { vi }, selectionType, true);
                }
                // sel is only replaced once a child is found, so a false result leaves it as it
                // was.
                sel = alls;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Устанавливает фильтрацию, как основной критерий отображения дерева
        /// </summary>
        protected override void SetFiltering()
        {
            // Does nothing outside filtering mode.
            if (!IsFilteringMode)
            {
                return;
            }
            // The base step runs before the word is read.
            base.SetFiltering();
            string word = FilteringString;
            if (string.IsNullOrEmpty(word))
            {
                // An empty search word ends filtering mode and rebuilds the tree with the regular
                // conditions.
                IsFilteringMode = false;
                UpdatePresenterByConditions();
                return;
            }
            // Every node is hidden first, then each found item and its ancestors are made visible;
            // without a FindService, or with no results, the tree stays fully hidden.
            FindService findserv = VisualInstance.GetService<FindService>();
            var inst = findserv?.InternalFind(true, word, false);
            foreach (var item in NodeByItem)
            {
                (item.Value as TreeViewModel.Node).Visibility = false;
            }
            // Found items are shown without their subtrees because showChilds is false.
            if (inst != null)
            {
                foreach (var item in inst)
                {
                    VisibleAllToItem(item.Instance, false);
                }
            }
        }

        #region ToExpandWorkers
        /// <summary>
        /// Раскрытие всего древа до указанного объекта
        /// </summary>
        /// <param name="item"></param>
        public void ExpandAllToItem(ItemInstance item, bool unexpandPrevious = false)
        {
            // Optional first pass that collapses every node; each NodeByItem value must be a
            // TreeNode, since the cast result is used directly.
            if (unexpandPrevious)
            {
                foreach (var node in NodeByItem)
                {
                    (node.Value as TreeViewModel.TreeNode).IsExpanded = false;
                }
            }

            var newExpandedItems = new List<ItemInstance>();
            // Collects only the ancestors, nearest first; the item's own node is not expanded.
            ItemInstance itm = item;
            while (itm != null)
            {
                itm = itm.Parent;
                if (itm != null)
                {
                    newExpandedItems.Add(itm);
                }
            }
            if (newExpandedItems.Count > 0)
            {
                // Walks the list from its end, so the outermost ancestor is expanded first.
                // Example: item C under B under A gives the list [B, A], and A is expanded before
                // B.
                for (int i = newExpandedItems.Count - 1; i >= 0; i--)
                {
                    var node = FindNode(newExpandedItems[i]) as TreeViewModel.TreeNode;
                    if (node != null)
                    {
                        node.IsExpanded = true;
                    }
                }
            }
        }
        #endregion

        #region Закладка ""Найдено"
        /// <summary>
        /// Отображение всего древа до указанного объекта
        /// </summary>
        /// <param name="item"></param>
        public void VisibleAllToItem(ItemInstance item, bool showChilds)
        {
            // Makes item and each of its ancestors visible so the item can be reached in the tree;
            // item must not be null, since ParentsList is read without a check.
            TreeViewModel.TreeNode node = FindNode(item) as TreeViewModel.TreeNode;
            if (node != null)
                node.Visibility = true;

            // With showChilds the whole subtree is shown as well.
            if (showChilds)
                AllChildsVisible(item);

            foreach (ItemInstance itm in item.ParentsList)
            {
                node = FindNode(itm) as TreeViewModel.TreeNode;
                if (node != null)
                    node.Visibility = true;
            }
        }

        // Рекурсивно делает дочерние ноды видимыми
        public void AllChildsVisible(ItemInstance item)
        {
            // An item without a node stops the recursion, so its descendants keep their
            // visibility.
            TreeViewModel.TreeNode node = FindNode(item) as TreeViewModel.TreeNode;
            if (node != null)
            {
                node.Visibility = true;
                foreach (ItemInstance itm in item.OrderedChilds)
                {
                    AllChildsVisible(itm);
                }
            }
        }

        #endregion

        public override void ScrollTo(ItemInstance item)
        {
            base.ScrollTo(item);
        }
    }
}
