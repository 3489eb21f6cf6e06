/*
 * Holds two multi-value converters. TextHighlightConverter takes a text and a search string and
 * returns a TextBlock whose first case-insensitive match is painted with the Background brush.
 * PanelsVisibilityConverter folds a set of bool flags into one Visibility.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using AlvaVio.Library;

namespace AlvaVio.Framework.UI
{
    public class TextHighlightConverter : IMultiValueConverter
    {
        #region Properties
        public Brush Background { get; set; }
        #endregion

        #region Constructors
        public TextHighlightConverter()
        {
            // Orange is only the default; Background can be set to another brush after
            // construction.
            Background = Brushes.Orange;
        }
        #endregion

        #region Other
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // With fewer than two values there is no search string, so the input array is handed
            // back unchanged.
            if (values == null || values.Length < 2)
                return values;
            var l1 = values[0] as string;

            var l2 = values[1] as string;
            if (l1 != null && l2 != null)
            {
                var l2Lenght = l2.Length;

                var l1Lenght = l1.Length;
                // Example: "Hello World" searched for "wor" gives pos 6, so s1 is "Hello ", s2 is
                // "Wor" in its original casing, and s3 is "ld".
                var pos = l1.IndexOf(l2, StringComparison.InvariantCultureIgnoreCase);
                if (pos >= 0)
                {
                    var s1 = l1.Substring(0, pos);
                    var s2 = l1.Substring(pos, l2Lenght);
                    var s3 = l1.Substring(pos + l2Lenght, l1Lenght - (pos + l2Lenght));

                    var res = new TextBlock();
                    // Empty pieces are skipped, so a match at the start or end adds no blank Run.
                    if (s1.Length > 0)
                        res.Inlines.Add(new Run(s1));
                    if (s2.Length > 0)
                        res.Inlines.Add(new Run(s2) { Background = Background });

                    if (s3.Length > 0)
                        res.Inlines.Add(new Run(s3));
                    return res;
                }
            }

            // When either value is not a string or nothing matches, the plain first value is
            // shown.
            return values[0];
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }

    public class PanelsVisibilityConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // A single non-bool value, such as DependencyProperty.UnsetValue, cancels the
                // update.
                foreach (var v in values)
                    if (!(v is bool))
                        return Binding.DoNothing;

                // Visible only when every flag is true; an empty array leaves result true and
                // gives Visible.
                var result = true;
                foreach (bool v in values)
                    result &= v;
                return result ? Visibility.Visible : Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(ex);
                return Binding.DoNothing;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            if (!(value is Visibility))
                return new object[0];

            // Only one value is produced: true for Visible, false for Hidden or Collapsed.
            return (Visibility)value != Visibility.Visible ? new object[] { false } : new object[] { true };
        }

        #endregion
    }
}
