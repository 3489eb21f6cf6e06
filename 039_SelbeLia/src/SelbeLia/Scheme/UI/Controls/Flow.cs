/*
 * Flow is an AsyncItemsControl that only overrides its default style key so its template comes
 * from a style keyed by Flow.
 */
using AlvaVio.Framework.UI.Controls.AsyncControls;
using System.Windows;
using System.Windows.Controls;

namespace SelbeLia.Scheme.UI.Controls
{
    public class Flow : AsyncItemsControl
    {
        static Flow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Flow), new FrameworkPropertyMetadata(typeof(Flow)));
        }
    }
}
