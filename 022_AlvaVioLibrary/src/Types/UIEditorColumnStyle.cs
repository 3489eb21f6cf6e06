using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;

using AlvaVio.Library.Gui;

namespace AlvaVio.Library.Types
{
    /// <summary>
    /// Grid column that paints and edits its cells through the UITypeEditor registered for the
    /// given type, and serves itself to that editor as the drop-down and dialog service.
    /// </summary>
    public class UIEditorColumnStyle : DataGridTextBoxColumn, IServiceProvider, IWindowsFormsEditorService
    {
        private readonly Type _type;
        private         UITypeEditor _editor;
        private DropDownHolder _dropDownHolder;
        private         bool _inColumnStartedEditing;

        public UIEditorColumnStyle(Type type)
        {
            _type = type;
            // Paint and Edit dereference this editor, so the type must have a UITypeEditor
            // registered.
            _editor = (UITypeEditor)TypeDescriptor.GetEditor(type, typeof(UITypeEditor));
        }

        #region DataGridTextBoxColumn overrides
        protected override void Paint(
            Graphics g,
            Rectangle bounds,
            CurrencyManager source,
            int rowNum,
            Brush backBrush,
            Brush foreBrush,
            bool alignToRight)
        {
            object objectValue = GetColumnValueAtRow(source, rowNum);
            // Only the editor's PaintValue draws the cell; the value is never drawn as text.
            _editor.PaintValue(objectValue, g, bounds);
        }

        protected override void Edit(
            CurrencyManager source,
            int rowNum,
            Rectangle bounds,
            bool readOnly,
            string instantText,
            bool cellIsVisible)
        {
            // Check reentry situation
            if (_inColumnStartedEditing) return;

            // A read-only cell is not edited
            if (readOnly) return;

            // Set the "I'm in" flag
            _inColumnStartedEditing = true;

            // Inform grid that we are going to edit,
            // Since (that is really stupid that) grid does not do this...
            ColumnStartedEditing(DataGridTableStyle.DataGrid);

            // Remove the "I'm in" flag
            _inColumnStartedEditing = false;

            // Get current object value
            object objectValue = GetColumnValueAtRow(source, rowNum);
            // Get new object value
            objectValue = _editor.EditValue(this, objectValue);
            // Set the object value
            SetColumnValueAtRow(source, rowNum, objectValue);

            // Call Paint(). Since our column Paint() uses PaintValue()
            // we can avoid re-painting DataGrid cell that can be expencive
            // to cteate. Instead we specify the area to repaint, i.e.
            // that part of grid cell that is visible now.
            DataGridTableStyle.DataGrid.Invalidate(bounds);
        }
        #endregion

        #region IServiceProvider members

        /// <summary>
        /// The editor asks this provider for IWindowsFormsEditorService during EditValue; every
        /// other service is answered with null.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            // This service we will provide is IWindowsFormsEditorService
            if (serviceType == typeof(IWindowsFormsEditorService))
            {
                return this;
            }

            return null;
        }

        #endregion

        #region IWindowsEditorService members
        public void CloseDropDown()
        {
            // Hide the holder
            if (_dropDownHolder != null)
                _dropDownHolder.Hide();
        }

        public void DropDownControl(Control ctl)
        {
            // The drop-down is placed over the grid's current cell, converted from grid
            // coordinates to screen coordinates.
            DataGrid grid = DataGridTableStyle.DataGrid;
            Rectangle rect = grid.GetCurrentCellBounds();
            Point p = grid.PointToScreen(new Point(0, 0));
            rect.Offset(p);

            // Create main dropdown holder
            _dropDownHolder = new DropDownHolder(ctl, rect);

            // Show the holder and wait until it gone down
            _dropDownHolder.DoModalLoop();

            // dispose it
            _dropDownHolder.Dispose();
            // Cleared so a later CloseDropDown call does not reach a disposed holder.
            _dropDownHolder = null;
        }

        public DialogResult ShowDialog(Form dialog)
        {
            // Owned by the grid, so the dialog stays modal to it.
            return dialog.ShowDialog(DataGridTableStyle.DataGrid);
        }
        #endregion
    }
}
