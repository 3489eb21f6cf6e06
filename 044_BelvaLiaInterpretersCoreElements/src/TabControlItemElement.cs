/*
 * Declares TabControlItemElement as a TextShapeElement with no members of its own.
 */
namespace BelvaLia.Interpreters.Core.Elements
{
    public class TabControlItemElement : TextShapeElement
    {
        public TabControlItemElement() : base()
        {

        }
    }
}
