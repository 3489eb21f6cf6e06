/*
 * Builds the header text for a links tooltip: the display name of the first matching link between
 * the bound item and others. The values are the link collection, the item and an optional bool
 * that chooses the direction. The parameter holds link type names separated by '~'. Without the
 * bool, forward links win over backward ones. Missing inputs yield Binding.DoNothing, and no match
 * yields an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using AlvaVio.Framework.Core.DataModel.Instances;

namespace AlvaVio.Framework.UI
{
	public class LinksToolTipHeaderConverter : IMultiValueConverter
	{
		#region IMultiValueConverter Members

		public object Convert(object[] values, Type targetType,
			object parameter, System.Globalization.CultureInfo culture)
		{
			if (parameter == null)
				return Binding.DoNothing;
			var links = values[0] as IEnumerable<LinkInstance>;
			if (links == null)
				return Binding.DoNothing;
			var myObject = values[1] as ItemInstance;
			if (myObject == null)
				return Binding.DoNothing;
			// A List is reused as it is to avoid a copy; any other sequence is materialized once,
			// so the two lookups below do not enumerate it twice.
			var instances = links as List<LinkInstance>;
		    List<LinkInstance> linksForwardList;
		    if (instances != null)
		        linksForwardList = instances;
		    else
		        linksForwardList = links.ToList();
		    // For example "Owner~Parent" gives the two names "Owner" and "Parent"; a parameter
		    // with no '~' gives one name.
		    var types = parameter.ToString().Split('~');
			if (values.Length > 2)
			{
				// A third value that is not a bool, such as an unset binding, leaves the target
				// unchanged instead of falling back to the two-value rule.
				if (!(values[2] is bool))
					return Binding.DoNothing;
				// True reads the forward DisplayName, and false reads the BackwardDisplayName of
				// the first backward link.
				if ((bool)values[2] == true)
				{

					var item = LinksToolTipConverter.GetForwardLinks(types, linksForwardList, myObject).FirstOrDefault();
					if (item != null)
						return item.LinkType.DisplayName;


					return String.Empty;
				}
				var linkback =
					LinksToolTipConverter.GetBackwardLinks(types, linksForwardList, myObject).FirstOrDefault();
				if (linkback != null)
					return linkback.LinkType.BackwardDisplayName;
				return string.Empty;
			}
			var linksForward = LinksToolTipConverter.GetForwardLinks(types, linksForwardList, myObject);
			var linksBackward = LinksToolTipConverter.GetBackwardLinks(types, linksForwardList, myObject);
			string text = "";

			// Forward takes precedence, so an item with both kinds of link shows the forward name.
			if (linksForward.Count != 0)
				return linksForward.First().LinkType.DisplayName;
			if (linksBackward.Count != 0)
				return linksBackward.First().LinkType.BackwardDisplayName;
			return text;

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
