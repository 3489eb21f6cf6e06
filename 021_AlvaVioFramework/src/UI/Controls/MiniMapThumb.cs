/*
 * Thumb for the minimap that shows the scroll-all cursor while the pointer is over it and restores
 * the earlier cursor when the pointer leaves.
 */
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Input;

namespace AlvaVio.Framework.UI.Controls
{
    public class MiniMapThumb : Thumb
    {
        static MiniMapThumb()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MiniMapThumb),
                new FrameworkPropertyMetadata(typeof(MiniMapThumb)));
        }

        private Cursor oldCursor;

        public MiniMapThumb()
        {
            MouseEnter += new MouseEventHandler(MiniMapThumb_MouseEnter);
            MouseLeave += new MouseEventHandler(MiniMapThumb_MouseLeave);
        }


        void MiniMapThumb_MouseLeave(object sender, MouseEventArgs e)
        {
            Cursor = oldCursor;
        }

        void MiniMapThumb_MouseEnter(object sender, MouseEventArgs e)
        {
            // The cursor in place on entry is kept so MouseLeave can put it back.
            oldCursor = Cursor;
            Cursor = Cursors.ScrollAll;
        }
    }
}
