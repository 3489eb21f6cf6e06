/*
 * Keys each column by its sort property name, or by its display name when that name is null or
 * empty.
 */
using System.ComponentModel;

namespace AlvaVio.Library.Settings
{
	public class SortableColumnCollection : IndexedCollection<string, CustomControls.Views.SortableGridViewColumnSettings>
	{
		protected override string GetKeyForItem(CustomControls.Views.SortableGridViewColumnSettings item)
		{
			return string.IsNullOrEmpty(item.SortPropertyName) ? item.DisplayName : item.SortPropertyName;
		}
	}
}
