/*
 * Supplies source characters one at a time from a StreamReader and calls Region.NewChar for each
 * one read. Once FixedLexeme.EOF has been read, the reader is closed and any later GetC call
 * throws EndOfFileException.
 */
using System;
using System.Diagnostics;
using System.IO;
using TranslatorST.Auxiliary;
using TranslatorST.Errors;
using TranslatorST.Scanner.Lexeme;

namespace TranslatorST.Scanner
{
    [DebuggerDisplay("{GetC()}")]
    public class CharFromStream : ICharProvider
    {
        private readonly StreamReader SourceCode;
        public Region Region { get; }
	    private bool EndPassed;

		public char GetC()
        {
			if (EndPassed)
				throw new EndOfFileException(Region);
            var ch = (char) SourceCode.Read();
            // Unlike CharFromString, Region.NewChar is also called for the end marker.
            Region.NewChar();
            if (ch == '\n')
                Region.NewLine();

            if (ch == FixedLexeme.EOF) {
				EndPassed = true;
				SourceCode.Close();
            }
            return ch;
        }

        public CharFromStream(StreamReader streamReader)
        {
            try
            {
                SourceCode = streamReader;
                Region = new Region(1, 0);
            }
            catch (IOException e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }
    }
}
