/*
 * Wraps variable text and statements into one program and collects the parser's errors. ParseTest
 * requires none and lists them in the failure message. ParseWithErrorsTest requires at least one.
 */
using System.Linq;

namespace AlvaVio.Framework.Tests.TranslatorSTTests
{
    using System.Collections.Generic;
    using Microsoft.VisualStudio.TestTools.UnitTesting;
    using TranslatorST.Errors;
    using TranslatorST.Parser;

    public static class TranslatorTestHlp
    {
        public static void ParseTest(string varText, string programText)
        {
            var errorList = GetParserErrorsCount(varText, programText);
            // Aggregate throws on an empty sequence, hence the Count check; each error contributes
            // its message plus its ST code, joined by CRLF.
            var errommessage = errorList.Count > 0
                ? errorList.Select(e => e.ErrorMessage + " " + e.GetSTCode).Aggregate((e1, e2) => e1 + "\r\n" + e2)
                : "";
            Assert.AreEqual(0, errorList.Count, errommessage);
        }

        public static void ParseWithErrorsTest(string varText, string programText)
        {
            var errorsCount = GetParserErrorsCount(varText, programText);
            Assert.AreNotEqual(0, errorsCount.Count);
        }
        public static List<ParserError> GetParserErrorsCount(string varText, string programText)
        {
            // Parsing is serialized on the shared lock used by every parser test.
            lock (BaseParser.ParserSyncObject)
            {
                // The header line is followed by varText, then a line break, then programText, a
                // blank line and END_PROGRAM.
                var Text =
"PROGRAM ФБ_ST_1_ID_39003\r\n" + varText  +
@"
" + programText +
@"

END_PROGRAM";

                var p = new BaseParser(Text);

                p.Parse();
                p.CheckDeclare();
                

                return p.ParserErrors;
            }
        }
    }
}
