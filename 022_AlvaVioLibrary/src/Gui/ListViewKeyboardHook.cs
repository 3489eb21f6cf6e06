using System.Windows.Forms;

namespace AlvaVio.Library.Gui
{
    /// <summary>
    /// ListView that receives the navigation keys itself (arrows, Home/End, PageUp/PageDown,
    /// Enter) as KeyDown events instead of letting the form use them for focus moves.
    /// </summary>
    public class ListViewKeyboardHook : ListView
    {
        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                case Keys.Home:
                case Keys.End:
                case Keys.PageUp:
                case Keys.PageDown:
                case Keys.Enter:
                    return true;
            }
            return base.IsInputKey(keyData);
        }
    }
}
