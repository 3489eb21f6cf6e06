/*
 * Declares VideoElement as a ShapeElement with no members of its own.
 */
namespace BelvaLia.Interpreters.Core.Elements
{
    public class VideoElement : ShapeElement
    {
        public VideoElement() : base()
        {
        }

    
    }
}
