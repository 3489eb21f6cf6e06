/*
 * Text box with a watermark, an optional clear button part, and Escape-to-clear. Escape is bound
 * to ApplicationCommands.Delete, whose handler here empties the text and returns focus to the box.
 * The watermark and clear-button properties are only stored and left for the control template to
 * show.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Melnovio.Controls
{
    public class SearchBox : TextBox
    {
        public static readonly DependencyProperty WatermarkProperty;
        public static readonly DependencyProperty WatermarkTemplateProperty;
        public static readonly DependencyProperty ShowClearButtonProperty;
        /// <summary>
        /// Set from the template in OnApplyTemplate, and null when the template has no Button by
        /// that name.
        /// </summary>
        protected Button PART_ClearButton;

        public object Watermark
        {
            get { return GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }

        public DataTemplate WatermarkTemplate
        {
            get { return (DataTemplate)GetValue(WatermarkTemplateProperty); }
            set { SetValue(WatermarkTemplateProperty, value); }
        }


        public bool ShowClearButton
        {
            get { return (bool)GetValue(ShowClearButtonProperty); }
            set { SetValue(ShowClearButtonProperty, value); }
        }

        static SearchBox()
        {
            WatermarkProperty = DependencyProperty.Register("Watermark"
                                            , typeof(object)
                                            , typeof(SearchBox)
                                            , new PropertyMetadata(null));

            WatermarkTemplateProperty = DependencyProperty.Register("WatermarkTemplate"
                , typeof(DataTemplate)
                , typeof(SearchBox)
                , new PropertyMetadata(null));

            // Defaults to true, so the clear button is requested unless it is turned off.
            ShowClearButtonProperty = DependencyProperty.Register("ShowClearButton"
                , typeof(bool)
                , typeof(SearchBox)
                , new PropertyMetadata(true));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(SearchBox),
                new FrameworkPropertyMetadata(typeof(SearchBox)));
        }

        public SearchBox()
        {
            CommandBinding deleteCommandBinding = new CommandBinding(ApplicationCommands.Delete, DeleteCommandExecuted);

            CommandBindings.Add(deleteCommandBinding);
            // Escape raises Delete on this box, which the binding above routes to
            // DeleteCommandExecuted.
            InputBindings.Add(new KeyBinding(ApplicationCommands.Delete, new KeyGesture(Key.Escape)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            PART_ClearButton = Template.FindName("PART_ClearButton", this) as Button;
        }

        protected void DeleteCommandExecuted(object sender, RoutedEventArgs args)
        {
            if (!string.IsNullOrEmpty(Text))
            {
                // SetCurrentValue keeps any binding on Text in place, and a box that is already
                // empty is left untouched.
                SetCurrentValue(TextProperty, string.Empty);
            }

            // Focus is restored even when there was nothing to clear.
            Focus();
        }
    }
}
