/*
 * Moves a window position left or up so that a box of the given size ends inside the working area
 * of the screen at that point.
 */
using System.Windows.Forms;
using System.Drawing;

namespace AlvaVio.Library.Gui
{
    /// <summary>
    /// Набор полезных методов для Forms.
    /// </summary>
    public class WindowsFormsUtils
    {
        public static Point CorrectPosition(Point position, Size size)
        {
            Screen scr = Screen.FromPoint(position);
            Point res = position;
            // Example: right edge 1920, X 1800 and width 300 give X 1620.
            if (res.X + size.Width > scr.WorkingArea.Right)
                res.X = scr.WorkingArea.Right - size.Width;
            if (res.Y + size.Height > scr.WorkingArea.Bottom)
                res.Y = scr.WorkingArea.Bottom - size.Height;

            return res;
        }
    }
}
