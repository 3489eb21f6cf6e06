/*
 * WindowElement is a ShapeElement with a Title and the flags IsDefault and IsStartScreen, which
 * default to false.
 */
namespace BelvaLia.Interpreters.Core.Elements
{
    public class WindowElement : ShapeElement
    {
        public string Title { get; set; }
        public bool IsDefault { get; set; }
        public bool IsStartScreen { get; set; }
    }
}
