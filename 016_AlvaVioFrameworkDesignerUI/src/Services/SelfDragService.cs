/*
 * Lets the user move an item on the design surface by dragging its own visual element, with each
 * drag recorded as one undoable transaction. A left press on the hovered item captures the mouse.
 * The first move with the button held selects the item, opens the transaction and records the
 * origin point. Later moves add the cursor offset to the item's Designer.Layout.X/Y, clamped at
 * zero and passed through ArrangeService.SnapPosition. Button up, a move with the button released,
 * or the owner window losing activation commits the transaction. A double-click on the hovered
 * item deletes it.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using AlvaVio.Framework.Core.DataModel.Instances;
using System.Windows;
using System.Windows.Input;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using AlvaVio.Framework.Core.Services;
using System.Windows.Controls;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.UI.Services.Visual.Document;
using SelbeLia.Scheme.Services;
using AlvaVio.Framework.UI.Helpers;
using AlvaVio.Library;

namespace AlvaVio.Framework.Designer.UI.Services
{
    /// <summary>
    /// Сервис перетаскивания за тело.
    /// </summary>
    [DisplayName("Сервис перетаскивания за тело")]
    [ServiceDefinition(typeof(SelfDragServiceConfig))]
    public class SelfDragService : AlvaVio.Framework.UI.Services.SingletonVisualService<SelfDragService>, IDisposable
    {
        /// <summary>
        /// Open only while a drag is in progress. Non-null means moves are applied, and ReleaseDrag
        /// commits it and resets it to null.
        /// </summary>
        private Transaction dragTransaction;
        /// <summary>
        /// Cursor position, relative to the visual element, at which the current drag began. It is
        /// reset to (0,0) when the button is seen released.
        /// </summary>
        private Point originThumbPoint;

        protected override void OnInstanceAttached()
        {

            // If the element already exists, its handlers are hooked now, because
            // VisualElementCreated will not fire again for it.
            if (VisualInstance.VisualCreator.IsElementCreated)
            {
                // Null event args mean the current visual is hooked with no previous one to unhook.
                VisualCreator_VisualElementCreated(null, null);
            }
            VisualInstance.VisualCreator.VisualElementCreated += VisualCreator_VisualElementCreated;
        }


        /// <summary>
        /// Moves all handlers from the old element to the new one, so the service keeps following
        /// the item when its visual is recreated.
        /// </summary>
        private void VisualCreator_VisualElementCreated(object sender, VisualEventArgs e)
        {
            var element = e != null ? e.OldValue as FrameworkElement : null;
            if (element != null)
            {
                element.MouseMove -= DragDroppableElement_MouseMove;
                element.MouseLeftButtonDown -= VisualElement_MouseLeftButtonDown;
                element.MouseLeftButtonUp -= DragDroppableElement_MouseLeftButtonUp;
                if (element is Control)
                {
                    ((Control)element).MouseDoubleClick -= SelfDragService_MouseDoubleClick;
                }
                Window win = ProjectHelper.GetOwnerWindow(element);
                if (win != null)
                {
                    win.Deactivated -= win_Deactivated;
                }
            }
            // With no event args, the service's current VisualElement is hooked.
            element = e != null ? e.NewValue as FrameworkElement : VisualElement as FrameworkElement;
            if (element != null)
            {
                element.MouseMove += DragDroppableElement_MouseMove;
                element.MouseLeftButtonDown += VisualElement_MouseLeftButtonDown;
                element.MouseLeftButtonUp += DragDroppableElement_MouseLeftButtonUp;
                if (element is Control)
                {
                    ((Control)element).MouseDoubleClick += SelfDragService_MouseDoubleClick;
                }
                Window win = ProjectHelper.GetOwnerWindow(element);
                if (win != null)
                {
                    // Removing before adding keeps exactly one Deactivated subscription for this
                    // service, even if the same window is reached again.
                    win.Deactivated -= win_Deactivated;
                    win.Deactivated += win_Deactivated;
                }
            }
        }

        private void VisualElement_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Capture keeps MouseMove and MouseLeftButtonUp arriving while the cursor leaves the
            // element during a drag. Only the hovered item is moved (MouseMove): a press on a part
            // hovered in its place (a block's pin) leaves the mouse to that part's own drag source.
            if (VisualInstance.ItemInstance.IsHovered)
                this.VisualElement.CaptureMouse();
        }

        /// <summary>
        /// Deleting only when the item itself is hovered keeps double-clicks on its hovered parts
        /// from removing the whole item. Marking the event handled stops it from bubbling further.
        /// </summary>
        private void SelfDragService_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (VisualInstance.ItemInstance.IsHovered)
            {
                VisualInstance.ItemInstance.ManagementService.Delete();
                e.Handled = true;
            }
        }

        protected void DragDroppableElement_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ReleaseDrag();
        }

        /// <summary>
        /// Can be called repeatedly. After the first commit the transaction is null, so later calls
        /// only release capture.
        /// </summary>
        private void ReleaseDrag()
        {
            if (this.VisualElement != null)
            {
                this.VisualElement.ReleaseMouseCapture();
            }
            if (dragTransaction != null)
            {
                dragTransaction.Commit();
                dragTransaction = null;
            }
        }

        /// <summary>
        /// Every move with the left button down is marked handled, whether or not a drag applies.
        /// </summary>
        protected void DragDroppableElement_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.MouseDevice.LeftButton == MouseButtonState.Pressed)
            {
                e.Handled = true;

                var currentPoint = e.GetPosition(VisualElement);
                // The delta is measured from the origin in element coordinates. It is added to the
                // item's current X/Y, not to a stored start, so each step builds on the last
                // applied position.
                var deltaX = currentPoint.X - originThumbPoint.X;
                var deltaY = currentPoint.Y - originThumbPoint.Y;
                // Only the hovered item starts a drag. A move over a hovered part leaves
                // dragTransaction null, and nothing is moved.
                if (dragTransaction == null && VisualInstance.ItemInstance.IsHovered)
                {
                    // Нужно установить селекшн
                    var selSvc = VisualInstance.ProjectInstance.GetService<SelectionService>();
                    // If the item is already in the selection, the selection is kept as it is, so
                    // a multi-selection is not reduced to this item.
                    if (selSvc != null && !selSvc.CurrentSelection.Contains(VisualInstance.ItemInstance))
                    {
                        selSvc.SetCurrentVisuals(new[] { VisualInstance }, SelectionTypes.Replace);  
                    }
                    if (dragTransaction != null)
                    {
                        TimedTrace.WriteTimedWithStackAndShow("dragTransaction != null : " + dragTransaction.Name);
                        ReleaseDrag();
                    }
					// All property changes made until ReleaseDrag go into this one transaction, so
					// undo reverts the whole drag at once.
					dragTransaction = VisualInstance.ItemInstance.ActionManager.CreateTransaction(string.Format("Перемещение: {0}", VisualInstance.ItemInstance.DisplayName));
                    // Starting point for the deltas; this first move itself does not shift the item.
                    originThumbPoint = currentPoint;
                    deltaX = 0;
                    deltaY = 0;
                }

                if (dragTransaction != null)
                {
                    // Position is read back on every move, so changes made elsewhere during the
                    // drag are included.
                    var actualX = VisualInstance.ItemInstance.GetPropertyValue<double>("Designer.Layout.X");
                    var actualY = VisualInstance.ItemInstance.GetPropertyValue<double>("Designer.Layout.Y");
                    var x = actualX + deltaX;
                    var y = actualY + deltaY;
                    // Coordinates are clamped before snapping. For example, X 2 with delta -5
                    // gives -3, which becomes 0.
                    if (x < 0)
                    {
                        x = 0;
                    }
                    if (y < 0)
                    {
                        y = 0;
                    }
                    // Выравнивание
                    var snapPosition = ArrangeService.SnapPosition(VisualInstance, new Point(x, y));
                    VisualInstance.ItemInstance.SetProperty("Designer.Layout.X", snapPosition.X);
                    VisualInstance.ItemInstance.SetProperty("Designer.Layout.Y", snapPosition.Y);
                }
            }
            else
            {
                // A move seen with the button already up, for example after the release happened
                // outside, still ends the drag.
                ReleaseDrag();
                originThumbPoint.X = 0;
                originThumbPoint.Y = 0;
            }
        }

        /// <summary>
        /// Losing window activation can mean the button-up never arrives, so the drag is committed
        /// here.
        /// </summary>
        void win_Deactivated(object sender, EventArgs e)
        {
            ReleaseDrag();
        }


        #region IDisposable Members

        /// <summary>
        /// Unhooks only from the element current at disposal. Elements that were replaced were
        /// unhooked when the switch happened.
        /// </summary>
        public void Dispose()
        {
            VisualInstance.VisualCreator.VisualElementCreated -= VisualCreator_VisualElementCreated;
            if (VisualElement != null)
            {
                VisualElement.MouseMove -= DragDroppableElement_MouseMove;
                VisualElement.MouseLeftButtonUp -= DragDroppableElement_MouseLeftButtonUp;
                VisualElement.MouseLeftButtonDown -= VisualElement_MouseLeftButtonDown;
                if (VisualElement is Control)
                {
                    ((Control)this.VisualElement).MouseDoubleClick -= SelfDragService_MouseDoubleClick;
                }
                Window win = ProjectHelper.GetOwnerWindow(VisualElement);
                if (win != null)
                {
                    win.Deactivated -= win_Deactivated;
                }
            }
        }
        #endregion
    }
}
