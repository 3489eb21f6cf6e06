/*
 * Maps a value to true when its string form equals the binding parameter's, and maps true back to
 * the SelectorMode named by the parameter, so each toggle bound with its own parameter selects one
 * mode.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace AlvaVio.Framework.UI.Services
{
	public class SelectorEqualConverter : IValueConverter
	{
		public object Convert(Object value, Type targetType,
		 object parameter, System.Globalization.CultureInfo culture)
		{
			try
			{
				if (value == null || parameter == null)
				{
					// Null on either side leaves the target unchanged instead of reporting false.
					return System.Windows.Data.Binding.DoNothing;
				}
				return value.ToString().Equals(parameter.ToString());
			}
			catch(Exception e)
			{
				AlvaVio.Library.TimedTrace.WriteException(e);
				return System.Windows.Data.Binding.DoNothing;
			}
		}

		public object ConvertBack(Object value, Type targetType,
			object parameter, System.Globalization.CultureInfo culture)
		{
			// Only true writes back; false, as from an unchecked toggle, or an unknown parameter
			// leaves the source unchanged.
			if ((value is Boolean) && ((Boolean)value == true))
			{
				switch (parameter?.ToString())
				{
					case "Select":
						return (SelectorMode.Select);
					case "RubberScale":
						return (SelectorMode.RubberScale);
				}
			}
			return (System.Windows.Data.Binding.DoNothing);
		}
	}
}
