/*
 * A UserControl whose default style key is overridden to its own type, so a theme style keyed to
 * it supplies its template.
 */
using System.Windows;
using System.Windows.Controls;


namespace AlvaVio.Framework.UI.Controls
{
    public class InternalElement : UserControl
    {
        static InternalElement()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(InternalElement), new FrameworkPropertyMetadata(typeof(InternalElement)));
        }

    }
}
