/*
 * Action is an AutomatableControl whose default template comes from the style keyed by its own
 * type.
 */
using AlvaVio.Framework.UI.Automation;
using System.Windows;

namespace SelbeLia.Scheme.UI.Controls
{
    public class Action : AutomatableControl
    {
        static Action()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Action), new FrameworkPropertyMetadata(typeof(Action)));
        }
    }
}
