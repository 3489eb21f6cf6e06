/*
 * Recolours a SolidColorBrush from two bool inputs, an active flag and a mouse-over flag. The
 * brush is returned unchanged when both are false, and a new brush is built otherwise. Non-brush
 * or non-bool inputs give Binding.DoNothing.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace SelbeLia.View.UI
{
    public class MakeColorDarkerConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var color = values[0] as SolidColorBrush;
            if (color == null)
            {
                return Binding.DoNothing;
            }
            if (!(values[1] is bool))
            {
                return Binding.DoNothing;
            }
            if (!(values[2] is bool))
            {
                return Binding.DoNothing;
            }
            bool isActive = (bool)values[1];
            bool isMouseOver = (bool)values[2];
            if (!isActive && !isMouseOver)
            {
                return color;
            }
            else
            {
                // Mouse-over wins over active: it raises each channel by 17, while active alone
                // lowers each by 17. Color.FromRgb sets full alpha, so a translucent source brush
                // comes back opaque.
                if (isMouseOver)
                {
                    return new SolidColorBrush(Color.FromRgb(Shift(color.Color.R, 17), Shift(color.Color.G, 17), Shift(color.Color.B, 17)));
                }
                else
                {
                    return new SolidColorBrush(Color.FromRgb(Shift(color.Color.R, -17), Shift(color.Color.G, -17), Shift(color.Color.B, -17)));
                }
            }
        }

        private static byte Shift(byte component, int delta)
        {
            // The sum is clamped before narrowing, so 250+17=267 becomes 255 and 10-17=-7 becomes
            // 0, with no byte wrap-around.
            return (byte)Math.Max(0, Math.Min(255, component + delta));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
