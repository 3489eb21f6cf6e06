/*
 * Exposes the library's windowless control form in this namespace, passing an optional hosted
 * control to the base constructor.
 */
using AlvaVio.Library.Gui.Windowless;

namespace FB.VisualFB
{
    public class WindowlessControlForm : AlvaVio.Library.Gui.Windowless.WindowlessControlForm
    {
        public WindowlessControlForm()
        {
        }

        public WindowlessControlForm(WindowlessControlBase control)
            : base(control)
        {
        }
    }
}
