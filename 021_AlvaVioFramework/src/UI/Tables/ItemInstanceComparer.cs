/*
 * Compares two list rows by the table's sort descriptions in order, so the first column where they
 * differ decides. Each column's value is read from both rows through a one-time Binding on the
 * sort property name, evaluated by BindingEvaluator. Within a column, nulls sort after values when
 * ascending, and the whole result is negated when descending.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.ComponentModel;
using AlvaVio.Library.CustomControls.Views;
using AlvaVio.Framework.UI.Properties;
using AlvaVio.Framework.UI.Helpers;

namespace AlvaVio.Framework.UI.Tables
{
	public class ItemInstanceComparer : DefaultListViewComparer
	{
		public ItemInstanceComparer()
		{
		}

        /// <summary>
        /// Alias for the base class's PassFullObjectForComparison flag; this class adds no
        /// behaviour of its own to it.
        /// </summary>
        public bool UseSimpleBinding
        {
            get { return PassFullObjectForComparison; }
            set { PassFullObjectForComparison = value; }
        }

        public override int CompareOverride(object x, object y)
        {       
            // There are multiple sort descriptions to handle multisorting
            if ((Sort == null) || (Sort.Count == 0))
                return 0;

            // Compare instances by sortable column info
            foreach (var propSort in Sort)
            {
                // SortDirection is read with .Value, so every sort description needs a direction
                // set; a null one throws InvalidOperationException.
                int result = Compare(x, y, propSort.SortPropertyName, propSort.SortDirection.Value);
                if (result != 0)
                {
                    return result;
                }
            }
            return 0;
        }

        private int Compare(object x, object y, string PropertyName, ListSortDirection direction)
        {
            // A null row compares equal to anything, so it keeps its place relative to the others
            // for this column.
            if (x == null || y == null)
                return 0;
            // PropertyName uses binding path syntax, so nested paths such as A.B are resolved the
            // same way the UI binding would resolve them.
            var bg = new Binding { Path = new PropertyPath(PropertyName), Source = x, Mode = BindingMode.OneTime };
            object valX = BindingEvaluator.Calc(bg, null);
            bg = new Binding { Path = new PropertyPath(PropertyName), Source = y, Mode = BindingMode.OneTime };
            object valY = BindingEvaluator.Calc(bg, null);
            x = valX;
            y = valY;
            // Example: x value null, y value 5, ascending gives 1, so null sorts last; descending
            // gives -1, so it sorts first.
            int nullOrder = 1;
            int result;
            if (x == null && y == null)
            {
                result = 0;
            }
            else if (x == null)
            {
                result = nullOrder;
            }
            else
            {
                if (y == null)
                {
                    result = -nullOrder;
                }
                else
                {
                    // If the value itself implements IComparer, that comparer decides; otherwise
                    // IComparable is used.
                    var iComparer = x as System.Collections.IComparer;
                    if (iComparer != null)
                    {
                        result = iComparer.Compare(x, y);
                    }
                    else
                    {
                        var comparable = x as IComparable;
                        // Values that implement neither interface compare as equal (0).
                        result = comparable?.CompareTo(y) ?? 0;
                    }
                }
            }

            // If sorting is descending, reverse   value of comparison result
            if (direction == ListSortDirection.Descending)
            {
                return -1 * result;
            }

            return result;
        }
    }
}
