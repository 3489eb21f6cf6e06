/*
 * Repeat button whose static constructor points default style lookup at its own type, so a theme
 * style keyed by RoundRepeatButton supplies its look.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace AlvaVio.Framework.UI.Controls
{
    public class RoundRepeatButton : RepeatButton
    {
        static RoundRepeatButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RoundRepeatButton), new FrameworkPropertyMetadata(typeof(RoundRepeatButton)));
        }
    }
}
