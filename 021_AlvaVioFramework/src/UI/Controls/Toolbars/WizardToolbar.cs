/*
 * Lookless wizard toolbar; the static constructor registers its type as the key for its default
 * style.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlvaVio.Framework.UI.Controls.Toolbars
{
    public class WizardToolbar : Control
    {
        static WizardToolbar()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(WizardToolbar), new FrameworkPropertyMetadata(typeof(WizardToolbar)));
        }
    }
}
