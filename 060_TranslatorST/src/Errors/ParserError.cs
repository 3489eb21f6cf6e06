/*
 * ParserError is a record of a scanner, syntax or semantic problem, not an exception. Subclasses
 * supply the offending source text through GetSTCode, and ToString joins region, message and that
 * text as "region - message : code". SyntaxErrorMessage is instead a thrown exception whose text
 * comes from a localized resource.
 */
using TranslatorST.Auxiliary;

namespace TranslatorST.Errors
{
    public abstract class ParserError
    {
        public string ErrorMessage { get; set; }

        public abstract string GetSTCode { get; }

        public virtual Region Region { get; set; }

        public string Declaration { get; set; }

        public override string ToString()
        {
            return Region + " - " + ErrorMessage + " : " + GetSTCode;
        }
    }

    internal class SyntaxErrorMessage : TranslatorException
    {
        public SyntaxErrorMessage(string msg) : base( msg )
        {
        }

        public SyntaxErrorMessage(string resourceName, params string[] args) : base(string.Format(GetLocalizedError(resourceName), args))
        {
        }
    }
}
