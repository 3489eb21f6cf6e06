/*
 * Automatable control with no members of its own; its template comes from the default style
 * registered for Contact.
 */
using AlvaVio.Framework.UI.Automation;
using System.Windows;
using System.Windows.Controls;


namespace SelbeLia.Scheme.UI.Visuals.LD
{
    public class Contact : AutomatableControl
    {
        static Contact()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(Contact), new FrameworkPropertyMetadata(typeof(Contact)));
        }
    }

}
