using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace AlvaVio.Library.CustomControls
{
    /// <summary>
    /// Button with a drop-down menu: a click runs the button's command, IsDropDownOpen shows
    /// DropDown under the button (the template's arrow part binds to it).
    /// </summary>
    public class SplitButton : Button
    {
        public static readonly DependencyProperty DropDownProperty =
            DependencyProperty.Register("DropDown", typeof(ContextMenu), typeof(SplitButton));

        public static readonly DependencyProperty IsDropDownOpenProperty =
            DependencyProperty.Register("IsDropDownOpen", typeof(bool), typeof(SplitButton),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsDropDownOpenChanged));

        public ContextMenu DropDown
        {
            get { return (ContextMenu) GetValue(DropDownProperty); }
            set { SetValue(DropDownProperty, value); }
        }

        public bool IsDropDownOpen
        {
            get { return (bool) GetValue(IsDropDownOpenProperty); }
            set { SetValue(IsDropDownOpenProperty, value); }
        }

        private static void OnIsDropDownOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var button = (SplitButton) d;
            var menu = button.DropDown;
            if (menu == null)
                return;
            if ((bool) e.NewValue)
            {
                menu.PlacementTarget = button;
                menu.Placement = PlacementMode.Bottom;
                menu.Closed += button.OnDropDownClosed;
            }
            menu.IsOpen = (bool) e.NewValue;
        }

        private void OnDropDownClosed(object sender, RoutedEventArgs e)
        {
            ((ContextMenu) sender).Closed -= OnDropDownClosed;
            IsDropDownOpen = false;
        }
    }
}
