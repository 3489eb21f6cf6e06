/*
 * TableRowElement is a ShapeElement whose only constructor requires a Definition string and stores
 * it unchanged.
 */
namespace BelvaLia.Interpreters.Core.Elements
{
    public class TableRowElement : ShapeElement
    {
        public string Definition { get; set; }
        public TableRowElement(string definiton):base()
        {
            Definition = definiton;
        }
    }
}
