/*
 * Maps a true bool to the converter parameter and any other value to Binding.DoNothing. Converting
 * back reports whether the value's text equals the parameter's text; for example, "Own" against
 * "Own" gives true.
 */
namespace AlvaVio.Framework.UI.Controls
{
using System;
using System.Windows.Data;


/// <summary>
/// Конвертор связей передаваемый через параметр для отображения строгого типа
/// </summary>
   public class LinkStringConverter : IValueConverter
   {
      #region IValueConverter methods

      public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
         if (!(value is bool))
         {
            return Binding.DoNothing;
         }
         if ((bool)value)
         {
            return parameter;
         }
         return Binding.DoNothing;
      }

      public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
         return value.ToString() == parameter.ToString();
      }
      #endregion
   }
}
