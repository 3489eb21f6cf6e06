/*
 * Exposes a string Id as a dependency property, so XAML can set or bind it on a HelpId object.
 */
using System.Windows;


namespace AlvaVio.Library.Resources
{
    public class HelpId : DependencyObject
    {
        public static readonly DependencyProperty IdProperty = DependencyProperty.Register("Id", typeof(string), typeof(ResourceInfo));
        public string Id
        {
            get { return (string)GetValue(IdProperty); }
            set { SetValue(IdProperty, value); }
        }
    }
}
