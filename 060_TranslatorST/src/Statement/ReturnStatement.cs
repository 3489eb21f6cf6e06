/*
 * A single shared RETURN statement with nothing to check. Its translator is fetched without
 * passing the instance.
 */
using System;
using TranslatorST.FunctionBlocks;
using TranslatorST.Scanner.Lexeme;

namespace TranslatorST.Statement
{
    [Serializable]
    public class ReturnStatement : Statement
    {
        /// <summary>
        /// The private constructor makes this the only instance of the class.
        /// </summary>
        public static readonly ReturnStatement Return = new ReturnStatement();

        private ReturnStatement()
        {
        }

        public override IStatementTranslator StatementTranslator => Settings.GetTranslationSettings.StatementTranslators
            .GetReturnStatementTranslator();
        public override void CheckDeclare()
        {
        }
        
        public override string ToString()
        {
            return FixedLexeme.Return.FixedWord;
        }
    }
}
