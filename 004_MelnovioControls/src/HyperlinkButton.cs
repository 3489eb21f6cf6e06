/*
 * Button subclass that adds a HoverForeground brush property, red unless set, and looks up its
 * default style by its own type rather than Button's.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Melnovio.Controls
{
    public class HyperlinkButton : System.Windows.Controls.Button
    {
        public static readonly DependencyProperty HoverForegroundProperty;

        public Brush HoverForeground
        {
            get
            {
                return (Brush)GetValue(HoverForegroundProperty);
            }
            set
            {
                SetValue(HoverForegroundProperty, value);
            }
        }

        static HyperlinkButton()
        {
            HoverForegroundProperty = DependencyProperty.Register("HoverForeground"
                , typeof(Brush)
                , typeof(HyperlinkButton)
                , new PropertyMetadata(Brushes.Red));

            // Without this override the control would take Button's default style, so its look
            // depends on a style keyed to HyperlinkButton.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HyperlinkButton),
                  new FrameworkPropertyMetadata(typeof(HyperlinkButton)));
        }
    }
}
