/*
 * TranslatorException is the common base of the translator's exceptions. Its Message returns the
 * protected _message field, which subclasses may assign after base construction, and Tag carries
 * an arbitrary object. Error, ScannerPanicException and MyBags only pass their text through; Error
 * can also prefix a lexeme's region and append the lexeme.
 */
using System;
using TranslatorST.Scanner.Lexeme;

namespace TranslatorST.Errors
{
    public class Error : TranslatorException
    {

        public Error(string s) : base(s)
        {
        }

        public Error(string mes, CompositeLex cl) : this(cl.Region + ": " + mes + " " + cl.Lexeme)
        {
        }
    }

    public class ScannerPanicException : TranslatorException
    {
        public ScannerPanicException()
        {
        }

        public ScannerPanicException(string message) : base(message)
        {
        }
    }

    public class MyBags : TranslatorException
    {
        public MyBags(string mes) : base(mes) { }
    }

    public abstract class TranslatorException : ApplicationException
    {
        protected string _message;
        public object Tag;

        public override string Message => _message;

        protected TranslatorException(string message)
        {
            _message = message;
        }

        /// <summary>
        /// Leaves _message null, so Message stays null until a subclass assigns it.
        /// </summary>
        protected TranslatorException()
        {
        }

        protected static string GetLocalizedError(string s) => AlvaVio.Library.LanguageService.LanguageService.GetString(s);
    }
}
