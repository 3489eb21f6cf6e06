/*
 * Turns an item instance into the control template its palette appearance uses, asking
 * ItemAppearanceService for the Geometry variant and discarding the name it returns through the
 * out parameter.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.UI.Services.Visual.ItemAppearance;
using AlvaVio.Library;

namespace AlvaVio.Framework.UI
{
    public class InstanceToImageTemplateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                var item = value as ItemInstance;
                if (item == null)
                    return Binding.DoNothing;
                return ItemAppearanceService.GetPaletteItemControlTemplate<Geometry>(item, out string _);
            }
            catch (Exception ex)
            {
                // Any failure during the lookup is logged and the binding target keeps its current
                // value.
                TimedTrace.WriteException(ex);
                return Binding.DoNothing;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
