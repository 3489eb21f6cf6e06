/*
 * Lets dragged items be dropped onto a visual's item and placed before or after the item under the
 * cursor. It also positions items added or pasted by command at the point where the context menu
 * was opened. During drag-over, ProcessDragOver picks a target, stored in foundinstance, from the
 * visual's own item and the items its merged commands point to. OnDrop then reads that field,
 * computes insertpos from the cursor, and inside one transaction runs the base drop and may
 * reorder the dropped items to insertpos. OnDrop therefore depends on an earlier ProcessDragOver;
 * without a target it falls back to the base drop.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item.Commands;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Project.UndoRedo;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Framework.UI.Helpers;
using AlvaVio.Framework.UI.Properties;
using AlvaVio.Library;

namespace AlvaVio.Framework.UI.Services.Visual.DragDrop
{
    /// <summary>
    /// Сервис позволяет перетаскивать один или несколько элементов друг на друга. При этом
    /// автоматически определяется в какую позицию будет помещен перемещаемый элемент: до или после
    /// элемента, на котором находится курсор.
    /// </summary>
    [DisplayName("Сервис перемещения элементов по ItemsControl посредством Drop")]
    [ServiceDefinition(typeof(DropTargetMoveServiceConfig))]
    public class DropTargetMoveService : DropTargetService
    {
        /// <summary>
        /// Item the dropped items are moved relative to. OnDrop computes it from the cursor and
        /// DropMove reads it, so it must be set before the Drop event fires.
        /// </summary>
        private ItemInstance insertpos;
        /// <summary>
        /// Target chosen by the last ProcessDragOver. OnDrop uses it to open the transaction and
        /// for the insertion checks; a null value sends the drop to the base handling.
        /// </summary>
        private ItemInstance foundinstance;

        DropTargetMoveServiceConfig Config
        {
            get { return (DropTargetMoveServiceConfig)ServiceConfig; }
        }

        /// <summary>
        /// Метод определяет какую позицию куда будет помещен элемент: до или после элемента,
        /// на котором находится курсор.
        /// </summary>
        private ItemInstance GetInsertPosition(Point coords)
        {
            bool horizontal = Config.Horizontal;

            ItemInstance insertpos = DragDropHelper.GetInsertPosition(VisualInstance, coords, horizontal);
            return insertpos;
        }
        private ItemInstance GetInsertPosition(VisualDragEventArgs e)
        {
            // A visual without a UIElement has no coordinates to map, so no insert position is
            // returned and the dropped items keep their order.
            UIElement uiElement = VisualInstance.VisualCreator.VisualElement as UIElement;
            if (uiElement == null)
            {
                return null;
            }

            Point coords = e.GetPosition(uiElement);
            DragDropHelper.CheckIfConnectedToPresentationSource(uiElement as FrameworkElement);

            try
            {
                // The point is first converted to screen coordinates. If PointToScreen throws, for
                // example when the element is not connected to a presentation source, the catch
                // retries with the element-relative point.
                Point coords2 = uiElement.PointToScreen(coords);
                ItemInstance pos = GetInsertPosition(coords2);
                return pos;
            }
            catch
            {
                ItemInstance pos = GetInsertPosition(coords);
                return pos;
            }
        }
        /// <summary>
        /// Each dropped item is moved relative to insertpos, and nothing moves when no position was
        /// found. The handler detaches itself at the end, so a later Drop on this service does not
        /// reorder again.
        /// </summary>
        private void DropMove(object sen, VisualDropEventArgs ee)
        {
            if (insertpos != null && ee.Data != null)
                foreach (ItemInstance inst in ee.Data)
                    inst.ManagementService.ChangeItemOrder(insertpos, true);
            Drop -= DropMove;
        }

        /// <summary>
        /// Обработать положительное срабатывания дропа.
        /// </summary>
        public override void OnDrop(object sender, VisualDropEventArgs e)
        {
            try
            {
                ItemInstance[] data = e.Data;
                // An empty drag, or any null item, ends the drop with no action and no
                // transaction.
                if (data == null || data.Length == 0)
                    return;

                foreach (ItemInstance inst in data)
                    if (inst == null)
                        return;
                // The cast always holds because VisualDropEventArgs derives from
                // VisualDragEventArgs, and the cursor position is read at drop time.
                insertpos = this.GetInsertPosition((VisualDragEventArgs)e);
                // No target was chosen during drag-over, so only the base drop runs, with no
                // reordering and no selection change.
                if (foundinstance == null)
                {
                    base.OnDrop(sender, e);
                    return;
                }

                // The base drop, the reordering and the selection change are grouped in one
                // transaction on the target's action manager, which is committed only at the end;
                // an exception before Commit skips it.
                using (Transaction transaction = foundinstance.ActionManager.CreateTransaction(
                    String.Format(Resources.DropTargetMoveService_OnDrop_Перетаскивание__0__на__1_, 
                        ActionManager.GetElementsString(data), this.VisualInstance)))
                {
                    // The first dropped item decides the branch, and base.OnDrop runs once for the
                    // whole drop.
                    foreach (ItemInstance datum in data)
                    {
                        //при вставке дочернего элемента
                        if (foundinstance.ManagementService.CanInsertCopy(datum))
                        {
                            // DropMove is attached just before base.OnDrop, so the move happens
                            // only if the Drop event is raised for this drop.
                            Drop += DropMove;
                            base.OnDrop(sender, e);
                        }
                        else
                        {
                            //при вставке после элемента
                            List<ConditionCommand> condcommand = foundinstance.ManagementService.GetInsertbyConditionCommand(data);
                            // With condition commands the items go beside the target rather than
                            // into it. After the base drop, each item is moved to insertpos
                            // directly, skipping null entries.
                            if (condcommand != null && condcommand.Count > 0)
                            {
                                base.OnDrop(sender, e);
                                foreach (ItemInstance insert in e.Data)
                                {
                                    if ((insertpos != null) && insert != null)
                                        insert.ManagementService.ChangeItemOrder(
                                            insertpos, true);
                                }
                            }
                            else
                            {
                                // Neither child insertion nor a condition command applies, so the
                                // base drop runs and the items stay where they land.
                                base.OnDrop(sender, e);
                            }
                        }
                        break;
                    }
                    // The dropped items replace the current selection; a missing SelectionService
                    // is tolerated here.
                    SelectionService selectionService = VisualInstance.ProjectInstance.GetService<SelectionService>();
                    if(selectionService!=null)selectionService.SetSelectedComponents(data, SelectionTypes.Replace);
                    transaction.Commit();
                }
            }
            catch (Exception ex)
            {
                // Any failure is traced and swallowed, so the drag-and-drop caller never sees an
                // exception.
                TimedTrace.WriteException(ex);
            }
        }

        public override void ProcessDragOver(object sender, VisualDragEventArgs e)
        {
            try
            {
                ItemInstance[] data = e.Data;
                if (data == null || data.Length == 0)
                    return;
                // Candidates are the instance itself plus every target named by the merged command
                // paths that resolve to an item.
                List<ItemInstance> visualInstances = new List<ItemInstance>() {VisualInstance.ItemInstance};
                ItemCommandsPresenterService commandsService = VisualInstance.ItemInstance.GetService<ItemCommandsPresenterService>();
                if (commandsService != null)
                {
                    //Вставляемые команды при выделении элемента
                    MergedCommand[] mergedCommands = ((ItemCommandsPresenterServiceConfig)commandsService.ServiceConfig).MergedCommands;
                    if (mergedCommands != null)
                    {
                        foreach (MergedCommand command in mergedCommands)
                        {
                            // Each merged command's path is resolved against the attached
                            // instance, either directly when it is an ItemInstance or through the
                            // item of a VisualInstance; any other kind adds nothing.
                            if (Instance is ItemInstance)
                                visualInstances.Add(command.Path.FindOne((ItemInstance)Instance, null));
                            else if (Instance is VisualInstance)
                                visualInstances.Add(command.Path.FindOne(((VisualInstance)Instance).ItemInstance, null));
                        }
                    }
                }

                // Paths that resolve to nothing yield null. They are removed so the checks below
                // can call members on every candidate.
                visualInstances.RemoveAll(v => v == null);
                bool handled = true;
                // Items are tried in order, and the first one that fits any candidate decides the
                // target; later items are not checked. Example: for items A and B, where A fits
                // nowhere and B can go into the visual's own item, that item becomes the target
                // because of B.
                foreach (ItemInstance inst in data)
                {
                    // Допускатся вставка объектов одного типа в разные места или в одно место, но с разными типами
                    //Сначала путм перебора находится допускаемый вариант вставки,
                    // если есть вариант вставки в один тип, то будет вставка в один тип, если нет, будет вставка после.
                    foreach (ItemInstance visualInst in visualInstances)
                    {
                        // Priority 1 is a candidate that accepts the item as a child, taken only
                        // if the item can be removed from its current place, so the drop acts as a
                        // move.
                        if (visualInst.ManagementService.CanInsertCopy(inst) && inst.ManagementService.CanDelete())
                        {
                            this.foundinstance = visualInst;
                            e.Effects = DragDropEffects.All; 
                            return;
                        }
                    }
                    foreach (ItemInstance visualInst in visualInstances)
                    {
                        // Priority 2 places the item beside a copyable candidate, judged by
                        // whether that candidate's parent accepts it.
                        if (visualInst.ManagementService.CanCopyItem &&
                            visualInst.Parent.ManagementService.CanInsertCopy(inst))
                        {
                            this.foundinstance = visualInst;
                            e.Effects = DragDropEffects.All; 
                            return;
                        }
                    }
                    foreach (ItemInstance visualInst in visualInstances)
                    {
                        // Priority 3 uses condition commands, which are computed for the whole
                        // dragged set rather than for this one item.
                        List<ConditionCommand> cmdstring = visualInst.ManagementService.GetInsertbyConditionCommand(data);
                        if (cmdstring != null && cmdstring.Count > 0)
                        {
                            this.foundinstance = visualInst;
                            e.Effects = DragDropEffects.All;
                            return;
                        }
                    }
                    handled = false;
                }
                if (handled)
                {
                    e.Effects = DragDropEffects.All;
                }
                else
                {
                    // No item matched any candidate, so the base class decides the drag effects.
                    base.ProcessDragOver(sender, e);
                }
                
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(false, ex);
            }
        }

        #region Commands

        /// <summary>
        /// AddItem is always enabled. Paste is enabled exactly when the visual's item can paste,
        /// and any other command goes to the base class.
        /// </summary>
        public override bool CanExecuteCommand(string command, object commandParameter)
        {
            switch (command)
            {
                case "AddItem":
                    return true;
                case "ApplicationCommands.Paste":
                    return VisualInstance.ItemInstance.ManagementService.CanExecuteCommand(command, commandParameter);
            }
            return base.CanExecuteCommand(command, commandParameter);
        }
        public override object ExecuteCommand(string command, object commandParameter)
        {
            switch (command)
            {
                // Both handled commands return true once the action has run; the object created by
                // the underlying command is not passed back.
                case "AddItem":
                    AddElement(commandParameter);
                    return true;
                case "ApplicationCommands.Paste":
                    PasteElement(commandParameter);
                    return true;
            }
            return base.ExecuteCommand(command, commandParameter);
        }
        #endregion

        protected override void OnInstanceAttached()
        {
            VisualInstance_ItemInstanceChanged(null, null);
            base.OnInstanceAttached();
        }
        private void VisualInstance_ItemInstanceChanged(object sender, NotifyItemInstanceChangedEventArgs e)
        {
            // Whatever DropTargetService the visual finds gets dropTargetService_Drop on its Drop
            // event; nothing is hooked when none is found.
            var dropTargetService = VisualInstance.FindService<DropTargetService>(true);
            if (dropTargetService != null)
            {
                dropTargetService.Drop += dropTargetService_Drop;
            }
        }

        void dropTargetService_Drop(object sender, VisualDropEventArgs e)
        {
        }

        /// <summary>
        /// Walks from this visual up through its parents and returns the recorded open point of the
        /// nearest ContextMenuService that has one, or null if none does. Example: if only the
        /// grandparent's menu recorded a point, that point is used.
        /// </summary>
        Point? GetPosition()
        {
            VisualInstance curr = VisualInstance;
            Point? res = null;
            do
            {
                ContextMenuService cntService = curr.GetService<ContextMenuService>();
                if (cntService != null && cntService.AbsContextMenuOpenCoords != null)
                {
                    res = cntService.AbsContextMenuOpenCoords.Value;
                    break;
                }
                curr = curr.Parent;
            } while (curr != null);
            return res;
        }

        public void AddElement(object param)
        {
            // The item's own management service creates the new item, which is then moved to the
            // point where the context menu was opened.
            ItemInstance newel = VisualInstance.ItemInstance.ManagementService.ExecuteCommand<ItemInstance>("AddItem", param, false);
            AddElementPoint(VisualInstance, GetPosition(), newel);
            SelectionService selectionService = VisualInstance.ProjectInstance.GetService<SelectionService>();
            selectionService.SetSelectedComponents(new[] { newel }, SelectionTypes.Replace);
        }
        public void PasteElement(object param)
        {
            // Every pasted item is placed at the same context-menu point, and each one is
            // reordered against the item found there.
            ItemInstance[] newItems = VisualInstance.ItemInstance.ManagementService.ExecuteCommand<ItemInstance[]>("ApplicationCommands.Paste", param, false);
            foreach (var newel in newItems)
            {
                AddElementPoint(VisualInstance, GetPosition(), newel);
            }
            SelectionService selectionService = VisualInstance.ProjectInstance.GetService<SelectionService>();
            selectionService.SetSelectedComponents(newItems, SelectionTypes.Replace);
        }
        void AddElementPoint(VisualInstance inst, Point? pos, ItemInstance newel)
        {
            // Without a recorded menu point, the new item keeps the position it was created at.
            if (pos == null) return;
            ItemInstance insert = DragDropHelper.GetInsertPosition(inst, pos.Value, Config.Horizontal);
            // Reordering is limited to siblings: if the item under the point has a different
            // parent than the new item, nothing moves.
            if (insert != null && newel != null && newel.Parent == insert.Parent)
                newel.ManagementService.ChangeItemOrder(insert, true);
        }
    }
}
