/*
 * Automatable control for a coil whose entire look comes from the default style keyed to Coil.
 */
using AlvaVio.Framework.UI.Automation;
using System.Windows;
using System.Windows.Controls;


namespace SelbeLia.Scheme.UI.Visuals.LD
{
    public class Coil : AutomatableControl
    {
        static Coil()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(Coil), new FrameworkPropertyMetadata(typeof(Coil)));
        }
    }
}
