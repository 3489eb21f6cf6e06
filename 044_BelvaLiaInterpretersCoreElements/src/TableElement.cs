/*
 * TableElement creates its row and column collections once, in the constructor, with itself as
 * owner. The properties expose only getters, so callers can change the contents but never replace
 * either collection.
 */
namespace BelvaLia.Interpreters.Core.Elements
{
    public class TableElement : ShapeElement
    {
        TableRowCollection rows;
        TableColumnCollection columns;
        public TableElement() : base()
        {
            rows = new TableRowCollection(this);
            columns = new TableColumnCollection(this);
        }
        public TableRowCollection Rows
        {
            get { return rows; }
        }
        public TableColumnCollection Columns
        {
            get { return columns; }
        }
    }
  
}
