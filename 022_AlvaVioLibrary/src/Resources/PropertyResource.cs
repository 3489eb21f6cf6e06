/*
 * Describes a named value with a visibility flag that XAML can declare, and finds such entries in
 * a control's resources. Lookups read the collection stored under the key "Properties", first in
 * the element's own Resources and then in its control template's resources. They return the first
 * hit or null.
 */
using System.Windows;
using System.Windows.Controls;


namespace AlvaVio.Library.Resources
{
    public class PropertyResource : DependencyObject
    {
        public static readonly DependencyProperty NameProperty =
            DependencyProperty.Register("Name", typeof(string), typeof(PropertyResource));

        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(object), typeof(PropertyResource));

        public static readonly DependencyProperty VisibleProperty =
            DependencyProperty.Register("Visible", typeof(bool), typeof(PropertyResource));

        public bool Visible
        {
            get { return (bool)GetValue(VisibleProperty); }
            set { SetValue(VisibleProperty, value); }
        }

        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Returns the element's own collection when it has one, even if the template also defines
        /// one. The template's collection is only a fallback, and any other object or a missing
        /// entry gives null.
        /// </summary>
        public static PropertyResourceCollection GetResources(object Control)
        {
            if (Control is FrameworkElement)
            {
                PropertyResourceCollection Resources =
                    ((FrameworkElement)Control).Resources["Properties"] as PropertyResourceCollection;
                if (Resources != null)
                    return Resources;
            }
            // A Control is also a FrameworkElement, so this check is reached only when the
            // element's own resources gave nothing.
            if (Control is Control && ((Control)Control).Template != null)
            {
                var Resources =
                    ((Control)Control).Template.Resources["Properties"] as PropertyResourceCollection;
                if (Resources != null)
                    return Resources;
            }
            return null;
        }

        public static PropertyResource GetResource(object Control, string key)
        {
            if (Control is FrameworkElement)
            {
                PropertyResourceCollection Resources =
                    ((FrameworkElement)Control).Resources["Properties"] as PropertyResourceCollection;
                // Contains guards the indexer, so an absent name moves on to the template's
                // collection instead of ending the search. A name that maps to null also falls
                // through.
                if (Resources != null && Resources.Contains(key))
                {
                    PropertyResource Result = Resources[key];
                    if (Result != null)
                        return Result;
                }
            }
            if (Control is Control && ((Control)Control).Template != null)
            {
                PropertyResourceCollection Resources =
                    ((Control)Control).Template.Resources["Properties"] as PropertyResourceCollection;
                if (Resources != null && Resources.Contains(key))
                {
                    PropertyResource Result = Resources[key];
                    if (Result != null)
                        return Result;
                }
            }
            return null;
        }
    }
}
