/*
 * Declares LabelElement as a TextShapeElement with no members of its own.
 */
namespace BelvaLia.Interpreters.Core.Elements
{
    public class LabelElement : TextShapeElement
    {
        public LabelElement() : base()
        {
        }
    }
}
