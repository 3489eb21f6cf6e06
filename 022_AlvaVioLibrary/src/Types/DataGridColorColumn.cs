/*
 * Data grid column that paints each cell as a colour swatch and edits it with the standard Color
 * UITypeEditor in a drop-down. The column serves as that editor's service provider and editor
 * service. Edit starts the editor, which calls DropDownControl to open a DropDownHolder. When the
 * holder closes, the chosen colour is read back and written to the row.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using AlvaVio.Library.Gui;
using System.Reflection;
using System.ComponentModel.Design;

namespace AlvaVio.Library.Types
{
	public class DataGridColorColumn : DataGridTextBoxColumn, IServiceProvider, IWindowsFormsEditorService
	{
		private readonly UITypeEditor _editor;
		private DropDownHolder _dropDownHolder;
		private bool _inColumnStartedEditing;

		public DataGridColorColumn()
		{
			_editor = (UITypeEditor)TypeDescriptor.GetEditor(typeof(Color), typeof(UITypeEditor));
		}

		protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight)
		{
			object value = GetColumnValueAtRow(source, rowNum);

			// Draws only the editor's swatch over the whole cell bounds; no text is painted.
			_editor.PaintValue(value, g, bounds);
		}

		protected override void Edit(CurrencyManager source, int rowNum, Rectangle bounds, bool readOnly, string instantText, bool cellIsVisible)
		{
			// ColumnStartedEditing can lead back into Edit; the flag makes that nested call return
			// at once.
			if (_inColumnStartedEditing)
				return;

            _inColumnStartedEditing = true;
            ColumnStartedEditing(DataGridTableStyle.DataGrid);
			_inColumnStartedEditing = false;


			object value = GetColumnValueAtRow(source, rowNum);
			
			// Works only if the editor calls DropDownControl during this call, because that is
			// what assigns _dropDownHolder, which is used below.
			_editor.EditValue(this, value);

			// Sets the private edSvc field of the editor's private colorUI object to this column,
			// so that colorUI reports back here.
			FieldInfo colorUIField = _editor.GetType().GetField("colorUI", BindingFlags.NonPublic | BindingFlags.Instance);
			object colorUIValue = colorUIField.GetValue(_editor);
			Type colorUIType = colorUIField.FieldType;
			FieldInfo edSvcField = colorUIType.GetField("edSvc", BindingFlags.NonPublic | BindingFlags.Instance);
			edSvcField.SetValue(colorUIValue, this);

			// Runs when the drop-down closes: it clears the holder, reads colorUI's Value, and if
			// it is not null moves the position to the edited row before storing it.
			_dropDownHolder.Closed += (a, b) =>
										{
											_dropDownHolder = null;
											PropertyInfo valueField = colorUIType.GetProperty("Value");
											object newValue = valueField.GetValue(colorUIValue, null);
											if (newValue != null)
											{
												if (source.Position != rowNum)
													source.Position = rowNum;
												SetColumnValueAtRow(source, rowNum, newValue);
											}
											DataGridTableStyle.DataGrid.Invalidate(bounds);
										};
		}

		object IServiceProvider.GetService(Type serviceType)
		{
			// Returning this for IWindowsFormsEditorService makes the editor open its drop-down
			// through this column.
			return serviceType == typeof(IWindowsFormsEditorService) ? this : null;
		}

		#region IWindowsFormsEditorService Members

		public void CloseDropDown()
		{
			if (_dropDownHolder != null)
				_dropDownHolder.CloseWindow();
		}

		public void DropDownControl(Control ctl)
		{
			// Closing an open drop-down first means only one holder exists at a time.
			CloseDropDown();
			var grid = DataGridTableStyle.DataGrid;
			Rectangle bounds = grid.GetCurrentCellBounds();
			Point pt = grid.PointToScreen(Point.Empty);
			// Turns cell bounds in grid coordinates into screen coordinates: a cell at (10,20) in
			// a grid whose origin is at (100,200) on screen ends up at (110,220).
			bounds.Offset(pt);
			_dropDownHolder = new DropDownHolder(ctl, bounds);
			_dropDownHolder.ShowWindow();
		}

		public DialogResult ShowDialog(Form dialog)
		{
			return dialog.ShowDialog(DataGridTableStyle.DataGrid);
		}

		#endregion
	}
}
