using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.SelbeLia;
using AlvaVio.Library.Extensions;
using SelbeLia.Scheme.Common;

namespace AlvaVio.Framework.UI.Controls
{
	/// <summary>
	/// Shows everything except while the project runs (Start), where objects outside a controller task are
	/// collapsed. Expects values in the order links, item, mode.
	/// </summary>
	public class IsObjectInControllerConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			// A null parameter switches the filter off, so every item stays visible.
			if (parameter == null)
			{
				return Visibility.Visible;
			}
			// The links only gate visibility: if they are missing, the item is shown, but their
			// content is not used further.
			IEnumerable<LinkInstance> links = values[0] as IEnumerable<LinkInstance>;
			if (links == null)
				return Visibility.Visible;
			var objectLinks = links.ToList();
			ItemInstance objItem = values[1] as ItemInstance;
			if (objItem == null)
				return Visibility.Visible;
			// A mode value that is missing or of another type counts as Stop, which keeps the
			// item visible.
			ProjectModes mode = ProjectModes.Stop;
			if (values[2] is ProjectModes)
				mode = (ProjectModes)values[2];

			if (mode != ProjectModes.Start)
				return Visibility.Visible;
			if (SelbeLiaUtils.IsInTask(objItem))
				return Visibility.Visible;
			else
				return Visibility.Collapsed;
		}
		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			// One-way binding only; a two-way binding on this converter would throw.
			throw new NotImplementedException();
		}
	}
}
