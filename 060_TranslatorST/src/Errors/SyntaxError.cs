/*
 * SyntaxError records a syntax problem together with the run of lexemes around it. That run
 * supplies both the source excerpt that is shown and the region that is reported.
 * EndOfFileException carries the region where the input ran out.
 */
using System.Collections.Generic;
using System.Linq;
using AlvaVio.Library.LanguageService;
using TranslatorST.Auxiliary;
using TranslatorST.Scanner.Lexeme;

namespace TranslatorST.Errors
{
    public class SyntaxError : ParserError
    {
        private Region _region;

        public List<CompositeLex> BufferSegment { get; set; }

        public override string GetSTCode => GetLastFiveLexeme();

        /// <summary>
        /// A null buffer gives null and an empty buffer gives an empty string. Up to ten lexemes
        /// are joined with spaces; longer buffers show the first five and the last five joined
        /// around " ... ", so 12 lexemes keep indices 0-4 and 7-11.
        /// </summary>
        private string GetLastFiveLexeme()
        {
            if (BufferSegment == null) return null;
            if (BufferSegment.Count == 0) return string.Empty;
            var list = BufferSegment.ConvertAll(cl => cl.Lexeme.ToString());

            if (list.Count <= 10)
                return list.Aggregate((res, s) => res + " " + s);

            var list2 = list.ToList();
            list2.RemoveRange(0, list.Count - 5);

            var list1 = list.ToList();
            list1.RemoveRange(5, list.Count - 5);

            return list1.Aggregate((res, s) => res + " " + s) + " ... " +
                   list2.Aggregate((res, s) => res + " " + s);
        }

        private string GetAllSTCode()
        {
            if (BufferSegment == null) return null;
            if (BufferSegment.Count == 0) return string.Empty;
            var list = BufferSegment.ConvertAll(cl => cl.Lexeme.ToString());
            return list.Aggregate((res, s) => res + " " + s);
        }

        /// <summary>
        /// Prefers the region of the last buffered lexeme. The stored region is returned only while
        /// the buffer is null or empty, so a value assigned to Region stays hidden once lexemes are
        /// present.
        /// </summary>
        public override Region Region
        {
            get
            {
                if (BufferSegment == null || BufferSegment.Count == 0)
                    return _region;
                return BufferSegment.Last().Region;
            }
            set { _region = value; }
        }
    }

    /// <summary>
    /// это - не ошибка. Это указание парсеру (синтаксическому анализатору).
    /// </summary>
    public class EndOfFileException : TranslatorException
    {
        public Region Region { get; }

        public EndOfFileException(Region region) : base(GetLocalizedError("ST.SyntaxError.EOF"))
        {
            this.Region = region;
        }
    }
}
