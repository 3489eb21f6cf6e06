/*
 * Branch is an AsyncItemsControl whose only addition is pointing WPF's default style lookup at its
 * own type.
 */
using AlvaVio.Framework.UI.Controls.AsyncControls;
using System.Windows;
using System.Windows.Controls;

namespace SelbeLia.Scheme.UI.Controls
{
    public class Branch : AsyncItemsControl
    {
        static Branch()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Branch), new FrameworkPropertyMetadata(typeof(Branch)));
        }
    }
}
