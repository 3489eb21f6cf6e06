/*
 * Attached bool property that keeps an element hidden until it has loaded, then reveals it at
 * Loaded dispatcher priority. Setting it true on an unloaded element collapses it and waits for
 * Loaded. On a loaded, collapsed element it schedules the reveal at once. Setting it false makes
 * the element visible and drops any pending Loaded handler.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace Melnovio.Controls
{
    internal static class GridViewRowPresenterBehaviors
    {
        public static readonly DependencyProperty LazyVisibilityProperty
            = DependencyProperty.RegisterAttached("LazyVisibility"
            , typeof(bool)
            , typeof(GridViewRowPresenterBehaviors)
            , new PropertyMetadata(default(bool), LazyVisibilityPropertyChanged));

        public static bool GetLazyVisibility(DependencyObject obj)
        {
            return (bool)obj.GetValue(LazyVisibilityProperty);
        }

        public static void SetLazyVisibility(DependencyObject obj, bool value)
        {
            obj.SetValue(LazyVisibilityProperty, value);
        }

        private static void LazyVisibilityPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement element = d as FrameworkElement;

            if (((bool)e.NewValue) == true)
            {
                // A loaded element that is already visible is left as it is.
                if (element.IsLoaded == true)
                {
                    if (element.Visibility == Visibility.Collapsed)
                    {
                        element.Visibility = Visibility.Collapsed;
                        LazyShow(element);
                    }
                }
                else
                {
                    element.Visibility = Visibility.Collapsed;
                    element.Loaded += Control_Loaded;
                }
            }
            else
            {
                element.Visibility = Visibility.Visible;
                element.Loaded -= Control_Loaded;
            }
        }

        private static void Control_Loaded(object sender, RoutedEventArgs e)
        {
            (sender as FrameworkElement).Loaded -= Control_Loaded;
            LazyShow(sender as FrameworkElement);
        }

        private static void LazyShow(FrameworkElement element)
        {
            // Queuing at Loaded priority lets pending binding and render work, which has higher
            // priority, finish before the element appears.
            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
            {
                element.Visibility = Visibility.Visible;
            }), DispatcherPriority.Loaded);
        }
    }
}
