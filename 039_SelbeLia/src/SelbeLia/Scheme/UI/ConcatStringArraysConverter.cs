/*
 * Merges two bound collections into one list of strings for a WPF multi-binding. The first value's
 * strings come first, then the display names of the palette cache items in the second value, each
 * group in its original order.
 */
using AlvaVio.Framework.Core.Services.Project;
using ProjectCacheService = AlvaVio.Framework.Core.Services.Project.ProjectCacheService;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace SelbeLia.Scheme.UI
{
    public class ConcatStringArraysConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // With fewer than two bound values the target is left unchanged. A value of the wrong
            // type is skipped, so it adds nothing to the list.
            if (values.Length < 2)
                return Binding.DoNothing;

            var ret = new List<string>();

            var displayNames = values[0] as IEnumerable<string>;
            var source = values[1] as IEnumerable<ProjectCacheService.PaletteCacheItem>;

            if (displayNames != null)
                ret.AddRange(displayNames);

            if (source != null)
                ret.AddRange(source.Select(c => c.DisplayName));

            return ret;
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture) => throw new NotImplementedException();
    }
}
