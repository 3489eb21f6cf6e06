/*
 * Declares HyperlinkElement as a TextShapeElement with no members of its own.
 */
namespace BelvaLia.Interpreters.Core.Elements
{
    public class HyperlinkElement : TextShapeElement
    {
        public HyperlinkElement():base()
        {
        }
    }
}
