/*
 * Caps a WPF CollectionView to its first Limit items: Count, IEnumerable enumeration and
 * current-item moves all treat the last visible item as the end, and the moves go through
 * MoveCurrentToPosition.
 */
using System.Collections;
using System.Windows.Data;

namespace AlvaVio.Framework.UI.Controls.AutoCompleteTextBox
{
    public class LimitedCollectionView : CollectionView, IEnumerable
    {
        /// <summary>
        /// Not set in this class, so it starts at 0 and Count reports 0 until a caller assigns it.
        /// </summary>
        public int Limit { get; set; }

        public LimitedCollectionView(IEnumerable list) : base(list)
        {
        }

        public override int Count
        {
            get
            {
                return System.Math.Min(base.Count, this.Limit);
            }
        }

        public override bool MoveCurrentToLast()
        {
            return MoveCurrentToPosition(this.Count - 1);
        }

        public override bool MoveCurrentToNext()
        {
            // From the last visible item, skip the hidden ones by asking for base.Count, one past
            // the last underlying item.
            if (this.CurrentPosition == Count - 1)
                return MoveCurrentToPosition(base.Count);
            
            return base.MoveCurrentToNext();
        }

        public override bool MoveCurrentToPrevious()
        {
            // Stepping back from after-last lands on the last visible item, not on a hidden one.
            if (this.IsCurrentAfterLast)
                return MoveCurrentToPosition(this.Count - 1);

            return base.MoveCurrentToPrevious();
        }

        public override bool MoveCurrentToPosition(int position)
        {
            // Any position at or past the cap, e.g. 5 with Limit 3, is redirected to base.Count.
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
