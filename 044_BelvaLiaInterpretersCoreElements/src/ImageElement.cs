/*
 * Declares ImageElement as a ShapeElement with no members of its own.
 */
namespace BelvaLia.Interpreters.Core.Elements
{
    public class ImageElement : ShapeElement
    {
        public ImageElement() : base()
        {
        }
    }
}
