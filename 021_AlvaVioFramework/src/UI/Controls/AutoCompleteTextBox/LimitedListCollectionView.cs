/*
 * Shows only the first Limit items of a WPF CollectionView: Count is capped, enumeration stops at
 * the cap, and every move override ends in MoveCurrentToPosition.
 */
using System.Collections;
using System.Windows.Data;

namespace AlvaVio.Framework.UI.Controls.AutoCompleteTextBox
{
    public class LimitedListCollectionView : CollectionView, IEnumerable
    {
        public int Limit { get; set; }

        public LimitedListCollectionView(IEnumerable list) : base(list)
        {
            // int.MaxValue leaves every item visible until a smaller limit is assigned.
            this.Limit = int.MaxValue;
        }

        public override int Count
        {
            get
            {
                // With 10 underlying items and Limit 3, this returns 3.
                return System.Math.Min(base.Count, this.Limit);
            }
        }

        public override bool MoveCurrentToLast()
        {
            return MoveCurrentToPosition(this.Count - 1);
        }

        public override bool MoveCurrentToNext()
        {
            // At the last visible item, jump past the hidden items to base.Count rather than onto
            // the next, hidden item.
            if (this.CurrentPosition == Count - 1)
                return MoveCurrentToPosition(base.Count);
            
            return base.MoveCurrentToNext();
        }

        public override bool MoveCurrentToPrevious()
        {
            // From after-last, go back to the last visible item, e.g. position 2 when Limit is 3.
            if (this.IsCurrentAfterLast)
                return MoveCurrentToPosition(this.Count - 1);

            return base.MoveCurrentToPrevious();
        }

        public override bool MoveCurrentToPosition(int position)
        {
            // Positions at or beyond the cap all map to base.Count, one past the last underlying
            // item.
            if (position < this.Count)
                return base.MoveCurrentToPosition(position);

            return base.MoveCurrentToPosition(base.Count);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            // Walks the visible items from the first, without moving the current position.
            for (int i = 0; i < this.Count; i++)
                yield return this.GetItemAt(i);
        }
    }
}
