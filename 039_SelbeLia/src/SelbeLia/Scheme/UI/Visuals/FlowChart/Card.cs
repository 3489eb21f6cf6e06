/*
 * A user control with an empty instance constructor whose static constructor points its default
 * style key at its own type.
 */
using System.Windows;
using System.Windows.Controls;


namespace SelbeLia.Scheme.UI.Visuals.FlowChart
{
    public class Card : UserControl
    {
        public Card()
        {
        }

        static Card()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
              typeof(Card),
              new FrameworkPropertyMetadata(typeof(Card)));
        }

    }
}
