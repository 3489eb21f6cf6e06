/*
 * Declares ScreenKeyboardElement as a ShapeElement with no members of its own.
 */
namespace BelvaLia.Interpreters.Core.Elements
{
    public class ScreenKeyboardElement : ShapeElement
    {
        public ScreenKeyboardElement():base() {

        }
    }
}
