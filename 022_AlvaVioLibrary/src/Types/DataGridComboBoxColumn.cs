/*
 * Provides a WinForms DataGrid column style that shows each cell's value as text and edits it
 * through one hidden drop-down ComboBox bound to the given data source. The grid calls Edit to
 * place the ComboBox over the cell and load the row value. A committed user choice sets the edit
 * flag and tells the grid that editing has started. Commit writes the selection back only when
 * that flag is set, Abort restores the saved value, and both hide the box and end the edit.
 * Painting turns stored values into display names through a lookup filled in the constructor, then
 * falls back to type converters.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Drawing;
using System.ComponentModel;

namespace AlvaVio.Library.Types
{
    public class DataGridComboBoxColumn : DataGridColumnStyle
    {
        // margins
        private int _xMargin = 1;
        /// <summary>
        /// Vertical inset; at 0 it leaves every height in Edit, GetMinimumHeight,
        /// GetPreferredHeight and GetPreferredSize unchanged.
        /// </summary>
        private int _yMargin = 0;

        // combobox to edit
        private ComboBox _comboBox;

        // edit data
        private Hashtable _valueToName = new Hashtable();
        /// <summary>
        /// Row value captured in Edit; RollBack restores it and Commit compares against it before
        /// writing.
        /// </summary>
        private object _oldValue;

        // edit state
        private bool _inEditMode = false;
        /// <summary>
        /// True only while ColumnStartedEditing runs from OnSelectionChanged, so Edit and
        /// ConcedeFocus calls the grid makes during that notification return at once instead of
        /// moving or hiding the box; _inEditMode above stays true until EndEdit.
        /// </summary>
        private bool _inOnSelectionChanged = false;

        // constructor

        public DataGridComboBoxColumn(object dataSource, string displayMember, string valueMember)
        {
            // A single ComboBox serves every row; it starts hidden and is shown over whichever
            // cell is being edited.
            _comboBox = new ComboBox();
            _comboBox.Visible = false;
            _comboBox.DataSource = dataSource;
            _comboBox.DisplayMember = displayMember;
            _comboBox.ValueMember = valueMember;
            // DropDownList lets the user pick listed items only, not type free text.
            _comboBox.DropDownStyle = ComboBoxStyle.DropDownList;

            // For an ArrayList source, each item is read as an EnumValue and its Value-to-Name
            // pair is cached, so GetText can show names without the ComboBox; other sources leave
            // the lookup empty.
            if (dataSource is ArrayList)
            {
                foreach (Object obj in (ArrayList)dataSource)
                {
                    EnumValue param = obj as EnumValue;
                    _valueToName[param.Value] = param.Name;
                }
            }            

            // Only a committed user choice marks the column as edited; programmatic SelectedValue
            // changes in Edit, UpdateUI or RollBack do not raise this event.
            _comboBox.SelectionChangeCommitted +=
                new EventHandler(OnSelectionChanged);
        }

        private void OnSelectionChanged(object sender, EventArgs e)
        {
            _inEditMode = true;
            _inOnSelectionChanged = true;
            // The grid may call back into Edit or ConcedeFocus while handling this notification;
            // the flag set around it turns those calls into no-ops.
            ColumnStartedEditing(_comboBox);
            _inOnSelectionChanged = false;
        }

        protected override void Abort(int RowNum)
        {
            // Restores the saved selection before hiding, so the box no longer holds the discarded
            // choice, then clears the edit flag and repaints.
            RollBack();
            HideComboBox();
            EndEdit();
        }

        protected override bool Commit(CurrencyManager DataSource, int RowNum)
        {
            // Hidden first, so the box disappears even when nothing was edited or the write fails.
            HideComboBox();

            // No committed selection since Edit means there is nothing to write, and success is
            // reported.
            if (!_inEditMode)
                return true;

            try
            {
                object value = _comboBox.SelectedValue;
                // A selected value equal to NullText is stored as DBNull, the inverse of GetText,
                // which shows DBNull as NullText.
                if (this.NullText.Equals(value))
                    value = Convert.DBNull;

                if (value != _oldValue)
                    SetColumnValueAtRow(DataSource, RowNum, value);
            }
            catch
            {
                // A failed write restores the old selection and returns false; EndEdit is skipped,
                // so the edit flag stays set.
                RollBack();
                return false;
            }

            EndEdit();
            return true;
        }

        protected override void ConcedeFocus()
        {
            if (_inOnSelectionChanged)
                return;            

            HideComboBox();
            EndEdit();
        }

        protected override void Edit(CurrencyManager source, int rowNum, System.Drawing.Rectangle bounds, bool readOnly, string instantText, bool cellIsVisible)
        {
            if (_inOnSelectionChanged)
                return;

            // Keeps the cell bounds before the margin adjustment, for invalidation and for placing
            // the hidden box.
            Rectangle rect = bounds;

            if (cellIsVisible)
            {
                // With the margins above, bounds (10,20,100,18) become (11,20,98,18).
                bounds.Offset(_xMargin, _yMargin);
                bounds.Width -= _xMargin * 2;
                bounds.Height -= _yMargin;

                _comboBox.Bounds = bounds;
                _comboBox.Visible = true;
            }
            else
            {
                _comboBox.Bounds = rect;
                _comboBox.Visible = false;
            }

            // The row value is remembered before any instantText override, so RollBack returns to
            // the stored value, not to the typed text.
            _oldValue = GetColumnValueAtRow(source, rowNum);
            _comboBox.SelectedValue = _oldValue;
            if (instantText != null)
            {
                // Text that started the edit is applied after the row value and so takes its place
                // as the selection.
                _comboBox.SelectedValue = instantText;
            }
            // The box takes the grid's right-to-left setting again on each edit.
            _comboBox.RightToLeft = this.DataGridTableStyle.DataGrid.RightToLeft;

            if (_comboBox.Visible)
                this.DataGridTableStyle.DataGrid.Invalidate(rect);
        }


        /// <summary>
        /// Public so that callers can clear the edit flag; Invalidate repaints the column so the
        /// cell is drawn as text again.
        /// </summary>
        public void EndEdit()
        {
            _inEditMode = false;
            Invalidate();
        }

        private void HideComboBox()
        {
            // if the DataGrid will receive focus, make sure it is
            // our parent control and not the ComboBox
            if (_comboBox.Focused)
                this.DataGridTableStyle.DataGrid.Focus();

            _comboBox.Visible = false;
        }

        private void RollBack()
        {
            _comboBox.SelectedValue = _oldValue;
        }

        protected override int GetMinimumHeight()
        {
            return _comboBox.PreferredHeight + _yMargin;
        }

        protected override int GetPreferredHeight(Graphics g, object Value)
        {
            // Counts lines by searching for CRLF after each earlier hit; the loop runs at least
            // once, so "a\r\nb" finds the break at index 1, then none, giving two lines and height
            // 2 × FontHeight + _yMargin.
            int lineNum = 0;
            int idx = 0;
            string str = GetText(Value);
            do
            {
                idx = str.IndexOf("\r\n", idx + 1);
                ++lineNum;
            } while (idx != -1);
            return this.FontHeight * lineNum + _yMargin;
        }

        protected override Size GetPreferredSize(Graphics g, object Value)
        {
            Size s = Size.Ceiling(g.MeasureString(GetText(Value), this.DataGridTableStyle.DataGrid.Font));
            // Adds both horizontal margins and one pixel when grid lines are solid, so text
            // measured 50 wide yields 53.
            s.Width += _xMargin * 2 + this.DataGridTableGridLineWidth;
            s.Height += _yMargin;

            return s;
        }

        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int RowNum)
        {
            // Defaults to left-to-right; the chain ends in PaintText with the table style's
            // colours.
            Paint(g, bounds, source, RowNum, false);
        }

        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int RowNum, bool AlignToRight)
        {
            string text = GetText(GetColumnValueAtRow(source, RowNum));
            PaintText(g, bounds, text, AlignToRight);
        }

        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int RowNum, Brush BackBrush, Brush ForeBrush, bool AlignToRight)
        {
            string text = GetText(GetColumnValueAtRow(source, RowNum));
            PaintText(g, bounds, text, BackBrush, ForeBrush, AlignToRight);
        }

        protected override void SetDataGridInColumn(DataGrid value)
        {
            base.SetDataGridInColumn(value);
            // Moves the shared ComboBox into the new grid's Controls so it can sit over cells; a
            // null grid only detaches it.
            if (_comboBox.Parent != value && _comboBox.Parent != null)
                _comboBox.Parent.Controls.Remove(_comboBox);

            if (value != null)
                value.Controls.Add(_comboBox);
        }

        protected override void UpdateUI(CurrencyManager source, int RowNum, string InstantText)
        {
            _comboBox.SelectedValue = GetColumnValueAtRow(source, RowNum);
            if (InstantText != null)
                _comboBox.Text = InstantText;
        }

        private int DataGridTableGridLineWidth
        {
            get
            {
                if (this.DataGridTableStyle.GridLineStyle == DataGridLineStyle.Solid)
                    return 1;
                else
                    return 0;
            }
        }

        /// <summary>
        /// Lookup order: DBNull gives NullText, then the cached EnumValue name, then a
        /// TypeConverter to string, then ToString; null gives an empty string.
        /// </summary>
        private string GetText(object Value)
        {

            if (Value == DBNull.Value)
                return this.NullText;

            if (Value != null)
            {
                string text = _valueToName[Value] as string;
                if (text != null)
                    return text;
                TypeConverter converter = TypeDescriptor.GetConverter(Value);
                if (converter != null
                && converter.CanConvertTo(typeof(string)))
                    return (string)converter.ConvertTo(Value, typeof(string));
                return Value.ToString();
            }

            return string.Empty;
        }

        private void PaintText(Graphics g, Rectangle bounds, string Text, bool AlignToRight)
        {
            // Brushes built from the table style colours are disposed once the text is drawn.
            using (SolidBrush backBrush = new SolidBrush(this.DataGridTableStyle.BackColor))
            using (SolidBrush foreBrush = new SolidBrush(this.DataGridTableStyle.ForeColor))
            {
                PaintText(g, bounds, Text, backBrush, foreBrush, AlignToRight);
            }

        }

        private void PaintText(Graphics g, Rectangle TextBounds, string Text, Brush BackBrush, Brush ForeBrush, bool AlignToRight)
        {
            Rectangle rect = TextBounds;
            RectangleF bounds = rect;
            StringFormat format = new StringFormat();
            if (AlignToRight)
                format.FormatFlags = StringFormatFlags.DirectionRightToLeft;

            switch (this.Alignment)
            {
                case HorizontalAlignment.Left:
                    format.Alignment = StringAlignment.Near;
                    break;
                case HorizontalAlignment.Right:
                    format.Alignment = StringAlignment.Far;
                    break;
                case HorizontalAlignment.Center:
                    format.Alignment = StringAlignment.Center;
                    break;
            }
            format.LineAlignment = StringAlignment.Center;
            // NoWrap is OR-ed in after the optional right-to-left flag, so both flags survive.
            format.FormatFlags = format.FormatFlags | StringFormatFlags.NoWrap;


            // The whole cell is filled before the text is drawn over it.
            g.FillRectangle(BackBrush, rect);

            rect.Offset(0, _yMargin);
            rect.Height -= _yMargin;

            g.DrawString(Text, this.DataGridTableStyle.DataGrid.Font, ForeBrush, bounds, format);

            format.Dispose();

        }

        public override bool ReadOnly
        {
            get
            {
                // Always reports false whatever is assigned, so a caller that sets ReadOnly to
                // true still gets an editable column.
                return false;
            }
            set
            {
                // read-only combo boxes are not supported
            }
        }
    }
}
