/*
 * Declares ToggleButtonElement as a CheckableShapeElement with no members of its own.
 */
namespace BelvaLia.Interpreters.Core.Elements
{
    public class ToggleButtonElement : CheckableShapeElement
    {
        public ToggleButtonElement() : base()
        {
        }
    }
}
