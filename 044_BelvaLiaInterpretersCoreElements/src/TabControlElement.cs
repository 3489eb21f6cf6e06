/*
 * Declares TabControlElement as a ShapeElement with no members of its own.
 */
using BelvaLia.Interpreters.Core.Elements;


namespace BelvaLia.Interpreters.Core.Elements
{
    public class TabControlElement : ShapeElement
    {
        public TabControlElement() : base()
        {
        }
    }
}
