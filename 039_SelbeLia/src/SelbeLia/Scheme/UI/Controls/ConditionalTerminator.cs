/*
 * ConditionalTerminator is an AutomatableControl with no behaviour of its own beyond setting its
 * default style key to its type.
 */
using AlvaVio.Framework.UI.Automation;
using System.Windows;

namespace SelbeLia.Scheme.UI.Controls
{
    public class ConditionalTerminator : AutomatableControl
    {
        static ConditionalTerminator()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ConditionalTerminator), new FrameworkPropertyMetadata(typeof(ConditionalTerminator)));
        }
    }
}
