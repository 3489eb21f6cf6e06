using AlvaVio.Framework.UI.Automation;
using System.Windows;

namespace SelbeLia.Scheme.UI.Controls
{
    public class Terminator : AutomatableControl
    {
        static Terminator()
        {
            // Keys the default style to Terminator instead of AutomatableControl.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Terminator), new FrameworkPropertyMetadata(typeof(Terminator)));
        }
    }
}
