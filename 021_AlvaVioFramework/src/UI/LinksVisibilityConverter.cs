/*
 * Shows an element only when the bound item has at least one link, forward or backward, whose type
 * is among the '~'-separated names in the converter parameter. HasLink holds that test and is
 * shared with IsShortcutConverter. Convert only checks the two bound values and maps the result to
 * Visible or Collapsed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using AlvaVio.Framework.Core.DataModel.Instances;
using System.Windows;

namespace AlvaVio.Framework.UI
{
	public class LinksVisibilityConverter : IMultiValueConverter
	{
        /// <summary>
        /// val and parameter must be non-null, because ToList and ToString would throw; Convert
        /// checks both, and a direct caller must do the same.
        /// </summary>
        public static bool HasLink(IEnumerable<LinkInstance> val, ItemInstance inst, object parameter)
        {
            List<LinkInstance> linksForwardList;
            // An existing List is passed through without copying; other sequences are materialized
            // once for the two lookups.
            var instances = val as List<LinkInstance>;
            if (instances != null)
                linksForwardList = instances;
            else
                linksForwardList = val.ToList();
            string[] types = parameter.ToString().Split('~');

            var linksForward = LinksToolTipConverter.GetForwardLinks(types, linksForwardList, inst);


            var linksBackward = LinksToolTipConverter.GetBackwardLinks(types, linksForwardList, inst);

            // Either direction is enough. For example, no forward links and one backward link
            // gives true.
            bool visibility = linksForward.Count != 0 || linksBackward.Count != 0;

            return visibility;

        }
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType,
				object parameter, System.Globalization.CultureInfo culture)
		{
			if (parameter == null)
				return Visibility.Collapsed;
			var val = values[0] as IEnumerable<LinkInstance>;
			if (val == null)
				return Visibility.Collapsed;
			var inst = values[1] as ItemInstance;
			if (inst == null)
				return Visibility.Collapsed;

            // The values array needs at least two entries, or the indexing above throws.
            bool visibility = HasLink(val, inst, parameter);

		
			return visibility ? Visibility.Visible : Visibility.Collapsed;

		}

        #endregion
        #region IMultiValueConverter Members

        public object[] ConvertBack(object value, Type[] targetTypes,
				object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}

        #endregion
    }
}
