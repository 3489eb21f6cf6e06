/*
 * Base class for SFC network members, giving each a declare pass and a check pass. Each public
 * pass calls the subclass's part. It turns a SemanticErrorMessage into a SemanticError recorded in
 * the parser state, tagged with the member's region and _ErrorMessage text. One failing member
 * therefore does not stop the pass for the others.
 */
using System;
using TranslatorST.Auxiliary;
using TranslatorST.Errors;
using TranslatorST.Parser;
using BaseParser = TranslatorST.Parser.BaseParser;

namespace TranslatorST.SFC
{
    [Serializable]
    public abstract class SFCStatement
    {
        public Region Region;
        /// <summary>
        /// Not serialized. Both passes use it to record errors, so it must be set before either
        /// pass runs.
        /// </summary>
        [NonSerialized] internal BaseParser.ParserStateClass ParserState;

        protected abstract void _Declare(SFCNetwork sfcNetwork);
        protected abstract void _CheckDeclare();
        protected abstract string _ErrorMessage();

        public void Declare(SFCNetwork sfcNetwork)
        {
            try
            {
                _Declare(sfcNetwork);
            }
            catch (SemanticErrorMessage e)
            {
                ParserState.AddError(new SemanticError(){ErrorMessage = e.Message, Region = Region, STCode = _ErrorMessage()});
            }
        }

        public void CheckDeclare()
        {
            try
            {
                _CheckDeclare();
            }
            catch (SemanticErrorMessage e)
            {
                ParserState.AddError(new SemanticError(){ErrorMessage = e.Message, Region = Region, STCode = _ErrorMessage()});
            }
        }

        public abstract ISFCStatementTranslator SFCStatementTranslator { get; }

        /// <summary>
        /// Prefixes the region, giving text of the form "region : STEP S1" for a step.
        /// </summary>
        public string ErrorMessage()
        {
            return $"{Region} : {_ErrorMessage()}";
        }
    }
}
