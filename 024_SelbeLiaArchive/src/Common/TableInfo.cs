/*
 * Holds a table's row count and space figure, read-only after construction.
 */
namespace SelbeLia.Archive.Common
{
    public class TableInfo
    {
        public readonly long Rows;
        public readonly double SpaceUsed;

        public TableInfo(long rows, double spaceUsed)
        {
            this.Rows = rows;
            this.SpaceUsed = spaceUsed;
        }

        public double SpaceUsedMB
        {
            get
            {
                // For example, SpaceUsed 3145728 gives 3.0.
                return ((this.SpaceUsed / 1024.0) / 1024.0);
            }
        }
    }
}
