/*
 * Represents a named SFC action whose body is an ST statement. In the declare pass it registers
 * itself with the parser state, and in the check pass it checks its body. Its translator comes
 * from the global translation settings.
 */
using System;
using TranslatorST.FunctionBlocks;
using TranslatorST.Parser;
using TranslatorST.Scanner.Lexeme;
using TranslatorST.Statement;

namespace TranslatorST.SFC
{
    [Serializable]
    public class Action : SFCStatement
    {
        public readonly string Name;
        public readonly Statement.Statement Statement;

        public Action(string name, Statement.Statement statement, BaseParser.ParserStateClass parserState)
        {
            Name = name;
            ParserState = parserState;
            Statement = statement;
        }

        /// <summary>
        /// The network argument is not used here. The action goes into the parser state, which is
        /// where ActionAssociation.CheckDeclare looks actions up by name.
        /// </summary>
        protected override void _Declare(SFCNetwork sfcNetwork) => ParserState.AddAction(this);
        protected override void _CheckDeclare() => Statement.CheckDeclare();

        protected override string _ErrorMessage()
        {
            return $"{FixedLexeme.Action} {Name}";
        }

        public override ISFCStatementTranslator SFCStatementTranslator =>
            Settings.GetTranslationSettings.SFCStatementTranslators.GetActionTranslator(this);

        public override string ToString()
        {
            return $"{FixedLexeme.Action} {Name} {FixedLexeme.Colon}{Statement} {FixedLexeme.EndAction}";
        }
    }
}
