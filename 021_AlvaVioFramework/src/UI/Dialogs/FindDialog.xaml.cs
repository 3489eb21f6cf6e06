/*
 * Declares a control with no logic of its own. The static constructor makes WPF take its look from
 * the theme style keyed to its type.
 */
namespace AlvaVio.Framework.UI.Dialogs
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Логика взаимодействия для FindDialog.xaml.
    /// </summary>
    public class FindDialog : UserControl
    {
        static FindDialog()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(FindDialog), new FrameworkPropertyMetadata(typeof(FindDialog)));
        }
    }
}
