/*
 * Declares KeyboardElement as a ShapeElement with no members of its own.
 */
namespace BelvaLia.Interpreters.Core.Elements
{
    public class KeyboardElement : ShapeElement
    {
        public KeyboardElement() : base()
        {

        }
    }
}
