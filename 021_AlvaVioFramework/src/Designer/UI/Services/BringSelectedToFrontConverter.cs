/*
 * Multi-binding converter that gives a selected item the highest z-index; the values are
 * IsSelected (bool), then ZIndex (int). (true, 3) gives int.MaxValue and (false, 3) gives 3, while
 * fewer than two values or other types give Binding.DoNothing.
 */
using AlvaVio.Library;
using System;
using System.Globalization;
using System.Windows.Data;

namespace AlvaVio.Framework.Designer.UI.Services
{
  public class BringSelectedToFrontConverter : IMultiValueConverter
  {
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      try
      {
        if (values.Length < 2)
        {
          return Binding.DoNothing;
        }

        if (!(values[0] is bool))
        {
          return Binding.DoNothing;
        }

        if (!(values[1] is int))
        {
          return Binding.DoNothing;
        }

        if ((bool)values[0]) // IsSelected
        {
          return int.MaxValue;
        }

        return (int)values[1]; // ZIndex
      }
      catch (Exception ex)
      {
        TimedTrace.WriteException(ex);
        return Binding.DoNothing;
      }
    }

    /// <summary>
    /// One-way only; any attempt to convert back throws.
    /// </summary>
    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
