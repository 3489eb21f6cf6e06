/*
 * Adds input type, maximum length and mask settings to TextShapeElement; MaxLength defaults to
 * zero and Mask to null.
 */
namespace BelvaLia.Interpreters.Core.Elements
{
    public class TextBoxElement : TextShapeElement
    {
        public TextBoxElement() : base()
        {
        }

        public TextBoxElementTypes InputType { get; set; }
        public int MaxLength { get; set; }
        public string Mask { get; set; }
    }
}
