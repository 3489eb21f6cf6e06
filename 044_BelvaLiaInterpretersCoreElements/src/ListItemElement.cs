/*
 * ListItemElement is a plain pair of an object Value and a string Text, both null until set.
 */
namespace BelvaLia.Interpreters.Core.Elements
{
    public class ListItemElement
    {
        public object Value { get; set; }
        public string Text { get; set; }
        public ListItemElement() : base()
        {

        }
    }
}
