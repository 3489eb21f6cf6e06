/*
 * User control for POU margins, styled by its default style key, plus two converters that turn a
 * double into a negative margin on one side. IoInitialLeftMarginConverter maps 12 to
 * Thickness(-12,0,0,0) and the right converter maps 12 to Thickness(0,0,-12,0), which pull the
 * element outward by that amount.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace SelbeLia.Scheme.UI.Visuals.FBD
{
    public class PouMargin : UserControl
    {
        static PouMargin()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PouMargin), new FrameworkPropertyMetadata(typeof(PouMargin)));
        }
    }

    public class IoInitialLeftMarginConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any non-double, including null, returns Binding.DoNothing, leaving the target value
            // unchanged.
            if (!(value is double))
            {
                return Binding.DoNothing;
            }

            return new Thickness(-(double)value, 0, 0, 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Conversion works one way only; a TwoWay or OneWayToSource binding reaching this
            // method throws.
            throw new NotImplementedException();
        }
    }
    public class IoInitialRightMarginConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(value is double))
            {
                return Binding.DoNothing;
            }

            return new Thickness(0, 0, -(double)value, 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
