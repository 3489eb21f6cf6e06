/*
 * Jump is an AutomatableControl whose only behaviour is taking its default style from its own type
 * key.
 */
using AlvaVio.Framework.UI.Automation;
using System.Windows;

namespace SelbeLia.Scheme.UI.Controls
{
    public class Jump : AutomatableControl
    {
        static Jump()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Jump), new FrameworkPropertyMetadata(typeof(Jump)));
        }
    }
}
