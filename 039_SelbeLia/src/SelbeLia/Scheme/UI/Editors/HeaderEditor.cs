/*
 * A bare control whose only code overrides its default style key, leaving its appearance to a
 * theme style for this type.
 */
using System.Windows;
using System.Windows.Controls;

namespace SelbeLia.Scheme.UI.Editors
{
    public class HeaderEditor : Control
    {
        static HeaderEditor()
        {
              DefaultStyleKeyProperty.OverrideMetadata(
                typeof(HeaderEditor),
                new FrameworkPropertyMetadata(typeof(HeaderEditor)));          
            
        }  
    }
}
