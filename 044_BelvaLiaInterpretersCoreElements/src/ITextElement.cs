/*
 * Text element settings: font family and size, a read-only flag, and italic, underline and bold
 * styles.
 */
namespace BelvaLia.Interpreters.Core.Elements
{
    public interface ITextElement
    {
        string FontFamily { get; set; }
        double FontSize { get; set; }

        bool Readonly { get; set; }

        bool Italic { get; set; }
        bool Underline { get; set; }
        bool Bold { get; set; }
    }
}
