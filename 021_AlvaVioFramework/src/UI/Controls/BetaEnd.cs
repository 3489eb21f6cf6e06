/*
 * Empty control that only makes WPF look up its default style and template under its own type.
 */
using System.Windows;

namespace AlvaVio.Framework.UI.Controls
{
    public class BetaEnd : System.Windows.Controls.Control
    {
        static BetaEnd()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(BetaEnd), new FrameworkPropertyMetadata(typeof(BetaEnd)));
        }

        public BetaEnd()
        { }
    }
}
