/*
 * Abstract shape carrying text and its styling: colour, font family and size, italic, underline
 * and bold. It also holds a value format string and a Readonly flag. The constructor sets no
 * defaults.
 */
namespace BelvaLia.Interpreters.Core.Elements
{
    public abstract class TextShapeElement : ShapeElement, ITextElement
    {
        public TextShapeElement() { }

        public string Text { get; set; }

        public string ForeColor { get; set; }

        public string FontFamily { get; set; }

        public double FontSize { get; set; }

        public bool Italic { get; set; }

        public bool Underline { get; set; }

        public bool Bold { get; set; }
        
        public string ValueFormat { get; set; }

        public bool Readonly { get; set; }
    }
}
