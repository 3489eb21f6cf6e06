/*
 * Scanner that returns the next lexeme each time GetLex is called.
 */
using TranslatorST.Scanner.Lexeme;

namespace TranslatorST.Scanner
{
    public interface IScanner
    {
        CompositeLex GetLex();
    }
}
