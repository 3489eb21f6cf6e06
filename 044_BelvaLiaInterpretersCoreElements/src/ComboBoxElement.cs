/*
 * Declares ComboBoxElement as a TextShapeElement with no members of its own.
 */
namespace BelvaLia.Interpreters.Core.Elements
{
    public class ComboBoxElement : TextShapeElement
    {
        public ComboBoxElement() : base()
        { }    
    }
}
