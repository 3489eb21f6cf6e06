/*
 * Exception carrying the delimiter or end lexeme that stopped a skip, together with the lexemes
 * skipped before it, so a caller can see where parsing stopped.
 */
namespace TranslatorST.Parser
{
    using System.Collections.Generic;

    using TranslatorST.Errors;
    using TranslatorST.Scanner.Lexeme;

    /// <summary>
    /// Ошибка: встречена завершающая лексема или разделитель раньше ожидаемого
    /// </summary>
    public class WaitingForEndDelimeterLexemeError : TranslatorException
    {
        public WaitingForEndDelimeterLexemeError()
        {
        }

        public WaitingForEndDelimeterLexemeError(string message)
            : base(message)
        {
        }

        public FixedLexeme Lexeme { get; set; }

        public List<CompositeLex> BufferSegment { get; set; }
    }
}
