/*
 * Supplies characters from an in-memory string in order and returns FixedLexeme.EOF once after the
 * last character. A null source counts as empty, so its first call returns EOF.
 */
using TranslatorST.Auxiliary;
using TranslatorST.Errors;
using TranslatorST.Scanner.Lexeme;

namespace TranslatorST.Scanner
{
    public class CharFromString : ICharProvider
    {
        private readonly string SourceCode;
        private int I;
        public Region Region { get; }
		private bool EndPassed;

		public CharFromString(string sourceCode)
        {
            SourceCode = sourceCode ?? string.Empty;
            Region = new Region(1, 0);
        }

        public char GetC()
        {
			if (EndPassed)
				throw new EndOfFileException(Region);
			char ch;
			// The end marker is returned without calling Region, and the next call throws.
			if (I == SourceCode.Length) {
				EndPassed = true;
				ch = FixedLexeme.EOF;
            } else {
                ch = SourceCode[I++];
                Region.NewChar();
                if (ch == '\n')
                    Region.NewLine();
            }

            return ch;
        }
    }
}
