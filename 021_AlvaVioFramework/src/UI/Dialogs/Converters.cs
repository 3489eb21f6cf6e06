/*
 * Three WPF value converters: one passes strings through and ignores other values, one filters
 * store paths down to non-system stores under a fixed leading entry, and one passes values both
 * ways except lists on the way back.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Library;

namespace AlvaVio.Framework.UI.Dialogs
{
    public class NameOnlyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value is string) return value;
                // Binding.DoNothing leaves the target's current value unchanged, so a non-string
                // value never overwrites what is shown.
                return Binding.DoNothing;
            }
            catch (Exception e)
            {
                TimedTrace.WriteException(e);
                return Binding.DoNothing;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class LocationsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This entry has an empty path and a resource caption; it always comes first, even
            // when the input is empty.
            var list = new List<StorePath>
            {
                new StorePath(Properties.Resources.LocationsConverter_Convert_Предыдущие, "")
            };
            // A null input or one of another type throws here, since nothing catches it.
            foreach (StorePath path in (IEnumerable<StorePath>) value)
            {
                // A path is kept only when the first store with its name exists and is not a
                // system store.
                StoreProj store = StoreProj.Stores.Where(c => c.StoreName == path.StoreName).FirstOrDefault();
                if (store != null && !store.IsSystem)
                    list.Add(path);
            }
            return list;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class ProjConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Binding.DoNothing leaves the source unchanged, so a list value is never written
            // back.
            if (value is IList)
                return Binding.DoNothing;
            return value;
        }
    }
}
