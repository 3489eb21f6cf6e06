/*
 * PowerLine is an AsyncItemsControl styled by its own type key; its constructor turns the
 * inherited Async flag off for every instance, which the other item controls here leave at its
 * default.
 */
using AlvaVio.Framework.UI.Controls.AsyncControls;
using System.Windows;
using System.Windows.Controls;

namespace SelbeLia.Scheme.UI.Controls
{
    public class PowerLine : AsyncItemsControl
    {
        static PowerLine()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PowerLine), new FrameworkPropertyMetadata(typeof(PowerLine)));
        }

        public PowerLine()
            : base()
        {
            Async = false;
        }
    }
}
