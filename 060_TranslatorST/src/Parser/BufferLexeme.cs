/*
 * Buffers lexemes pulled from a scanner so the parser can rewind and re-read them: GetLex replays
 * buffered lexemes from the current position before asking the scanner for more, and IdleGetLex
 * skips ahead until a delimiter or end lexeme, reporting it through an exception.
 */
namespace TranslatorST.Parser
{
    using System.Collections.Generic;
    using System.Linq;

    using TranslatorST.Errors;
    using TranslatorST.Scanner;
    using TranslatorST.Scanner.Lexeme;

    /// <summary>
    /// Буфер лексем, полученных от сканера
    /// </summary>
    public class BufferLexeme
    {
        internal readonly List<CompositeLex> BufferLex = new List<CompositeLex>();

        /// <summary>
        /// Index of the next buffered lexeme GetLex returns; it equals the buffer count when
        /// everything buffered has been consumed.
        /// </summary>
        internal int ItemAtBuf;

        internal CompositeLex CurLex;

        private readonly IScanner Scanner;

        public BufferLexeme(IScanner scanner)
        {
            this.Scanner = scanner;
        }

        internal void ClearBuf()
        {
            BufferLex.Clear();
            ItemAtBuf = 0;
        }

        internal CompositeLex GetLex()
        {
            if (ItemAtBuf < BufferLex.Count)
            {
                return CurLex = BufferLex[ItemAtBuf++];
            }

            // Once the end-of-file lexeme has been read from the scanner, any further read past
            // the buffer fails with that lexeme's region.
            if (!ReferenceEquals(CurLex, null) && Equals(CurLex.Lexeme, FixedLexeme.EOFLex))
            {
                throw new EndOfFileException(CurLex.Region);
            }

            CurLex = this.Scanner.GetLex();
            BufferLex.Add(CurLex);
            ItemAtBuf++;
            return CurLex;
        }

        /// <summary>
        /// Пропускает лексемы до ближайшего разделителя или завершающей лексемы
        /// </summary>
        internal void IdleGetLex(Stack<FixedLexeme> delimetersStack, Stack<FixedLexeme> endLexStack, string errorMsg)
        {
            List<CompositeLex> segment = BufferLex.ToList();
            // Keeps only the lexemes not yet consumed; GetLex replays them below.
            segment.RemoveRange(0, ItemAtBuf);
            while (true)
            {
                GetLex();
                if (delimetersStack.Contains(CurLex.Lexeme as FixedLexeme) || endLexStack.Contains(CurLex.Lexeme as FixedLexeme))
                {
                    // Steps back so the next GetLex reads the stopping lexeme again.
                    ItemAtBuf--;
                    throw new WaitingForEndDelimeterLexemeError(errorMsg)
                    {
                        Lexeme = (FixedLexeme)CurLex.Lexeme,
                        BufferSegment = segment.Count == 0 ? BufferLex.ToList() : segment
                    };
                }

                if (!segment.Exists(cl => ReferenceEquals(cl, CurLex)))
                {
                    segment.Add(CurLex);
                }
            }
        }
    }
}
