/*
 * Extends the slider so the keyboard step commands move between tick values when snapping to ticks
 * is on, and by SmallChange or LargeChange otherwise. The constructor adds instance command
 * bindings for the four step commands, which route to static handlers acting on the slider that
 * raised the command. UpdateMinMax resets the range to the outermost ticks after Ticks is edited,
 * and NotifyValue pushes the current Value into its binding source.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AlvaVio.Library.CustomControls
{
    public class ZoomSlider : Slider
    {
        public static readonly DependencyProperty FastSelectProperty = DependencyProperty.Register(
            "FastSelect", typeof(bool), typeof(EditBoxEx));
        public bool FastSelect
        {
            get
            {
                return (bool)GetValue(FastSelectProperty);
            }
            set
            {
                SetValue(FastSelectProperty, value);
            }
        }

        static ZoomSlider()
        {
            // Points the default style key at this type, so a theme style for ZoomSlider is used
            // instead of the plain Slider one.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ZoomSlider), new FrameworkPropertyMetadata(typeof(ZoomSlider)));
        }
        public ZoomSlider()
        {
            InitializeEditorCommands();
        }

        /// <summary>
        /// После правки делений границы ползунка становятся крайними делениями
        /// </summary>
        public void UpdateMinMax()
        {
            // With no ticks, Min and Max would throw on the empty sequence, so the range is left
            // as it is.
            if (Ticks.Count == 0)
                return;
            // Example: ticks 0.25, 1 and 4 give Minimum 0.25 and Maximum 4, so the thumb cannot go
            // past the outer ticks.
            Minimum = Ticks.Min();
            Maximum = Ticks.Max();
        }

        /// <summary>
        /// Передаёт значение в источник привязки, даже если оно совпало с прежним
        /// </summary>
        public void NotifyValue()
        {
            // When Value has no binding, the null-conditional skips the call and nothing happens.
            GetBindingExpression(ValueProperty)?.UpdateSource();
        }

        public void InitializeEditorCommands()
        {
            CommandBindings.Add(new CommandBinding(Slider.DecreaseLarge, DecreaseLarge_Executed));
            CommandBindings.Add(new CommandBinding(Slider.DecreaseSmall, DecreaseSmall_Executed));
            CommandBindings.Add(new CommandBinding(Slider.IncreaseLarge, IncreaseLarge_Executed));
            CommandBindings.Add(new CommandBinding(Slider.IncreaseSmall, IncreaseSmall_Executed));
        }

        private static void DecreaseLarge_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var slider = sender as Slider;
            // In snap mode the large and small steps move alike. The descending order makes the
            // first tick below Value the nearest one: ticks 1, 2, 4 with Value 3 give 2. If no
            // tick lies below, Value stays unchanged.
            if (slider.IsSnapToTickEnabled)
            {
                // если режим привязки к делениям - переходим влево на деление
                foreach (var val in slider.Ticks.OrderByDescending(c => c).Where(c => c < slider.Value))
                {
                    slider.Value = val;
                    return;
                }
            }
            else
            {
                slider.Value -= slider.LargeChange;
            }
        }
        private static void DecreaseSmall_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var slider = sender as Slider;
            if (slider.IsSnapToTickEnabled)
            {
                // если режим привязки к делениям - переходим влево на деление
                foreach (var val in slider.Ticks.OrderByDescending(c => c).Where(c => c < slider.Value))
                {
                    slider.Value = val;
                    return;
                }
                // Unlike the large step, this falls back to the first tick in collection order
                // when no tick lies below Value.
                if (slider.Ticks.Count > 0)
                    slider.Value = slider.Ticks.First();
            }
            else
            {
                slider.Value -= slider.SmallChange;
            }
        }

        private static void IncreaseLarge_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var slider = sender as Slider;
            // Ticks are not sorted here, so the first tick greater than Value is the next one only
            // when Ticks is ascending. If none is greater, Value stays.
            if (slider.IsSnapToTickEnabled)
            {
                // если режим привязки к делениям - переходим вправо на деление
                foreach (var val in slider.Ticks.Where(v => v > slider.Value))
                {
                    slider.Value = val;
                    return;
                }
            }
            else
            {
                // Outside snap mode, RangeBase coerces Value into Minimum..Maximum, so repeated
                // steps stop at the ends.
                slider.Value += slider.LargeChange;
            }
        }
        private static void IncreaseSmall_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var slider = sender as Slider;
            // Uses the same tick search as the large step, so in snap mode both increase commands
            // move by one tick.
            if (slider.IsSnapToTickEnabled)
            {
                // если режим привязки к делениям - переходим вправо на деление
                foreach (var val in slider.Ticks.Where(v => v > slider.Value))
                {
                    slider.Value = val;
                    return;
                }
            }
            else
            {
                slider.Value += slider.SmallChange;
            }
        }

    }
}
