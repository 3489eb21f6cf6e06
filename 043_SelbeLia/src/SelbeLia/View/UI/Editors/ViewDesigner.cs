/*
 * Points the control's default style key at ViewDesigner, so the theme looks up a style for this
 * type rather than CachingItemsControl's.
 */
using AlvaVio.Framework.UI.Controls.AsyncControls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace SelbeLia.View.UI.Editors
{
    public class ViewDesigner : CachingItemsControl
    {
        static ViewDesigner()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ViewDesigner), new FrameworkPropertyMetadata(typeof(ViewDesigner)));
        }

    }
}
