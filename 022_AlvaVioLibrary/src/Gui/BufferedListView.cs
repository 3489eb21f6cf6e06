/*
 * A list view that paints its rows itself onto a double-buffered surface rather than letting the
 * native control erase and draw them. Background erasing is blocked both in the message loop and
 * in OnPaintBackground, so OnPaint alone covers the client area. It then walks rows from the top
 * visible item and passes each to DrawBufferedItem, which raises the owner-draw event for the row
 * and, in Details view, for each subitem.
 */
using System;
using System.Windows.Forms;
using AlvaVio.Library.Interop.Win32;
using System.Drawing;

namespace AlvaVio.Library.Gui
{
    public class BufferedListView : ListViewKeyboardHook
    {
        public BufferedListView()
        {
            // UserPaint routes painting through OnPaint, and with AllPaintingInWmPaint and
            // DoubleBuffer all drawing goes to an off-screen buffer that is shown in one step.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
        }

        protected override void WndProc(ref Message m)
        {
            // Returning without calling base drops the message, so the native control never clears
            // the area between paints and OnPaint has to fill it instead.
            if (m.Msg == 0x0014)
            {
                // prevent background clear
                return;
            }
            base.WndProc(ref m);
        }

        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            return;
        }

        public void DrawBufferedItem(PaintEventArgs e, ListViewItem lvi, Rectangle ItemBounds)
        {

            // Selection is looked up only outside virtual mode, so virtual rows are always raised
            // with the Default state.
            if ((VirtualMode == false) && this.SelectedItems.Contains(lvi) == true)
            {
                OnDrawItem(new DrawListViewItemEventArgs(e.Graphics, lvi, lvi.Bounds, lvi.Index, ListViewItemStates.Selected));
            }
            else
            {
                OnDrawItem(new DrawListViewItemEventArgs(e.Graphics, lvi, lvi.Bounds, lvi.Index, ListViewItemStates.Default));
            }

            if (View == View.Details)
            {
                // k counts subitems, so the kth subitem is paired with the kth column, and subitem
                // 0 is the item's own text in the first column.
                int k = 0;
                foreach (ListViewItem.ListViewSubItem it in lvi.SubItems)
                {
                    if ((VirtualMode == false) && this.SelectedItems.Contains(lvi) == true)
                    {
                        this.OnDrawSubItem(new DrawListViewSubItemEventArgs(e.Graphics, it.Bounds, lvi, it, lvi.Index, k, this.Columns[k], ListViewItemStates.Selected));
                    }
                    else
                    {
                        this.OnDrawSubItem(new DrawListViewSubItemEventArgs(e.Graphics, it.Bounds, lvi, it, lvi.Index, k, this.Columns[k], ListViewItemStates.Default));

                    }
                    k += 1;
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {

            // Without owner drawing the base class paints background and items. With it, the
            // client area is filled with BackColor here, because erasing is suppressed elsewhere.
            if (this.OwnerDraw == false)
            {
                base.OnPaintBackground(e);
                base.OnPaint(e);
            }
            else
            {
                using (SolidBrush brs = new SolidBrush(BackColor))
                {
                    e.Graphics.FillRectangle(brs, this.ClientRectangle);
                }
            }




            if (VirtualMode == true)
            {
                // When there is no top item, the start index equals VirtualListSize, so the loop
                // body, which reads TopItem.Index, never runs.
                for (int i = (this.TopItem != null) ? this.TopItem.Index : this.VirtualListSize; i < this.VirtualListSize; i++)
                {

                    RetrieveVirtualItemEventArgs rvi = new RetrieveVirtualItemEventArgs(i);
                    

                    // The RetrieveVirtualItem handler is expected to fill rvi.Item for index i.
                    this.OnRetrieveVirtualItem(rvi);

                    // Rows are assumed to be 17 pixels high and 100 wide. For example, the fourth
                    // visible row covers y 51 to 68. This rectangle only decides when to stop.
                    Rectangle ItemBounds = new Rectangle(0, (i - this.TopItem.Index) * 17, 100, 17);

                    DrawBufferedItem(e, rvi.Item, ItemBounds);
                    // The check comes after drawing, so the first row wholly below the client area
                    // is still drawn. With a client height of 170, the row at offset 10 spans y
                    // 170 to 187, fails the check, and the loop stops after 11 rows.
                    if (ItemBounds.IntersectsWith(this.ClientRectangle) == false)
                    {
                        break;
                    }
                }
            }
            else
            {
                if (TopItem != null)
                {
                    for (int i = TopItem.Index; i < this.Items.Count; i++)
                    {
                        ListViewItem lvi = this.Items[i];
                        if (lvi != null)
                        {
                            // Here lvi.Bounds comes from the control's own layout, so the stop
                            // test uses real row positions rather than the fixed 17-pixel
                            // estimate.
                            DrawBufferedItem(e, lvi, lvi.Bounds);
                            if (lvi.Bounds.IntersectsWith(this.ClientRectangle) == false)
                            {
                                break;
                            }
                        }

                    }
                }
            }
        }

    }
}
