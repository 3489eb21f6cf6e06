/*
 * Designer service that snaps selected items to the grid size read from the element it is attached
 * to. Align position moves an item's X and Y toward zero onto grid multiples. Align size widens
 * and heightens the item so its right and bottom edges land on grid lines. On attach it looks up
 * the project's SelectionService; without it both commands are disabled and do nothing. A
 * multi-item selection is wrapped in one outer transaction around the per-item ones.
 */
using System;
using System.Linq;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.UI.Services;
using AlvaVio.Framework.Designer.Common;
using AlvaVio.Framework.Core;
using AlvaVio.Framework.Core.Services.Visual;
using System.ComponentModel;
using AlvaVio.Framework.Core.Services.Project.UndoRedo;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using DisplayNameAttribute = System.ComponentModel.DisplayNameAttribute;
using DesignerProperties = AlvaVio.Framework.Designer.Common.DesignerProperties;
using SelbeLia.Scheme.Services;

namespace AlvaVio.Framework.Designer.UI.Services
{
    [DisplayName("Сервис привязки элементов к сетке. Должен быть назначен у того же элемента, у которого назначены свойства привязки к сетке, в частности Designer.Layer.GridSize")]
    [ServiceDefinition(typeof(SnapToGridServiceConfig))]
    public class SnapToGridService : VisualService, IDisposable
    {
        /// <summary>
        /// Resolved on attach; while it is null, both align commands are disabled and do nothing.
        /// </summary>
        private SelectionService selectionService;

        protected override void OnInstanceAttached()
        {
            // The handler is called directly with null arguments, which it ignores, so the
            // selection service is resolved once when the service is attached.
            VisualInstance_ItemInstanceChanged(null, null);
        }

        private void VisualInstance_ItemInstanceChanged(object sender, NotifyItemInstanceChangedEventArgs e)
        {
            selectionService = VisualInstance.ProjectInstance.GetService<SelectionService>();
        }

        public override bool CanExecuteCommand(string command, object commandParameter)
        {
            if (command == "AlignPosition" || command == "AlignSize")
            {
                if (selectionService == null)
                {
                    return false;
                }
                // Stays enabled when no ItemSelectionService is found; it is disabled when that
                // service reports that only the editor is selected.
                bool onlyEditorSelected = false;
                ItemSelectionService serviceManager = VisualInstance.FindService<ItemSelectionService>(true);
                if (serviceManager != null)
                {
                    onlyEditorSelected = serviceManager.IsOnlyEditorSelected();
                }
                return !onlyEditorSelected;
            }
            return base.CanExecuteCommand(command, commandParameter);
        }

        public override object ExecuteCommand(string command, object commandParameter)
        {
            switch (command)
            {
                case "AlignPosition":
                    AlignPosition();
                    break;
                case "AlignSize":
                    AlignSize();
                    break;
            }
            // The base implementation still runs after an align command, and its return value is
            // what callers receive.
            return base.ExecuteCommand(command, commandParameter);
        }

        private void AlignPosition()
        {
            if (selectionService == null)
                return;
            SelectionCollection currentSelection = selectionService.CurrentSelection;
            int selectedCount = currentSelection.Count<ItemInstance>();
            if (selectedCount == 0)
                return;
            // A single item runs under its own transaction only; several items are grouped under
            // one outer transaction named after the whole selection.
            if (selectedCount == 1)
                AlignPosition(currentSelection.First<ItemInstance>());
            else
            {
                using (Transaction transaction = VisualInstance.ItemInstance.ActionManager.CreateTransaction("Выровнять положение по сетке: " + ActionManager.GetElementsString(currentSelection)))
                {
                    foreach (ItemInstance itemInstance in currentSelection)
                        AlignPosition(itemInstance);
                    transaction.Commit();
                }
            }
        }

        /// <summary>
        /// Opens its own transaction, which runs inside the outer one when several items are
        /// aligned.
        /// </summary>
        private void AlignPosition(ItemInstance itemInstance)
        {
            using (Transaction transaction = VisualInstance.ItemInstance.ActionManager.CreateTransaction("Выровнять положение по сетке: " + itemInstance.ToString()))
            {
                // Grid size comes from the service's own element, not from the item, so the
                // service has to sit on the element that holds the grid properties.
                var grid = VisualInstance.ItemInstance.GetPropertyValue<double>(DesignerProperties.GridSize);
                var x = itemInstance.GetPropertyValue<double>("Designer.Layout.X");
                var y = itemInstance.GetPropertyValue<double>("Designer.Layout.Y");
                // Truncation rounds toward zero: with grid 10, X 37 becomes 30 and X -37 becomes
                // -30, so negative positions move right.
                var newX = Math.Truncate(x / grid) * grid;
                var newY = Math.Truncate(y / grid) * grid;
                itemInstance.SetProperty("Designer.Layout.X", newX);
                itemInstance.SetProperty("Designer.Layout.Y", newY);
                transaction.Commit();
            }
        }

        private void AlignSize()
        {
            if (selectionService == null)
                return;

            SelectionCollection currentSelection = selectionService.CurrentSelection;
            int selectedCount = currentSelection.Count<ItemInstance>();
            if (selectedCount == 0)
                return;
            if (selectedCount == 1)
                AlignSize(currentSelection.First<ItemInstance>());
            else
            {
                using (Transaction transaction = VisualInstance.ItemInstance.ActionManager.CreateTransaction("Выровнять размер по сетке: " + ActionManager.GetElementsString(currentSelection)))
                {
                    foreach (ItemInstance itemInstance in currentSelection)
                        AlignSize(itemInstance);
                    transaction.Commit();
                }
            }
        }

        private void AlignSize(ItemInstance itemInstance)
        {
            using (Transaction transaction = VisualInstance.ItemInstance.ActionManager.CreateTransaction("Выровнять размер по сетке: " + itemInstance.ToString()))
            {
                var grid = VisualInstance.ItemInstance.GetPropertyValue<double>(DesignerProperties.GridSize);
                var x = itemInstance.GetPropertyValue<double>("Designer.Layout.X");
                var y = itemInstance.GetPropertyValue<double>("Designer.Layout.Y");
                // Width and height come from ArrangeService rather than from the item's own layout
                // properties.
                var width = (double)ArrangeService.GetActualWidth(itemInstance, false);
                var height = (double)ArrangeService.GetActualHeight(itemInstance, false);
                // The far edge is truncated to a grid line and pushed one step out unless it
                // already lies on one. With grid 10, X 30 and width 45 give 70; 70 minus 30 is not
                // 45, so the edge becomes 80 and the width 50. X 33 and width 47 give 80, which is
                // kept, so the width stays 47. The X and Y positions are not changed.
                var rightX = Math.Truncate((x + width) / grid) * grid;
                if (rightX - x != width)
                    rightX += grid;
                var rightY = Math.Truncate((y + height) / grid) * grid;
                if (rightY - y != height)
                    rightY += grid;
                itemInstance.SetProperty("Designer.Layout.Width", rightX - x);
                itemInstance.SetProperty("Designer.Layout.Height", rightY - y);
                transaction.Commit();
            }
        }
        #region IDisposable Support

        public void Dispose()
        {
        }

        #endregion

    }
}
