using System.Windows;
using AlvaVio.Library.Windows;

namespace AlvaVio.Library.CustomWindows
{
    /// <summary>
    /// Base of the modal dialogs declared in XAML: an owned window in the program's style without
    /// minimize and maximize buttons; the dialog sets DialogResult and closes itself.
    /// </summary>
    public class DialogWindow : CustomWindow
    {
        public DialogWindow()
        {
            Minimazable = false;
            Maximazable = false;
            ShowInTaskbar = false;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }
    }
}
