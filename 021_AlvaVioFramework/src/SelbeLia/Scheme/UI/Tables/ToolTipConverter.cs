/*
 * Turns a SystemMessage into its full description for a tooltip binding. Any other value, and
 * every reverse conversion, returns Binding.DoNothing, so the target keeps its current value.
 */
namespace SelbeLia.Scheme.UI.Tables
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using AlvaVio.Framework.Core.DataModel.Messages;

    public class ToolTipConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            SystemMessage message = value as SystemMessage;
            if (message == null)
                return Binding.DoNothing;

            return  message.GetFullDescription();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
