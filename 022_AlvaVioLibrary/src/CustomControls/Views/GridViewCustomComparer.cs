using System.Collections;
using System.Collections.Generic;

namespace AlvaVio.Library.CustomControls.Views
{
    /// <summary>
    /// Comparer of list rows for ListCollectionView.CustomSort. Sort holds the sorted columns in
    /// their order; CompareOverride does the comparison.
    /// </summary>
    public abstract class GridViewCustomComparer : IComparer
    {
        protected GridViewCustomComparer(bool passFullObjectForComparison)
        {
            PassFullObjectForComparison = passFullObjectForComparison;
            Sort = new List<SortableGridViewColumn>();
        }

        /// <summary>
        /// true: the comparer reads the sorted property from each row itself.
        /// </summary>
        public bool PassFullObjectForComparison { get; set; }

        public List<SortableGridViewColumn> Sort { get; private set; }

        public int Compare(object x, object y)
        {
            return CompareOverride(x, y);
        }

        public abstract int CompareOverride(object x, object y);
    }
}
