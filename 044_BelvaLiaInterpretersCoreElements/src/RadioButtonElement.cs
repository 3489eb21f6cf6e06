/*
 * A CheckableShapeElement subtype with no members of its own.
 */
namespace BelvaLia.Interpreters.Core.Elements
{
    public class RadioButtonElement : CheckableShapeElement
    {
        public RadioButtonElement()
        {
        }
    }
}
