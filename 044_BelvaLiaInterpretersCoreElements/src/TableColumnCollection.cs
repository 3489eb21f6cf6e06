/*
 * TableColumnCollection is a RenderableCollection of TableColumnElement whose constructor hands
 * the owning TableElement to the base.
 */
namespace BelvaLia.Interpreters.Core.Elements
{
    public class TableColumnCollection: RenderableCollection<TableColumnElement>
    {
        public TableColumnCollection(TableElement table) : base(table)
        {

        }
    }
}
