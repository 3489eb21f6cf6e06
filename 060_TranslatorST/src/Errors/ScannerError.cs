/*
 * Records a lexeme the scanner could not recognise. The constructor stores the raw text and builds
 * a localized message that quotes it, and GetSTCode returns the same text.
 */
using AlvaVio.Library.LanguageService;
using TranslatorST.Scanner.Lexeme;

namespace TranslatorST.Errors
{
    internal class ScannerError : ParserError
    {
        public string IncorrectLexeme { get; set; }

        public ScannerError(string incorrect)
        {
            IncorrectLexeme = incorrect;
            ErrorMessage = LanguageService.GetString("ST.ScannerError.IncorrectLexeme") + ": '" + IncorrectLexeme +
                           "'";
        }

        public override string GetSTCode => IncorrectLexeme;
    }
}
