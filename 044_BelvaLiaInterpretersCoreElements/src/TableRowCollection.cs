/*
 * A RenderableCollection of table rows, owned by the TableElement passed in.
 */
namespace BelvaLia.Interpreters.Core.Elements
{
    public class TableRowCollection: RenderableCollection<TableRowElement>
    {
        public TableRowCollection(TableElement table)
            : base(table)
        {
        }
    }
}
